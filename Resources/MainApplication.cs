namespace App.Resources;

/// <summary>The Android application class: Android creates it when the app's process starts, before the main activity.</summary>
public class MainApplication : MauiApplication
{
    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
