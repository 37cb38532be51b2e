/*
 * Code-behind for the flyout header view; it only loads its XAML content.
 */
namespace App.Resources;

public partial class FlyoutHeaderView : ContentView {
    public FlyoutHeaderView() { InitializeComponent(); }
}
