/*
 * Shows a list of two tools and opens a page for the one tapped. The constructor builds the items
 * with titles from the string table and hands them to the list. Selecting an item clears the
 * selection and dispatches on ToolId to a method that checks access before navigating through
 * Shell by the target page's class name. Without access, a dialog is shown instead and the page
 * stays put.
 */
using System.Diagnostics.CodeAnalysis;

namespace App.Resources;

public partial class ToolsPage : ContentPage
{
    DeviceManagerBase DeviceManager => DeviceManagerBase.Instance;
    internal List<ToolItem> ToolItems { get; set; }

    public ToolsPage()
    {
        InitializeComponent();

        ToolItems = new List<ToolItem>
        {
            new ToolItem { Title = EmbeddedStringTable.Instance[65], ToolId = 0 },
            new ToolItem { Title = EmbeddedStringTable.Instance[66], ToolId = 1 }
        };

        // The page is its own binding context, so XAML can bind to its properties.
        BindingContext = this;

        viewTools.ItemsSource = ToolItems;
    }

    private async void OnToolSelected(object sender, SelectionChangedEventArgs e)
    {
        ToolItem item = e.CurrentSelection.FirstOrDefault() as ToolItem;

        // Clearing the selection lets the same item be tapped again. The SelectionChanged this
        // raises carries no item, so the null check below ignores it.
        viewTools.SelectedItem = null;

        if (item != null)
        {
            switch (item.ToolId)
            {
                case 0:
                    await OpenShortcutKeysAsync(sender, e);
                    break;
                case 1:
                    await OpenKeyboardLayoutsAsync(sender, e);
                    break;
                // Any other ToolId is ignored.
                default:
                    break;
            }
        }
    }

    async Task OpenShortcutKeysAsync(object sender, EventArgs e)
    {
        if (!AccessChecker.IsGranted(ImageFormat.Item2))
        {
            DeviceManager.ShowDialog(EmbeddedStringTable.Instance[35], Direction.ItemMinus1, EmbeddedStringTable.Instance[36], ViewState.Item1);
        }
        else
        {
            // The route is the page's class name, so the page must be registered under that name.
            await Shell.Current.GoToAsync(nameof(ShortcutKeyListPage));
        }
    }
    async Task OpenKeyboardLayoutsAsync(object sender, EventArgs e)
    {
        if (!AccessChecker.IsGranted(ImageFormat.Item2))
        {
            DeviceManager.ShowDialog(EmbeddedStringTable.Instance[35], Direction.ItemMinus1, EmbeddedStringTable.Instance[36], ViewState.Item1);
        }
        else
        {
            await Shell.Current.GoToAsync(nameof(KeyboardLayoutListPage));
        }
    }

}

internal class ToolItem
{
    public string Title { get; set; }
    public int ToolId { get; set; }

    /// <summary>
    /// Lets the list show the title when an item is displayed without a template.
    /// </summary>
    public override string ToString() => Title;
}
