using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace App.Resources;

/// <summary>
/// The app's one store: keyboard layouts, shortcut keys and settings, kept in a file under
/// LocalApplicationData so they are there on the next start. The built-in layout "1" comes with
/// the app (keyboard_1.json).
/// </summary>
public class DataSourceRegistry
{
    const string BuiltInId = "1";
    string firstVisit;
    int visitCount;

    public static DataSourceRegistry Instance { get; private set; } = Load();

    static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "datasource.json");

    /// <summary>Reads the store from its file, as the app does when it starts.</summary>
    public static DataSourceRegistry Load()
    {
        var saved = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Stored>(File.ReadAllText(FilePath)) : new Stored();
        var registry = new DataSourceRegistry
        {
            firstVisit = saved.DeviceListPageFirstTimeDilayInvokHappendBefor,
            visitCount = saved.DeviceListPageInvokCount,
        };
        foreach (var layout in saved.Layouts) registry.Layouts.Add(layout);
        if (registry.Layouts.All(l => l.Id != BuiltInId)) registry.Layouts.Add(BuiltIn());
        foreach (var shortcut in saved.Shortcuts) registry.Lc.Add(shortcut);
        return Instance = registry;
    }

    static readonly Lazy<Dictionary<KeyCode, string>> labels = new(() =>
    {
        var labels = new Dictionary<KeyCode, string>();
        foreach (var key in BuiltIn().Blocks.SelectMany(b => b.Rows).SelectMany(r => r.Keys))
        {
            if (key.Texts.TryGetValue(6, out var text)) labels.TryAdd(key.Code, text);
            if (key.Key(18) is KeyCode fn && key.Texts.TryGetValue(8, out var fnText)) labels.TryAdd(fn, fnText);
        }
        return labels;
    });

    /// <summary>The label the built-in layout "1" gives a key code, or null when it gives none.</summary>
    public static string Label(KeyCode code) => labels.Value.GetValueOrDefault(code);

    static KeyboardLayout BuiltIn()
    {
        using var stream = typeof(DataSourceRegistry).Assembly.GetManifestResourceStream("keyboard_1.json");
        using var reader = new StreamReader(stream);
        return JsonConvert.DeserializeObject<KeyboardLayout>(reader.ReadToEnd());
    }

    public string DeviceListPageFirstTimeDilayInvokHappendBefor
    {
        get => firstVisit;
        set { firstVisit = value; Save(); }
    }

    public int DeviceListPageInvokCount
    {
        get => visitCount;
        set { visitCount = value; Save(); }
    }

    public SortedObservableCollection<KeyboardLayout> Layouts { get; } = new();

    public ObservableCollection<MacroExpander> Lc { get; } = new();

    /// <summary>The layout of that id; the built-in one when there is none.</summary>
    public KeyboardLayout LoadKeyboard(string id) => Layouts.FirstOrDefault(l => l.Id == id) ?? BuiltIn();

    /// <summary>A new layout of one block with that many rows and columns of keys.</summary>
    public KeyboardLayout CreateKeyboard(string name, int rows, int columns)
    {
        var id = (Layouts.Select(l => int.TryParse(l.Id, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString();
        var block = new KeyBlock();
        for (int r = 0; r < rows; r++)
            block.Rows.Add(new KeyQuery { Keys = Enumerable.Range(0, columns).Select(_ => new KeyCell()).ToList() });
        var layout = new KeyboardLayout { Id = id, Name = name, Blocks = { block } };
        Layouts.Add(layout);
        return layout;
    }

    public void Delete(KeyboardLayout layout)
    {
        Layouts.Remove(layout);
        Save();
    }

    public MacroExpander AddNewItem()
    {
        var shortcut = new MacroExpander { id = Guid.NewGuid().ToString("N") };
        Lc.Add(shortcut);
        return shortcut;
    }

    public MacroExpander GetShortcutKey(string code) => Lc.FirstOrDefault(s => s.id == code);

    public void Delete(MacroExpander shortcut)
    {
        Lc.Remove(shortcut);
        Save();
    }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        var stored = new Stored
        {
            DeviceListPageFirstTimeDilayInvokHappendBefor = firstVisit,
            DeviceListPageInvokCount = visitCount,
            Layouts = Layouts.ToList(),
            Shortcuts = Lc.ToList(),
        };
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore }));
    }

    class Stored
    {
        public string DeviceListPageFirstTimeDilayInvokHappendBefor { get; set; }
        public int DeviceListPageInvokCount { get; set; }
        public List<KeyboardLayout> Layouts { get; set; } = new();
        public List<MacroExpander> Shortcuts { get; set; } = new();
    }
}

/// <summary>The app's state: Catalog is the store.</summary>
static class AppState
{
    public static DataSourceRegistry Catalog => DataSourceRegistry.Instance;
}
