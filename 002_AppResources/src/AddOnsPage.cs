using App.Resources;

/// <summary>
/// The add-ons store: each product BillingManager recorded, with its name, description, price and
/// whether it is bought; its button starts the purchase.
/// </summary>
public class AddOnsPage : ContentPage
{
    readonly VerticalStackLayout products = new() { Padding = 10, Spacing = 10 };

    public AddOnsPage()
    {
        Title = "Add-ons";
        Content = new ScrollView { Content = products };
        AccessChecker.Changed += Show;
        Show();
    }

    void Show()
    {
        products.Children.Clear();
        foreach (var entry in AccessChecker.Entries)
        {
            var buy = new Button { Text = entry.Bought ? "Bought" : entry.Price, IsEnabled = !entry.Bought };
            buy.Clicked += async (sender, e) => await PV.Instance.Billing.PurchaseAsync((App.Resources.ImageFormat)entry.Index);
            products.Children.Add(new VerticalStackLayout
            {
                new Label { Text = entry.Name, FontAttributes = FontAttributes.Bold },
                new Label { Text = entry.Description },
                buy,
            });
        }
    }
}
