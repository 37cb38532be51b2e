using App.Resources;

[assembly: XamlResourceId("AddOnsPage.xaml", "AddOnsPage.xaml", typeof(AddOnsPage))]

/// <summary>
/// The add-ons store: each product BillingManager recorded, with its name, description, price and
/// whether it is bought; its button starts the purchase.
/// </summary>
public partial class AddOnsPage : ContentPage
{
    void InitializeComponent() => this.LoadFromXaml(typeof(AddOnsPage));

    public AddOnsPage()
    {
        InitializeComponent();
        AccessChecker.Changed += () => OnPropertyChanged(nameof(Entries));
        BindingContext = this;
    }

    public IReadOnlyList<JsonRecord> Entries => AccessChecker.Entries;

    async void OnBuyClicked(object sender, EventArgs e) =>
        await PV.Instance.Billing.PurchaseAsync((App.Resources.ImageFormat)((JsonRecord)((Button)sender).BindingContext).Index);
}
