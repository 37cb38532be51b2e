/*
 * Lists the catalog's keyboard layouts and opens the design page through Shell navigation. Tapping
 * a layout passes its Id as the AF query parameter, while the add button opens the page without
 * one. Selection is switched off before navigating and restored in OnAppearing.
 */
#pragma warning disable
#nullable disable
using System.Linq;
using Microsoft.Maui.Controls;

namespace App.Resources;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class KeyboardLayoutListPage : global::Microsoft.Maui.Controls.ContentPage
{
    private DeviceManagerBase DeviceManager => DeviceManagerBase.Instance;
    public KeyboardLayoutListPage()
    {
        InitializeComponent();
        // The page is its own binding context, so the XAML binds to Layouts.
        BindingContext = this;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Both handlers set SelectionMode.None before navigating, so selection is cleared and
        // re-enabled here.
        layoutList.SelectedItem = null;
        layoutList.SelectionMode = SelectionMode.Single;

    }

    public SortedObservableCollection<KeyboardLayout> Layouts
    {
        get => AppState.Catalog.Layouts;
    }

    private async void OnLayoutSelected(object sender, global::Microsoft.Maui.Controls.SelectionChangedEventArgs e)
    {
        var selectedLayout = e.CurrentSelection.FirstOrDefault() as KeyboardLayout;

        // Clearing SelectedItem below raises this handler again with no selection, and this check
        // stops that second call from navigating.
        if (selectedLayout != null)
        {
            // Limpiar la selección en la CollectionView
            (sender as global::Microsoft.Maui.Controls.CollectionView).SelectedItem = null;

            // Configurar la selección en modo SelectionMode.None
            layoutList.SelectionMode = SelectionMode.None;

            // For example, an Id of 7 gives "KeyboardDesignPage?AF=7".
            string uri = $"{nameof(KeyboardDesignPage)}?AF={selectedLayout.Id}";
            await Shell.Current.GoToAsync(uri);
        }
    }

    private async void OnAddClicked(object sender, System.EventArgs e)
    {
        // Configurar la selección en modo SelectionMode.None
        layoutList.SelectionMode = SelectionMode.None;

        string strvar = nameof(KeyboardDesignPage);
        await Shell.Current.GoToAsync(strvar);
    }
}
