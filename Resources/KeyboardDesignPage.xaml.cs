/*
 * Shows a keyboard layout as image buttons, one Grid per block, and lets the user create a
 * keyboard when none is loaded, rename a loaded one, and swap key images with the shift and fn
 * switches. Setting AF (Shell's query property) loads the keyboard and rebuilds the buttons, and
 * OnAppearing rebuilds them again. A key click opens KeyDesignPage with the keyboard id plus the
 * key's block, row and key indexes. ChangeImageSource relies on ShowKeyboard having added each
 * block's buttons in the same order as that block's keys are listed row by row.
 */
using System;
using System.Linq;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls.Xaml;


namespace App.Resources;

[QueryProperty(nameof(AF), nameof(AF))]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class KeyboardDesignPage : ContentPage
{
    KeyboardLayout keyboard;

    DeviceManagerBase DeviceManager => DeviceManagerBase.Instance;

    public KeyboardDesignPage()
    {
        InitializeComponent();
        // Bindings in the XAML resolve against this page's own properties.
        BindingContext = this;
    }

    public string AF
    {
        get => keyboard.Id;
        set
        {
            // Loading replaces the current keyboard and rebuilds the view at once, so a new query
            // value is shown without waiting for OnAppearing.
            keyboard = DataSourceRegistry.Instance.LoadKeyboard(value);
            ShowKeyboard();
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        DeviceManagerBase.Instance.SetKeepAwake(true);
        // Switches go back to off because ShowKeyboard builds every button with the plain Image.
        rbShift.IsToggled = false;
        rbFn.IsToggled = false;
        ShowKeyboard();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        DeviceManagerBase.Instance.SetKeepAwake(false);
    }

    void ShowKeyboard()
    {
        kbdLayout.Children.Clear();

        // With no keyboard loaded, the creation form is shown with a default size of 3 rows by 5
        // columns.
        if (keyboard == null)
        {
            settingLayout.IsVisible = true;
            designLayout.IsVisible = false;
            kbdName.Text = EmbeddedStringTable.Instance[3];
            txtRows.Text = "3";
            txtColumns.Text = "5";
            return;
        }

        settingLayout.IsVisible = false;
        designLayout.IsVisible = true;
        txtName.Text = keyboard.Name;
        int r = 0;
        foreach (var row in keyboard.Blocks)
        {
            Grid grid = new() { ColumnSpacing = row.ColumnSpacing, RowSpacing = 1 };
            double height = row.RowHeight;

            // Adds RowCount rows, all of height RowHeight.
            for (int i = row.RowCount; i > 0; i--)
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(height) });

            bool columnsDefined = false;
            int c = 0;  //Row
            foreach (KeyQuery info in row.Rows)
            {
                // Column widths come only from the first row's keys, as star or absolute values,
                // so later rows are placed on that same column set.
                if (!columnsDefined)
                {
                    foreach (KeyCell i in info.Keys)
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(i.Width, i.IsStar ? GridUnitType.Star : GridUnitType.Absolute) });
                    columnsDefined = true;
                }

                // l is the grid column where the next key starts, advanced by its span; spans 2
                // then 1 put keys at columns 0 and 2.
                int l = 0;  //left
                int k = 0;  //Key
                foreach (KeyCell i in info.Keys)
                {
                    ImageButton btn = new()
                    {
                        Source = i.Image,
                        CommandParameter = $"{r},{c},{k}",
                        Aspect = Aspect.AspectFit,
                        BackgroundColor = Colors.LightGray
                    };

                    btn.Clicked += OnImageButtonClick;
                    grid.Children.Add(btn.Column(l).ColumnSpan(i.ColumnSpan).Row(c).RowSpan(i.RowSpan));
                    l += i.ColumnSpan;
                    k++;
                }
                c++;
            }
            kbdLayout.Children.Add(grid);
            r++;
        }
    }
    async void OnImageButtonClick(object sender, EventArgs e)
    {
        ImageButton btn = sender as ImageButton;
        // Forms "<keyboard id>,block,row,key" for KeyDesignPage.
        var item = this.AF + ',' + btn.CommandParameter;
        // When the check fails, a dialog is shown and no navigation happens.
        if (!AccessChecker.IsGranted(ImageFormat.Item2))
        {
            DeviceManager.ShowDialog(EmbeddedStringTable.Instance[35], Direction.ItemMinus1, EmbeddedStringTable.Instance[36], ViewState.Item1);
            return;
        }
        await Shell.Current.GoToAsync($"{nameof(KeyDesignPage)}?TK={item}");
        return;
    }

    private void ChangeImageSource(bool shift, bool fn)
    {
        for (int i = 0; i < kbdLayout.Children.Count; i++)
        {
            Grid grid = kbdLayout.Children[i] as Grid;
            // Keys are flattened in row order, which matches the order their buttons were added,
            // so button t maps to list[t].
            var list = keyboard.Block(i).Rows.SelectMany(r => r.Keys).ToList();
            for (int t = 0; t < grid.Children.Count; t++)
            {
                ImageButton btn = grid.Children[t] as ImageButton;
                if (fn)
                {
                    if (shift)
                        btn.Source = list[t].FnShiftImage;
                    else
                        btn.Source = list[t].FnImage;
                }
                else
                {
                    if (shift)
                        btn.Source = list[t].ShiftImage;
                    else
                        btn.Source = list[t].Image;
                }
            }
        }
    }

    void OnCreateClickedHandler(object sender, EventArgs args)
    {
        if (keyboard == null)
        {
            var name = kbdName.Text;
            // Creation needs both numbers to parse, both to be positive and the name to be
            // non-blank; otherwise nothing happens.
            if (int.TryParse(txtRows.Text, out int rows) && int.TryParse(txtColumns.Text, out int columns))
            {
                if (!string.IsNullOrWhiteSpace(name) && rows > 0 && columns > 0)
                {
                    keyboard = DataSourceRegistry.Instance.CreateKeyboard(name, rows, columns);
                    // Setting AF reloads the new keyboard by id and switches to the design view.
                    AF = keyboard.Id;
                }
            }
            return;
        }
        var text = txtName.Text;
        // An empty name leaves the keyboard unchanged and unsaved.
        if (!string.IsNullOrEmpty(text))
        {
            keyboard.Name = text;
            DataSourceRegistry.Instance.Save();
            DeviceManagerBase.Instance.ShowDialog(EmbeddedStringTable.Instance[37], Direction.ItemMinus1, "OK", ViewState.Item2);
        }
    }

    void OnSwitchPressed(object sender, ToggledEventArgs e)
    {
        // Both switches share this handler, which reads both states, so any combination of shift
        // and fn picks one of four image sets.
        ChangeImageSource(rbShift.IsToggled, rbFn.IsToggled);
    }
}
