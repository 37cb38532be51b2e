using System.ComponentModel;
using System.Windows.Input;
using Newtonsoft.Json;

namespace App.Resources;

/// <summary>
/// The key codes a key or a shortcut key holds, by slot (13 to 22, as the key design pages number
/// them), and vp, the face of each slot.
/// </summary>
public class KeySlots : ObservableBase
{
    public Dictionary<int, KeyCode> Codes { get; set; } = new();

    public KeyCode? Key(int slot) => Codes.TryGetValue(slot, out var code) ? code : null;

    public void SetKey(int slot, KeyCode code)
    {
        Codes[slot] = code;
        OnPropertyChanged(nameof(vp));
    }

    /// <summary>A code's face: the label layout "1" gives the code, else blank.</summary>
    protected static ImageSource CodeFace(KeyCode code) => DataSourceRegistry.Label(code) is string label ? TextFace(label) : null;

    protected static ImageSource TextFace(string text) => new FontImageSource { Glyph = text, Color = Colors.Black };

    [JsonIgnore]
    public virtual ImageSource[] vp
    {
        get
        {
            var faces = new ImageSource[23];
            foreach (var (slot, code) in Codes) faces[slot] = CodeFace(code);
            return faces;
        }
    }
}

/// <summary>
/// One key of a layout. Slots: 13 its code, 14 with Shift, 18 with Fn, 19 with Fn and Shift (each
/// falls back to the plainer one); 6 to 9 the text and image of its face in those four states.
/// A key with code Item254 presses what its Macro names.
/// </summary>
public class KeyCell : KeySlots
{
    [DefaultValue(1.0)] public double Width { get; set; } = 1;
    [DefaultValue(true)] public bool IsStar { get; set; } = true;
    [DefaultValue(1)] public int RowSpan { get; set; } = 1;
    [DefaultValue(1)] public int ColumnSpan { get; set; } = 1;
    public string Macro { get; set; }
    public Dictionary<int, string> Texts { get; set; } = new();
    public Dictionary<int, string> Images { get; set; } = new();

    [JsonIgnore] public KeyCode Code => Key(13) ?? KeyCode.Item0;
    [JsonIgnore] public KeyCode ShiftCode => Key(14) ?? Code;
    [JsonIgnore] public KeyCode FnCode => Key(18) ?? Code;
    [JsonIgnore] public KeyCode FnShiftCode => Key(19) ?? Key(18) ?? ShiftCode;

    [JsonIgnore] public ImageSource Image => Face(6);
    [JsonIgnore] public ImageSource ShiftImage => Face(7);
    [JsonIgnore] public ImageSource FnImage => Face(8);
    [JsonIgnore] public ImageSource FnShiftImage => Face(9);

    /// <summary>
    /// A face is the slot's image when one is set, else its text. A state with neither shows the
    /// plainer state's face, as its code falls back to the plainer code, unless it sends a code of
    /// its own: then that code's face.
    /// </summary>
    ImageSource Face(int slot)
    {
        if (Images.TryGetValue(slot, out var image) && !string.IsNullOrEmpty(image))
            return ImageSource.FromFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), image));
        if (Texts.TryGetValue(slot, out var text) && !string.IsNullOrEmpty(text))
            return TextFace(text);
        return slot switch
        {
            6 => CodeFace(Code),
            7 => Plainer(ShiftCode, Code, 6),
            8 => Plainer(FnCode, Code, 6),
            _ => Key(18) != null ? Plainer(FnShiftCode, FnCode, 8) : Plainer(FnShiftCode, ShiftCode, 7),
        };
    }

    ImageSource Plainer(KeyCode code, KeyCode plainerCode, int plainerSlot) => code == plainerCode ? Face(plainerSlot) : CodeFace(code);

    [JsonIgnore]
    public override ImageSource[] vp
    {
        get
        {
            var faces = base.vp;
            for (int slot = 6; slot <= 9; slot++) faces[slot] = Face(slot);
            return faces;
        }
    }

    internal string GetText(StatusCode slot) => Texts.TryGetValue((int)slot, out var text) ? text : null;

    internal void SetText(StatusCode slot, string text)
    {
        Texts[(int)slot] = text;
        OnPropertyChanged(nameof(vp));
    }

    public string GetImage(int slot) => Images.TryGetValue(slot, out var image) ? image : null;

    public void SetImage(int slot, string image)
    {
        Images[slot] = image;
        OnPropertyChanged(nameof(vp));
    }
}

/// <summary>One row of keys.</summary>
public class KeyQuery
{
    public List<KeyCell> Keys { get; set; } = new();

    public KeyCell Key(int key) => Keys[key];
}

/// <summary>One block of rows, shown as one grid.</summary>
public class KeyBlock
{
    public double ColumnSpacing { get; set; } = 1;
    public double RowHeight { get; set; } = 40;
    public List<KeyQuery> Rows { get; set; } = new();

    [JsonIgnore] public int RowCount => Rows.Count;

    public KeyQuery Row(int row) => Rows[row];
}

/// <summary>A keyboard layout: its blocks of keys, listed by name.</summary>
public class KeyboardLayout : ObservableBase, IComparable
{
    string name;

    public string Id { get; set; }

    public string Name
    {
        get => name;
        set => SetProperty(ref name, value, nameof(Name), null);
    }

    public List<KeyBlock> Blocks { get; set; } = new();

    public KeyBlock Block(int block) => Blocks[block];

    [JsonIgnore]
    public ICommand DeleteCommand => new Command(() => DataSourceRegistry.Instance.Delete(this));

    public int CompareTo(object other) => string.Compare(Name, (other as KeyboardLayout)?.Name, StringComparison.CurrentCultureIgnoreCase);
}

/// <summary>
/// A shortcut key: the key codes (slots 13 to 17) pressed together. Made from a macro text, it is
/// the shortcut key of that id, or else the codes the text lists, as "224+6" for Ctrl and C.
/// </summary>
public class MacroExpander : KeySlots
{
    string name;
    string description;

    public MacroExpander() { }

    public MacroExpander(string macro)
    {
        var shortcut = DataSourceRegistry.Instance.GetShortcutKey(macro);
        if (shortcut != null)
        {
            Codes = new Dictionary<int, KeyCode>(shortcut.Codes);
            return;
        }
        int slot = 13;
        foreach (var part in (macro ?? "").Split('+', StringSplitOptions.RemoveEmptyEntries))
            if (int.TryParse(part, out var code) && slot <= 17) Codes[slot++] = (KeyCode)code;
    }

    public string id { get; set; }

    public string tpZ
    {
        get => name;
        set => SetProperty(ref name, value, nameof(tpZ), null);
    }

    public string QPC
    {
        get => description;
        set => SetProperty(ref description, value, nameof(QPC), null);
    }

    [JsonIgnore]
    public ICommand dY => new Command(() => DataSourceRegistry.Instance.Delete(this));

    /// <summary>The codes of slots 13 to 17 that are set, in slot order.</summary>
    public List<KeyCode> GetKeys() =>
        Enumerable.Range(13, 5).Select(Key).Where(code => code is not null and not KeyCode.Item0).Select(code => code.Value).ToList();
}
