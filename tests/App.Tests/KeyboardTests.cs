/*
 * Types on the on-screen keyboard of a connected computer and checks the 8-byte keyboard reports.
 * Byte 0 carries modifier bits, and byte 2 onward carries the held key codes. Open connects Desk
 * with or without the keyboard product, then clears the reports so each test sees only its own.
 */
using Android.Bluetooth;
using App.Resources;
using Google.Android.Material.Snackbar;

namespace App.Tests;

public class KeyboardTests
{
    BluetoothDevice desk;
    AppHost host;
    KeyboardControl keyboard;

    void Open(bool bought)
    {
        (host, desk, var page) = AppHost.OpenDesk(bought ? "hid.keyboard" : null);
        keyboard = host.ShowKeyboard(page);
        Assert.True(keyboard.IsVisible);
        desk.Reports.Clear();
    }

    ImageButton Key(KeyCode code) => AppHost.Key(keyboard, code);

    /// <summary>
    /// Returns the data of reports sent under the given id, in order; id 1 is the keyboard report.
    /// </summary>
    List<byte[]> Sent(int id = 1) => desk.Reports.Where(r => r.Id == id).Select(r => r.Data).ToList();

    [Fact]
    public void TypesShiftedCapsFnAndMacroKeys()
    {
        Open(bought: true);

        // While 225 is held, every report carries modifier value 2 until it is released. Tapping
        // 254 sends modifier 1 with code 6, then a release.
        host.Press(Key(KeyCode.Item225));
        host.Tap(Key(KeyCode.Item4));
        host.Release(Key(KeyCode.Item225));
        host.Tap(Key(KeyCode.Item57));
        host.Tap(Key(KeyCode.Item5));
        host.Tap(Key(KeyCode.Item254));
        Assert.Equal(new[]
        {
            new byte[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new byte[] { 2, 0, 4, 0, 0, 0, 0, 0 }, new byte[] { 2, 0, 0, 0, 0, 0, 0, 0 },
            new byte[8], new byte[] { 0, 0, 57, 0, 0, 0, 0, 0 }, new byte[8],
            new byte[] { 0, 0, 5, 0, 0, 0, 0, 0 }, new byte[8],
            new byte[] { 1, 0, 6, 0, 0, 0, 0, 0 }, new byte[8],
        }, Sent());

        // After 255 is tapped, key 82 goes out as a two-byte report 3, pressed and then released,
        // and nothing is sent on report 1.
        host.Tap(Key(KeyCode.Item255));
        desk.Reports.Clear();
        host.Tap(Key(KeyCode.Item82));
        Assert.Equal(new[] { new byte[] { 1, 0 }, new byte[] { 0, 0 } }, Sent(3));
        Assert.Empty(Sent());
    }

    [Fact]
    public void FirstBlockIsLockedUntilTheKeyboardIsBoughtWhileTheMainBlockTypes()
    {
        Open(bought: false);

        // Without the product, pressing key 58 only shows the notice and sends nothing.
        host.Press(Key(KeyCode.Item58));
        Assert.Equal("[67]", Snackbar.Current.Text);
        Assert.Empty(desk.Reports);
        host.Release(Key(KeyCode.Item58));

        host.Press(Key(KeyCode.Item225));
        Assert.Equal(new[] { "H", "!" }, new[] { KeyCode.Item11, KeyCode.Item30 }.Select(c => ((FontImageSource)Key(c).Source).Glyph));
        host.Tap(Key(KeyCode.Item11));
        host.Release(Key(KeyCode.Item225));
        foreach (var code in new[] { KeyCode.Item12, KeyCode.Item44, KeyCode.Item31 }) host.Tap(Key(code));
        Assert.Equal(new[] { (2, 11), (0, 12), (0, 44), (0, 31) }, Sent().Where(r => r[2] != 0).Select(r => ((int)r[0], (int)r[2])));
        Assert.DoesNotContain(Sent(), r => r.Contains((byte)58));
    }

    [Fact]
    public void ReportHoldsModifierBitsAndAtMostSixKeys()
    {
        Open(bought: true);

        // Modifiers 224 and 226 combine as bits 1 and 4 into the byte value 5.
        host.Press(Key(KeyCode.Item224));
        host.Press(Key(KeyCode.Item226));
        host.Press(Key(KeyCode.Item20));
        Assert.Equal(new byte[] { 5, 0, 20, 0, 0, 0, 0, 0 }, Sent().Last());

        // Seven keys are now down, but the report keeps only the first six, so 24 is dropped.
        foreach (var code in new[] { KeyCode.Item26, KeyCode.Item8, KeyCode.Item21, KeyCode.Item23, KeyCode.Item28, KeyCode.Item24 })
            host.Press(Key(code));
        Assert.Equal(new byte[] { 20, 26, 8, 21, 23, 28 }, Sent().Last()[2..]);
    }
}
