using Newtonsoft.Json.Linq;

namespace App.Resources;

/// <summary>The keys of a product entry, one per o7Property.</summary>
static class PropertyNames
{
    public static string ts(o7Property property) => property.ToString();
}

/// <summary>A product entry as BillingManager builds it: index, name, description, price, bought.</summary>
public class JsonRecord
{
    readonly JObject entry;

    public JsonRecord(JObject entry) { this.entry = entry; }

    T Get<T>(o7Property property) => entry.Value<T>(PropertyNames.ts(property));

    public int Index => Get<int>(o7Property.Item1);
    public string Name => Get<string>(o7Property.Item2);
    public string Description => Get<string>(o7Property.Item3);
    public string Price => Get<string>(o7Property.Item4);
    public bool Bought => Get<bool>(o7Property.Item5);
}

/// <summary>
/// Answers whether a product is bought, from the entries BillingManager records; a product with
/// no entry is not bought.
/// </summary>
public static class AccessChecker
{
    static readonly Dictionary<int, JsonRecord> entries = new();

    public static event Action Changed;

    public static IReadOnlyList<JsonRecord> Entries
    {
        get { lock (entries) return entries.Values.OrderBy(e => e.Index).ToList(); }
    }

    public static void Sc(JsonRecord record)
    {
        lock (entries) entries[record.Index] = record;
        Changed?.Invoke();
    }

    public static bool IsGranted(ImageFormat product)
    {
        lock (entries) return entries.TryGetValue((int)product, out var entry) && entry.Bought;
    }
}
