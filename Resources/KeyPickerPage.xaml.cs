namespace App.Resources;

/// <summary>
/// Picks a key code for one slot. Query pm is "&lt;owner&gt;,&lt;slot&gt;", where the owner is a
/// layout's key ("layout,block,row,key") or a shortcut key's id; the pick is stored and the page
/// goes back.
/// </summary>
[QueryProperty(nameof(pm), nameof(pm))]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class KeyPickerPage : ContentPage
{
    string owner;
    int slot;

    public KeyPickerPage()
    {
        InitializeComponent();
        BindingContext = this;
    }

    public KeyCode[] Codes { get; } = Enum.GetValues<KeyCode>();

    public string pm
    {
        set
        {
            var parts = value.Split(',');
            slot = int.Parse(parts[^1]);
            owner = string.Join(",", parts[..^1]);
        }
    }

    KeySlots Slots()
    {
        var parts = owner.Split(',');
        if (parts.Length < 4) return AppState.Catalog.GetShortcutKey(owner);
        return AppState.Catalog.LoadKeyboard(parts[0]).Block(int.Parse(parts[1])).Row(int.Parse(parts[2])).Key(int.Parse(parts[3]));
    }

    async void OnPicked(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not KeyCode code) return;
        Slots().SetKey(slot, code);
        await Shell.Current.GoToAsync("..");
    }
}
