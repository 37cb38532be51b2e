namespace App.Resources;

/// <summary>
/// The app's hidden string table. Its data is not part of these sources, so each entry reads as
/// a placeholder that names its index, e.g. "[36]".
/// </summary>
sealed class EmbeddedStringTable
{
    public static EmbeddedStringTable Instance { get; } = new EmbeddedStringTable();

    public string this[int index] => $"[{index}]";
}
