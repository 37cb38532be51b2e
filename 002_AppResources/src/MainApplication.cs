namespace App.Resources;

/// <summary>
/// The Android application class: Android creates it when the app's process starts, before the
/// main activity. It builds the MAUI app and loads the app's store.
/// </summary>
public class MainApplication : Android.App.Application
{
    public static MainApplication Current { get; private set; }

    public MauiApp MauiApp { get; private set; }

    public override void OnCreate()
    {
        Current = this;
        AccessChecker.Clear();
        DataSourceRegistry.Load();
        MauiApp = MauiProgram.CreateMauiApp();
    }
}
