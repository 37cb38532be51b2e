/*
 * Shows one shortcut key's settings, looked up by a code passed in the navigation query, and lets
 * each image button open the key picker for that code and button; saving writes the catalog and
 * navigates back.
 */
namespace App.Resources;
[QueryProperty(nameof(TK), nameof(TK))]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ShortcutKeyPage : ContentPage
{

    private ShortcutKeyModel parameter;
    private string code;



    public ShortcutKeyPage()
    {
        InitializeComponent();

    }


    public string TK
    {
        set
        {
            code = value;
            // Shell assigns TK from the query, so the page has data only after this runs.
            BindingContext = parameter = AppState.Catalog.GetShortcutKey(code);
        }
    }

    private void ButtonOnClick(object sender, EventArgs e)
    {
        var buttonIndex = (sender as ImageButton).CommandParameter as string;

        // For code "A1" and button "2", the picker gets pm=A1,2.
        var parameterValue = code + "," + buttonIndex;

        _ = Task.Run(() => Dispatcher.Dispatch(async () =>
        {
            await Shell.Current.GoToAsync($"{nameof(KeyPickerPage)}?pm={parameterValue}");
        }));
    }



    private void SaveButtonClicked(object sender, EventArgs e)
    {
        AppState.Catalog.Save();
        MacroExpander updatedKey = AppState.Catalog.GetShortcutKey(code);
        updatedKey.tpZ = parameter.tpZ;
        updatedKey.QPC = parameter.QPC;
        _ = Task.Run(() => Dispatcher.Dispatch(async () =>
        {
            await Shell.Current.GoToAsync($"..");
        }));
    }
}
