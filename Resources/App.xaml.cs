/*
 * Starts the app with one window whose root page is AppShell.
 */
namespace App.Resources;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    protected override Window CreateWindow(IActivationState activationState) => new Window(new AppShell());
}
