/*
 * Builds the app's Shell and registers each listed page under its class name as a route, so Shell
 * navigation can open those pages by that name.
 */
namespace App.Resources;

public partial class AppShell : Shell
{
	public AppShell()
	{
		InitializeComponent();
		RegisterRoutes();
	}

	private void RegisterRoutes()
    {
		// Because of nameof, renaming a page class also renames its route, and any navigation that
		// uses the old string must change too.
		Routing.RegisterRoute(nameof(DevicePage2), typeof(DevicePage2));
		Routing.RegisterRoute(nameof(DevicePage), typeof(DevicePage));
		Routing.RegisterRoute(nameof(DeviceSettingPage), typeof(DeviceSettingPage));
		Routing.RegisterRoute(nameof(KeyboardDesignPage), typeof(KeyboardDesignPage));
		Routing.RegisterRoute(nameof(KeyDesignPage), typeof(KeyDesignPage));
		Routing.RegisterRoute(nameof(ChangeTextPage), typeof(ChangeTextPage));
		Routing.RegisterRoute(nameof(KeyPickerPage), typeof(KeyPickerPage));
		Routing.RegisterRoute(nameof(KeyboardLayoutListPage), typeof(KeyboardLayoutListPage));
		Routing.RegisterRoute(nameof(ShortcutKeyListPage), typeof(ShortcutKeyListPage));
		Routing.RegisterRoute(nameof(ShortcutKeyPage), typeof(ShortcutKeyPage));
	}
}
