/*
 * Shell navigation hands this page a comma-separated path that selects one key in a stored
 * keyboard, and the page binds to that key; tapping a button appends the button's index to the
 * path and opens a follow-up page chosen by that index.
 */
using System;

namespace App.Resources {
    [Microsoft.Maui.Controls.QueryPropertyAttribute("NavigationArgs", "TK")]
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class KeyDesignPage : Microsoft.Maui.Controls.ContentPage
    {
        string navigationArgs;
        
        public KeyDesignPage() => InitializeComponent();
        
        public string NavigationArgs
        {
            set
            {
                // Kept so OnKeyClicked can pass the same path on to the next page.
                navigationArgs = value;
                // Needs four parts, such as "k,1,2,3": keyboard k, block 1, row 2, key 3; fewer
                // parts or a non-numeric index throws.
                var parts = navigationArgs.Split(',');
                ContentSource source = AppState.Catalog.LoadKeyboard(parts[0]).Block(int.Parse(parts[1])).Row(int.Parse(parts[2]));
                BindingContext = source.Key(int.Parse(parts[3]));
            }
        }

        private async void OnKeyClicked(object sender, EventArgs e)
        {
            string index = (sender as Microsoft.Maui.Controls.ImageButton).CommandParameter as string;
            string args = navigationArgs + "," + index;
            // Indices 0 to 12 open ChangeTextPage; 13 and above open KeyPickerPage.
            if (int.Parse(index) < 13)
            {
                await Microsoft.Maui.Controls.Shell.Current.GoToAsync($"{nameof(ChangeTextPage)}?TK={args}");
            }
            else
            {
                await Microsoft.Maui.Controls.Shell.Current.GoToAsync($"{nameof(KeyPickerPage)}?pm={args}");
            }
        }
    }
}
