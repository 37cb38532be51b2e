/*
 * Turns touch gestures and on-screen buttons into 4-byte mouse reports sent to TargetDevice. Pad
 * drags send relative motion scaled by a DPI level from 1 to 5. A tap sends a click, then 200 ms
 * later a report with no forced button. A wheel drag sends one scroll step when it completes.
 * Every report goes through SendMouseAction, which merges in the live LeftButton and RightButton
 * states. DpiIndicatorDrawable shows the level as four bars, and levels above 1, the wheel and
 * middle click are gated by ImageFormat.Item3.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace App.Resources;

public partial class MouseControl : Grid
{
        public DiscoveredDevice TargetDevice { get; set; }

        public static readonly BindableProperty TargetDeviceProperty = BindableProperty.Create(
                   propertyName: nameof(TargetDevice),
                   returnType: typeof(DiscoveredDevice),
                   declaringType: typeof(MouseControl),
                   defaultValue: null,
                   defaultBindingMode: BindingMode.TwoWay,
                   propertyChanged: OnTargetDeviceChanged);

        /// <summary>
        /// Copies the bound device into the plain property that SendMouseAction reads. With no
        /// device, the send throws inside its try block and nothing is sent.
        /// </summary>
        private static void OnTargetDeviceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MouseControl)bindable;
            control.TargetDevice = (DiscoveredDevice)newValue;
        }


        public Size PadSize { get; set; }
        public static readonly BindableProperty PadSizeProperty = BindableProperty.Create(
                   propertyName: nameof(PadSize),
                   returnType: typeof(Size),
                   declaringType: typeof(MouseControl),
                   defaultValue: null,
                   defaultBindingMode: BindingMode.TwoWay,
                   propertyChanged: OnPadSizeChanged);

        /// <summary>
        /// PadSize and TouchPadEnabled follow the same pattern: the bound value is copied into a
        /// plain auto-property.
        /// </summary>
        private static void OnPadSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MouseControl)bindable;
            control.PadSize = (Size)newValue;
        }

        public bool TouchPadEnabled { get; set; }
        public static readonly BindableProperty TouchPadEnabledProperty = BindableProperty.Create(
                   propertyName: nameof(TouchPadEnabled),
                   returnType: typeof(bool),
                   declaringType: typeof(MouseControl),
                   defaultValue: false,
                   defaultBindingMode: BindingMode.TwoWay,
                   propertyChanged: OnTouchPadEnabledChanged);

        private static void OnTouchPadEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (MouseControl)bindable;
            control.TouchPadEnabled = (bool)newValue;
        }

        /// <summary>
        /// The part of the pan totals already reported. Each Running update sends only the
        /// difference from these values.
        /// </summary>
        private double lastX = 0;
        private double lastY = 0;

        /// <summary>
        /// Last TotalY seen while the wheel is dragged; only its sign is used when the gesture
        /// completes.
        /// </summary>
        double wheelDelta = 0;
        /// <summary>
        /// Movement and scroll multiplier. OnDpiTapped keeps it between 1 and 5, and it is reset to
        /// 1 when a restricted pad drag starts.
        /// </summary>
        int dpiLevel = 1;

        public MouseControl()
	{
		InitializeComponent();
        }


        /// <summary>
        /// A report with the left bit forced on, then after 200 ms a zero-motion report whose left
        /// bit follows LeftButton only. Returning false stops the timer after one run.
        /// </summary>
        void OnTouchPadTapped(System.Object sender, System.EventArgs e)
        {

                SendMouseAction(leftClick: true);
                base.Dispatcher.StartTimer(TimeSpan.FromMilliseconds(200), () =>
                {
                        SendMouseAction(0, 0, 0);
                        return false;
                });
        }

        /// <summary>
        /// Middle click needs ImageFormat.Item3; without it a dialog is shown and nothing is sent.
        /// </summary>
        void OnWheelTapped(System.Object sender, System.EventArgs e)
        {
                if (AccessChecker.IsGranted(ImageFormat.Item3))
                {
                        SendMouseAction(middleClick: true);
                        base.Dispatcher.StartTimer(TimeSpan.FromMilliseconds(200), () =>
                        {
                                SendMouseAction(0, 0, 0);
                                return false;
                        });
                }
                else
                {
                        DeviceManagerBase.Instance.ShowDialog(EmbeddedStringTable.Instance[74],Direction.ItemMinus1, EmbeddedStringTable.Instance[36],ViewState.Item1);                        
                }
        }
        /// <summary>
        /// Both button handlers send a zero-motion report. Its button bits come from the live
        /// LeftButton and RightButton states read in SendMouseAction, so each press or release
        /// sends whatever is held at that moment.
        /// </summary>
        void OnButtonPressed(System.Object sender, System.EventArgs e)
        {
                SendMouseAction(0, 0, 0);
        }

        void OnButtonReleased(System.Object sender, System.EventArgs e)
        {
                SendMouseAction(0, 0, 0);
        }

        void OnTouchPadPanUpdated(object sender, PanUpdatedEventArgs e)
        {
                switch (e.StatusType)
                {
                    // Each drag starts from zero totals. A level above 1 without ImageFormat.Item3
                    // access shows a dialog and drops back to 1.
                    case GestureStatus.Started:
                        lastX = 0;
                        lastY = 0;
                        if (!AccessChecker.IsGranted(ImageFormat.Item3 ) && dpiLevel > 1 )
                        {
                         DeviceManagerBase.Instance.ShowDialog(EmbeddedStringTable.Instance[75],Direction.ItemMinus1, EmbeddedStringTable.Instance[36],ViewState.Item1);
                         dpiLevel = 1;
                         RefreshDpiPanel();
                        }
                        break;
                case GestureStatus.Running:
                        // 按DPI倍数移动
                        int multiplier = dpiLevel;
                        // Without access the motion is not scaled, even if dpiLevel is above 1.
                        if (!AccessChecker.IsGranted(ImageFormat.Item3) && dpiLevel > 1)
                        {
                                multiplier = 1;
                        }
                        // Only the part of the pan total not yet reported is sent, truncated to
                        // whole points and then scaled. Example: lastX 0, TotalX 10.7 and level 3
                        // give (int)10.7 = 10, so dx = 30.
                        int dx = (int)(e.TotalX - lastX) * multiplier *1;
                        int dy = (int)(e.TotalY - lastY) * multiplier *1;
                        // Clamped to the int8 range of the report. The byte cast below stores
                        // negatives as two's complement, so −5 becomes 251.
                        if (dx > 127)
                        {
                                dx = 127;
                        }
                        if (dx < -127)
                        {
                                dx = -127;
                        }
                        if (dy > 127)
                        {
                                dy = 127;
                        }
                        if (dy < -127)
                        {
                                dy = -127;
                        }

                        SendMouseAction((byte)dx, (byte)dy, 0);
                        // Advances by the unscaled amount actually sent, so clamped motion carries
                        // over. At level 3, TotalX 60 gives 180, clamped to 127, so lastX += 42;
                        // the next update at the same TotalX sends (int)18 × 3 = 54.
                        lastX += dx / multiplier;
                        lastY += dy / multiplier;
                        break;

                }
        }

        // 滚轮
        void OnWheelPanUpdated(object sender, PanUpdatedEventArgs e)
        {
                // 滚轮相对运动量
                int step = dpiLevel;
                // The scroll amount is dpiLevel, not the drag distance.
                switch (e.StatusType)
                {
                        // Resets the stored total. Without ImageFormat.Item3 the dialog shows now,
                        // and Completed sends nothing.
                        case GestureStatus.Started:
                                wheelDelta = 0;
                                if (!AccessChecker.IsGranted(ImageFormat.Item3))
                                {
                                        DeviceManagerBase.Instance.ShowDialog(EmbeddedStringTable.Instance[76],Direction.ItemMinus1, EmbeddedStringTable.Instance[36],ViewState.Item1);
                                }
                                break;
                        case GestureStatus.Running:
                                // Stores the running total rather than a delta; only the last
                                // value counts.
                                wheelDelta = e.TotalY;
                                break;
                        // Sends one report per drag. A positive total gives −step and any other
                        // total, zero included, gives +step. At level 2 with a positive total, the
                        // wheel byte is (byte)(−2) = 254.
                        case GestureStatus.Completed:
                                if (AccessChecker.IsGranted(ImageFormat.Item3))
                                {
                                        // 结束，靠谱点
                                        SendMouseAction(0, 0, (byte)(wheelDelta > 0 ? -1 * step : step));
                                }

                                break;
                }

        }

        /// <summary>
        /// 鼠标动作
        /// Data packet: 4 bytes
        /// byte1: buttons (bit0 LeftButton, bit1 RightButton, bit2 CenterButton)
        /// byte2: int8, offset on x axis. Positive value: cursor right. Negative value: cursor left.
        /// byte3: int8, offset on y axis. Positive value: cursor down. Negative value: cursor up.
        /// byte4: int8 滚轮. Positive value: scroll up. Negative value: scroll down.
        /// </summary>
        private void SendMouseAction(byte deltaX = 0, byte deltaY = 0, byte wheel = 0, bool leftClick = false, bool middleClick = false)
        {
                // The named flags only add bits. leftClick forces the left bit, middleClick sets
                // the centre bit only when ImageFormat.Item3 is granted, and the live button
                // states are merged in on every call.
                try
                {
                        byte[] report = new byte[4];
                        report[0] = 0b00000000;
                        byte buttons = 0;
                        if (LeftButton.IsPressed | leftClick)
                        {
                                buttons |= 0b00000001;
                        }
                        if (RightButton.IsPressed)
                        {
                                buttons |= 0b00000010;
                        }
                        if (middleClick && AccessChecker.IsGranted(ImageFormat.Item3))
                        {
                                buttons |= 0b00000100;
                        }
                        // The mask keeps only the three button bits.
                        report[0] = (byte)(buttons & 0b00000111);
                        report[1] = deltaX;
                        report[2] = deltaY;
                        report[3] = wheel;
                        TargetDevice.SendMouseReport(report);
                }
                catch
                {
                }
        }

        /// <summary>
        /// Replaces the drawable with one built from the panel's current Width and Height and the
        /// current level.
        /// </summary>
        void RefreshDpiPanel()
        {
                dpiPanel.Drawable = new DpiIndicatorDrawable(dpiPanel.Width, dpiPanel.Height, dpiLevel);

        }
        /// <summary>
        /// Rebuilt on resize because the drawable fixes its size when created.
        /// </summary>
        void OnDpiPanelSizeChanged(System.Object sender, System.EventArgs e)
        {
                RefreshDpiPanel();
        }

        /// <summary>
        /// Cycles 1 → 2 → 3 → 4 → 5 → 1.
        /// </summary>
        void OnDpiTapped(System.Object sender, System.EventArgs e)
        {
                // DPI
                dpiLevel++;
                if (dpiLevel > 5)
                {
                        dpiLevel = 1;
                }

                RefreshDpiPanel();
        }

        // 图形绘图类
        internal class DpiIndicatorDrawable : IDrawable
        {
                /// <summary>
                /// Size and level are fixed at construction; RefreshDpiPanel makes a new instance
                /// for each change.
                /// </summary>
                double width;
                double height;
                int level;
                public DpiIndicatorDrawable(double width, double height,int level)
                {
                        this.width = width;
                        this.height = height;
                        this.level = level;
                }
                public void Draw(ICanvas canvas, RectF dirtyRect)
                {
                        // 画图

                        var count = 4;
                        // 先计算矩形高度，基于总高度 矩形高度2倍间隔
                        var lineWidth = height / (count+1) / 4;
                        // Bar thickness is height / 5 / 4, that is height/20, at least 1; for
                        // height 100 it is 5.
                        if (lineWidth < 1)
                        {
                                lineWidth = 1;
                        }

                        // 左右边距为宽度的1/5
                        var margin = (double)width / 5;
                        // Bars span the width less a fifth on each side, with each margin at least
                        // 1.
                        if (margin < 1)
                        {
                                margin = 1;
                        }

                        // 先算中间
                        var y = (height - (lineWidth * 3*(count-1) + lineWidth)) / 2;

                        // The first y centres the four bars, spaced 3 × thickness apart. For
                        // height 100 the block is 5·9 + 5 = 50 tall, so the bars sit at y = 25,
                        // 40, 55 and 70.
                        while (count > 0)
                        {

                                // Bars are drawn top to bottom with count 4, 3, 2 and 1, and a bar
                                // is blue when count ≤ level − 1. So level − 1 bars fill from the
                                // bottom: level 1 shows none, level 3 the lower two and level 5
                                // all four.
                                canvas.StrokeColor = count > level - 1 ? Colors.White: Colors.Blue;
                                canvas.StrokeSize = (float)lineWidth;
                                canvas.DrawLine((float)margin, (float)y, (float)(width - margin), (float)y);
                                y = y + lineWidth * 3;
                                count--;
                        }

                }
        }
}
