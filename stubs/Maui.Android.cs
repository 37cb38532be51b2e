// Stand-in for the Android platform of .NET MAUI (MauiApplication, MauiAppCompatActivity), which
// comes with the Android workload that is not here. The application builds the MauiApp from
// CreateMauiApp; the activity creates the app's window, activates it and makes the page of each
// Shell section, as the platform does when it shows them.
namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected abstract MauiApp CreateMauiApp();

        public IServiceProvider Services { get; private set; }

        public IApplication Application { get; private set; }

        public override void OnCreate()
        {
            IPlatformApplication.Current = this;
            Services = CreateMauiApp().Services;
            Application = (IApplication)Services.GetService(typeof(IApplication));
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        public override void OnCreate()
        {
            var window = (Microsoft.Maui.Controls.Window)IPlatformApplication.Current.Application.CreateWindow(null);
            ((IWindow)window).Activated();
            foreach (var content in ((Shell)window.Page).Items.SelectMany(i => i.Items).SelectMany(s => s.Items))
            {
                var page = content.ContentTemplate.CreateContent();
                content.ContentTemplate = new DataTemplate(() => page);
                ((IShellContentController)content).GetOrCreateContent();
            }
        }
    }
}
