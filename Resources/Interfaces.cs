/*
 * Declares shared types for the App.Resources namespace: a callback delegate, a set of enums whose
 * members are named after their numeric values, and small interfaces for loading a stream by path,
 * refreshing, processing a path, receiving an Android intent, dispatching or showing dialog
 * content, and handling a DiscoveredDevice. None of these types has behaviour; implementers and
 * callers supply it. Enum values come either from explicit assignments or from the implicit
 * increment after the previous member, so each explicit assignment starts a new run and leaves
 * gaps. Types declared without a modifier are internal.
 */
using System.IO;
using System.Threading.Tasks;

namespace App.Resources;

/// <summary>
/// The handled flag is passed by value, so a subscriber that changes it does not affect the caller.
/// </summary>
public delegate void ProgressChanged(float x, float y, KeyCode keyCode, bool handled);
public enum SensorType
{
    /// <summary>
    /// Item9 = 9 restarts the count after Item7 (7), so no member has value 8, and Item10 becomes
    /// 10 by increment.
    /// </summary>
    Item1 = 1, Item2, Item3, Item4, Item5, Item6, Item7, Item9 = 9, Item10
}
public enum ZoomLevel
{
    Item1 = 1, Item2, Item3, Item4, Item5, Item6
}
public enum DbProperty
{
    Item1 = 1, Item2, Item3, Item4, Item5, Item6
}
public enum ErrorKind
{
    Item96 = 96, Item97, Item98, Item99, Item100
}
public enum FeatureFlag
{
    Item1 = 1
}
public enum AudioChannel
{
    Item1 = 1,
    Item2,
    Item3,
    Item4,
    Item9 = 9
}
public enum ConnectionMode
{
    Item1 = 1, Item2, Item3, Item4
}
public enum Priority
{
    Item12 = 12,
    Item1 = 1,
    Item3 = 3,
    Item4, Item7 = 7, Item11 = 11
}
public interface IFileLoader
{
    Task<Stream> LoadStreamAsync(string path);
}
public interface IRefreshable
{
    void Refresh();
}
public interface IPathProcessor
{
    void Process(string path);
}
enum Severity
{
    Item1 = 1, Item4 = 4, Item5, Item6, Item7, Item13 = 13, Item14, Item15, Item16, Item17
}
/// <summary>
/// Android types are fully qualified with global:: because this file imports only System.IO and
/// System.Threading.Tasks.
/// </summary>
interface IIntentReceiver
{
    void OnReceive(global::Android.Content.Context context, global::Android.Content.Intent intent);
}
interface IDialogHandler
{
    void Dispatch(global::Android.Content.IntentSender intentSender);
    void Show(global::Java.Lang.ICharSequence text);
}
public interface IEventSink
{
    void Handle(DiscoveredDevice device);
}
public enum PermissionKind
{
    Item1 = 1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6,
    Item51 = 51,
    Item52
}
public enum CameraFacing
{
    /// <summary>
    /// This enum starts at 0, so default(CameraFacing) is the named member Item0, whereas default
    /// for the enums starting at 1 is an unnamed 0.
    /// </summary>
    Item0,
    Item1,
    Item2,
    Item3
}
public enum Alignment
{
    Item0,
    Item1,
    Item2,
    Item3
}
public enum Quality
{
    Item0,
    Item1,
    Item2,
    Item3
}
public enum Orientation
{
    Item0,
    Item1,
    Item2
}
public enum Direction
{
    /// <summary>
    /// ItemMinus1 needs its explicit -1; by increment it would follow Item0 and become 1.
    /// </summary>
    ItemMinus2 = -2, Item0 = 0, ItemMinus1 = -1
}
public enum ImageFormat
{
    Item1 = 1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6
}
public enum o7Property
{
    Item1 = 1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6
}
public enum ViewState
{
    Item1 = 1,
    Item2
}
enum StatusCode
{
    Item1 = 1,

    Item2,

    Item3,

    Item4,

    Item5,

    Item6,

    Item7,

    Item8,

    Item9,

    Item10,

    Item11,

    Item12,

    Item13,

    Item14,

    Item15,

    Item16,

    Item17,

    Item18,

    Item19,

    Item20,

    Item21,

    Item22,

    Item106 = 106,

    Item107,

    Item108,

    Item109
}
public enum KeyCode
{
    Item0 = 0,

    Item1 = 1,

    Item4 = 4,

    Item5,

    Item6,

    Item7,

    Item8,

    Item9,

    Item10,

    Item11,

    Item12,

    Item13,

    Item14,

    Item15,

    Item16,

    Item17,

    Item18,

    Item19,

    Item20,

    Item21,

    Item22,

    Item23,

    Item24,

    Item25,

    Item26,

    Item27,

    Item28,

    Item29,

    Item30,

    Item31,

    Item32,

    Item33,

    Item34,

    Item35,

    Item36,

    Item37,

    Item38,

    Item39,

    Item40,

    Item41,

    Item42,

    Item43,

    Item44,

    Item45,

    Item46,

    Item47,

    Item48,

    Item49,

    Item50,

    Item51,

    Item52,

    Item53,

    Item54,

    Item55,

    Item56,

    Item57,

    Item58,

    Item59,

    Item60,

    Item61,

    Item62,

    Item63,

    Item64,

    Item65,

    Item66,

    Item67,

    Item68,

    Item69,

    Item70,

    Item71,

    Item72,

    Item73,

    Item74,

    Item75,

    Item76,

    Item77,

    Item78,

    Item79,

    Item80,

    Item81,

    Item82,

    Item83,

    Item84,

    Item85,

    Item86,

    Item87,

    Item88,

    Item89,

    Item90,

    Item91,

    Item92,

    Item93,

    Item94,

    Item95,

    Item96,

    Item97,

    Item98,

    Item99,

    Item100,

    Item101,

    Item224 = 224,

    Item225,

    Item226,

    Item227,

    Item228,

    Item229,

    Item230,

    Item231,

    Item254 = 254,

    Item255 = 255,

    Item257 = 257,

    Item258,

    Item259,

    Item260,

    Item261,

    Item262,

    Item263,

    Item264,

    Item265,

    Item266,

    Item267,

    Item268,

    Item269,

    Item270,

    Item271,

    Item272,

    /// <summary>
    /// The values jump from Item272 to 513; Item515 restates the 515 it would get anyway after
    /// Item514.
    /// </summary>
    Item513 = 513,

    Item514,

    Item515 = 515
}
