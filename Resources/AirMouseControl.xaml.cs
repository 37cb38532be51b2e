/*
 * Turns button presses on a touch panel into keyboard and mouse reports, sends them through the
 * bound device connection, and draws a five-level indicator for a movement level. The key buttons'
 * press and release handlers read the button's CommandParameter as a hex code. A press sends an
 * 8-byte keyboard report and a release sends a modifier-only one. Parameter "3" instead starts and
 * stops movement at the current level. Mouse reports carry the button bits plus optional x, y and
 * wheel bytes. The three report senders swallow exceptions, so a failed send is dropped silently.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace App.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AirMouseControl : FlexLayout {
    public static readonly BindableProperty IConnectionProperty = BindableProperty.Create(nameof(IConnection), typeof(DiscoveredDevice),
        typeof(AirMouseControl), null, BindingMode.OneWay, propertyChanged: OnIConnectionChanged);

    public DiscoveredDevice IConnection { get; set; }

    /// <summary>
    /// Copies the bound value into the plain IConnection property, which is what the handlers read.
    /// </summary>
    private static void OnIConnectionChanged(BindableObject bindable, object oldValue, object newValue) {
        ((AirMouseControl)bindable).IConnection = (DiscoveredDevice)newValue;
    }

    public static readonly BindableProperty GamepadModeProperty = BindableProperty.Create(nameof(GamepadMode), typeof(bool),
        typeof(AirMouseControl), false, BindingMode.OneWay, propertyChanged: OnGamepadModeChanged);

    public bool GamepadMode { get; set; }

    private static void OnGamepadModeChanged(BindableObject bindable, object oldValue, object newValue) {
        ((AirMouseControl)bindable).GamepadMode = (bool)newValue;
    }

    /// <summary>
    /// Current movement level, from 1 to 5 and starting at 3. DPIIndButtonClicked cycles it and
    /// SetDpiIndicator draws it.
    /// </summary>
    private int DPIValue = 3;

    public AirMouseControl() {
        InitializeComponent();
    }

    void DPIButtonClicked(object? sender, EventArgs e) {

        // Sends a left click with no movement, then a release 200 ms later. Returning false from
        // the timer callback makes it fire once.
        SendMouseData(0, 0, 0, true);
        
        Dispatcher.StartTimer(TimeSpan.FromMilliseconds(200), () => {
            SendMouseData(0, 0, 0, false);
            return false;
        });
    }

    void HIDButtonDown(object sender, EventArgs e) {
        if (sender is Button { CommandParameter: not null } b) {
            var command = b.CommandParameter.ToString();
            // Parameter "3" sends a level through StartMoving instead of a key: levels 1 to 5 give
            // 50, 250, 450, 650, 850.
            if (command == "3") {
                IConnection.StartMoving(DPIValue * 200 - 150);
                return;
            }
            
            // Any other parameter is a hex key code, e.g. "0204" parses to 0x0204.
            SendHidKey(Convert.ToInt32(command, 16));

            return;
        }

        SendMouseData();
    }

    /// <summary>
    /// Builds an 8-byte keyboard report in which byte 1 holds modifiers and the bytes from 2 on
    /// hold keys.
    /// </summary>
    void SendHidKey(int code) {
        try {
            byte[] data = new byte[8];
            // Codes above 0x0100 carry a modifier in the high byte and a bit position plus one in
            // the low byte. For example, 0x020B gives mod 2 and key 10, so byte 3 gets bit 2
            // (0x04) and byte 1 gets 2.
            if (code > 0x0100) {
                int mod = code >> 8;

                int key = (code & 0xFF) - 1;
                int modulo = key / 8;
                int remainder = key % 8;

                data[modulo + 2] = (byte)(1 << remainder);

                data[1] = (byte)mod;
            }
            else {
                // Plain codes go into the first key byte as they are.
                data[2] = (byte)code;
            }

            IConnection.SendKeyboardReport(data);
        }
        catch {
            //ignored
        }
    }

    /// <summary>
    /// Builds the release report: it keeps only the modifier byte of a combined code and leaves
    /// every key byte zero, so all keys read as up.
    /// </summary>
    void SendKey(int code) {
        byte[] data = new byte[8];

        try {
            if (code > 0x0100) {
                int mod = code >> 8;
                data[1] = (byte)mod;
            }

            IConnection.SendKeyboardReport(data);
        }
        catch {
            //ignored
        }
    }

    void HIDButtonUp(object sender, EventArgs e) {
        if (sender is Button { CommandParameter: not null } b) {
            var command = b.CommandParameter.ToString();
            if (command == "3") {
                IConnection.StopMoving();
                return;
            }
            
            SendKey(Convert.ToInt32(command, 16));

            return;
        }

        SendMouseData();
    }



    /// <summary>
    /// The mouse report is laid out as buttons, x, y, wheel.
    /// </summary>
    private void SendMouseData(byte x = 0, byte y = 0, byte wheel = 0, bool click = false, bool sendOptButton = false) {
        try {
            var m = new byte[] {0,x,y,wheel};
            
            byte b = 0;
            // click forces the left bit so the level button can click without the button being
            // held.
            if (LeftButton.IsPressed | click)
                b |= 0b00000001;

            if (RightButton.IsPressed)
                b |= 0b00000010;

            // Bit 2 is the third button, set only when the caller asks for it and the access check
            // passes.
            if (sendOptButton && AccessChecker.IsGranted(ImageFormat.Item3)) {
                b |= 0b00000100;
            }
            
            // Masking with 7 keeps only the three button bits.
            m[0] = (byte)(b & 7);
            IConnection.SendMouseReport(m);
        }
        catch {
            //ignored
        }
    }

    /// <summary>
    /// Replaces the drawable with one sized to the panel's current bounds and holding the current
    /// level, so both resizes and level changes redraw it.
    /// </summary>
    private void SetDpiIndicator() {
        dpiPanel.Drawable =
            new LevelIndicatorDrawable(dpiPanel.Width, dpiPanel.Height, DPIValue);
    }

    private void dpiPanel_SizeChanged(object? sender, EventArgs e) {
        SetDpiIndicator();
    }

    void DPIIndButtonClicked(object? sender, EventArgs e) {
        DPIValue++;
        // Wraps after 5, so 5 becomes 1.
        if (DPIValue > 5) DPIValue = 1;
        SetDpiIndicator();
    }

    internal class LevelIndicatorDrawable : IDrawable {
        private readonly double _width;
        private readonly double _height;
        private readonly int _currentValue;

        public LevelIndicatorDrawable(double width, double height, int currentValue) {
            _width = width;
            _height = height;
            _currentValue = currentValue;
        }

        /// <summary>
        /// Draws four horizontal lines, from value 4 at the top down to value 1 at the bottom. Line
        /// n is blue when n is below the level, so level 1 colours none, level 3 the bottom two and
        /// level 5 all four.
        /// </summary>
        public void Draw(ICanvas canvas, RectF dirtyRect) {
            int maxValue = 4;
            var lineH = _height / (maxValue + 1) / 4;
            if (lineH < 1) lineH = 1;
            var spacing = _width / 5;
            if (spacing < 1) spacing = 1;
            // Centres the block, which spans ten line heights. For example, height 100 gives lineH
            // 5 and a starting y of 25, with lines at 25, 40, 55 and 70.
            var y = (_height - (lineH * 3 * (maxValue - 1) + lineH)) / 2;
            while (maxValue > 0) {
                canvas.StrokeColor = maxValue > (_currentValue - 1) ? Colors.White : Colors.Blue;
                canvas.StrokeSize = (float)lineH;
                canvas.DrawLine((float)spacing, (float)y, (float)(_width - spacing), (float)y);
                y += lineH * 3;
                maxValue--;
            }
        }
    }
}
