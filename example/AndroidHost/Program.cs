// Does the Android host's part and no more: installs the main looper, creates the application
// and the main activity as Android would, shows what the Shell opened on, and lets the looper run.
using Android.OS;
using App.Resources;

var seconds = args.Length > 0 ? double.Parse(args[0]) : 3;
var looper = Looper.Prepare();
new MainApplication().OnCreate();
new PV().OnCreate();
looper.RunPending();

var shell = Shell.Current;
Console.WriteLine("Sections: " + string.Join(", ", shell.Items.SelectMany(i => i.Items).Select(s => s.Title)));
Console.WriteLine("Page shown: " + shell.CurrentPage?.GetType().Name);
looper.Run(TimeSpan.FromSeconds(seconds));
