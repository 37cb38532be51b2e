/*
 * Builds an on-screen keyboard from a loaded layout and turns key presses into 8-byte keyboard
 * reports sent to TargetDevice. Assigning LayoutName triggers BuildLayout, which makes one Grid of
 * ImageButtons per key block and stores each KeyCell in its button's CommandParameter. The press
 * and release handlers get a key code through GetKeyCode and update the shared Shift, Caps and Fn
 * flags. They then send either a single extended report or a full report rebuilt from every
 * button's pressed state. The same flags drive GetKeyImage, so RefreshKeyImages runs after each
 * flag change to keep key faces in step with the codes.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace App.Resources;

public partial class KeyboardControl
{
        /// <summary>
        /// Shared key state, all off at start. Caps lock only changes which image a letter key
        /// shows, while Shift and Fn also choose the code GetKeyCode returns.
        /// </summary>
        private bool isCapsLocked = false;
        private bool isShiftPressed = false;
        private bool isFnLocked = false;

        public DiscoveredDevice TargetDevice { get; set; }

        public static readonly BindableProperty TargetDeviceProperty = BindableProperty.Create(
                   propertyName: nameof(TargetDevice),
                   returnType: typeof(DiscoveredDevice),
                   declaringType: typeof(KeyboardControl),
                   defaultValue: null,
                   defaultBindingMode: BindingMode.TwoWay,
                   propertyChanged: OnTargetDeviceChanged);

        /// <summary>
        /// Copies the bound device into the plain property that the send methods read. With no
        /// device, each send call throws inside its try block and nothing is sent.
        /// </summary>
        private static void OnTargetDeviceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (KeyboardControl)bindable;
            control.TargetDevice = (DiscoveredDevice)newValue;
        }

        /// <summary>
        /// Setting the name rebuilds the whole keyboard at once. The constructor does not call
        /// BuildLayout, so no keys exist until a name is assigned, directly or through
        /// LayoutNameProperty.
        /// </summary>
        public string LayoutName
        {
            get => layoutName;
            set
            {
                layoutName = value;
                BuildLayout();
            }
        }

        /// <summary>
        /// Initial backing value. Reading LayoutName returns it, but it produces no keys unless a
        /// value goes through the setter.
        /// </summary>
        private string layoutName = "1";
        public static readonly BindableProperty LayoutNameProperty = BindableProperty.Create(nameof(LayoutName),
                   typeof(string),
                   typeof(KeyboardControl),
                   defaultValue: null,
                   defaultBindingMode: BindingMode.TwoWay,
                   propertyChanged: OnLayoutNameChanged);

        /// <summary>
        /// Routes binding changes through the LayoutName setter, so each new value also rebuilds
        /// the layout.
        /// </summary>
        private static void OnLayoutNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (KeyboardControl)bindable;
            control.LayoutName = (string)newValue;
        }
      

    public KeyboardControl()
	{
		InitializeComponent();
	}

   
        /// <summary>
        /// Each KeyBlock of the loaded layout becomes one Grid appended to kbdLayout, in block
        /// order. Every child of kbdLayout is therefore a Grid, and every Grid child an
        /// ImageButton, which the casts in SendKeyReport and RefreshKeyImages depend on.
        /// </summary>
        void BuildLayout()
        {
            kbdLayout.Children.Clear();
            // 获取虚拟按键设置            
            var layout = DataSourceRegistry.Instance.LoadKeyboard(LayoutName);
            foreach (KeyBlock block in layout.Blocks)
            {
                // 在循环中创建一个新的Grid实例
                Grid grid = new Grid();
                grid.ColumnSpacing = block.ColumnSpacing;
                grid.RowSpacing = 1;
                double rowHeight = block.RowHeight;
                // Adds RowCount rows, all at the same absolute RowHeight; the countdown only sets
                // how many are added.
                for (int i = block.RowCount; i > 0; i--)
                {
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(rowHeight, GridUnitType.Absolute)});
                }
                int rowIndex = 0;
                bool columnsCreated = false;
                foreach (KeyQuery row in block.Rows)
                {
                        #region 生成列定义
                        // Only the first row's keys define the block's columns, so later rows must
                        // fit that column grid and reach wider cells through ColumnSpan.
                        if (columnsCreated == false)
                        {
                                foreach (KeyCell key in row.Keys)
                                {
                                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(key.Width, key.IsStar ? GridUnitType.Star : GridUnitType.Absolute) });
                                }
                                columnsCreated = true;
                        }
                        #endregion

                        #region 生成按键及其布局
                        int column = 0;
                        foreach (KeyCell cell in row.Keys)
                        {
                                // The KeyCell is carried in CommandParameter so the press, release
                                // and refresh handlers can recover it from the button.
                                ImageButton button = new ImageButton
                                {
                                        Source = cell.Image,
                                        CommandParameter = cell
                                };
                                // kbdLayout is still empty while the first block is built, because
                                // each Grid is added only after all its rows. So this shades grid
                                // columns 0 to 13 of the first block light cyan when
                                // ImageFormat.Item2 is not granted, matching the gate in
                                // OnKeyPressed.
                                if (kbdLayout.Children.Count == 0 && !AccessChecker.IsGranted(ImageFormat.Item2) && column < 14)
                                {
                                        // 第一行的前14个按钮
                                        button.BackgroundColor = Colors.LightCyan;
                                }
                                else
                                {
                                        button.BackgroundColor = Colors.LightGray;
                                }
                                // Every key shares these two handlers, which find the key through
                                // sender.
                                button.Pressed += OnKeyPressed;
                                button.Released += OnKeyReleased;

                                // Set row and column
                                button.Row(rowIndex).Column(column).RowSpan(cell.RowSpan).ColumnSpan(cell.ColumnSpan);
                                // Add the button to the grid

                                grid.Children.Add(button);

                                // Advances by the span, not by one: cells with ColumnSpan 1, 2 and
                                // 1 land in columns 0, 1 and 3.
                                column = column + cell.ColumnSpan;
                        }
                        #endregion
                        rowIndex++;
                }
                kbdLayout.Children.Add(grid);
                // 将生成的Grid添加到stackLayout中
        }
    }

        /// <summary>
        /// The key code is chosen from the Shift and Fn flags as they stand before this press
        /// changes them.
        /// </summary>
        private void OnKeyPressed(System.Object sender, System.EventArgs e)
        {
            ImageButton button = sender as ImageButton;
            KeyCell cell = (KeyCell)button.CommandParameter;
            KeyCode code = GetKeyCode(cell);
            // 回调函数,处理shift,col,lock等
            if (code == KeyCode.Item225 || code == KeyCode.Item229)
            {
                // Shift stays active only while held; OnKeyReleased clears it and refreshes the
                // images again.
                isShiftPressed = true;
                RefreshKeyImages();
            }
            // The Caps and Fn codes toggle their lock on each press, and the toggled button is
            // shaded sky blue while its lock is on.
            if (code == KeyCode.Item57)
            {
                isCapsLocked = !isCapsLocked;
                if (isCapsLocked)
                {
                        button.BackgroundColor = Colors.SkyBlue;
                }
                else
                {
                        button.BackgroundColor = Colors.LightGray;
                }
                RefreshKeyImages();
            }
            if (code == KeyCode.Item255)
            {
                isFnLocked = !isFnLocked;
                if (isFnLocked)
                {
                        button.BackgroundColor = Colors.SkyBlue;
                }
                else
                {
                        button.BackgroundColor = Colors.LightGray;
                }
                RefreshKeyImages();
            }
            // Keys in the first block, and any key while Fn is locked, need ImageFormat.Item2
            // access. Without it a dialog is shown and no report is sent, though any Shift, Caps
            // or Fn change made above has already happened. The Fn code is exempt from this check.
            if (kbdLayout.Children.IndexOf((IView)button.Parent) == 0 || isFnLocked)
            {
                // 第一块按键,或切换到第二层
                if (code != KeyCode.Item255 && !AccessChecker.IsGranted(ImageFormat.Item2))
                {
                        DeviceManagerBase.Instance.ShowDialog(EmbeddedStringTable.Instance[67],Direction.ItemMinus1, EmbeddedStringTable.Instance[36],ViewState.Item1);
                        return;
                }

            }
            // Codes above 256 hold two bytes and go out as a single one-key report. All other
            // codes trigger a full rescan of the pressed buttons.
            if ((int)code > 256)
            {
                // 二级键
                SendExtendedKeyDown((int)code);
            }
            else
            {
                    SendKeyReport();
            }
        }

        /// <summary>
        /// Packs a two-byte code into one report: the high byte goes to report[1], and low byte n
        /// (counted from 1) sets bit n−1 across bytes 2–7. For 0x030A: report[1] = 3, n = 10,
        /// byteIndex = 1 and bitIndex = 1, so report[3] = 0x02.
        /// </summary>
        private void SendExtendedKeyDown(int extendedCode)
        {
                // 生成HID键盘包发送
                try
                {
                        int code = extendedCode >> 8;

                        // 计算byte索引和位索引
                        int byteIndex = ((extendedCode & 0xFF) - 1) / 8;
                        int bitIndex = ((extendedCode & 0xFF) - 1) % 8;

                        // 初始化字节数组
                        byte[] report = new byte[] { 0, (byte)code, 0, 0, 0, 0, 0, 0 };

                        // A low byte above 48 indexes past the eight-byte array; the exception is
                        // caught below and nothing is sent.
                        report[byteIndex + 2] = (byte)(1 << bitIndex);


                        TargetDevice.SendKeyboardReport(report);
                }
                catch
                {

                }
        }

        /// <summary>
        /// Mirrors the press path without the lock toggles or the access check. Shift clears its
        /// flag, extended codes send a release report, and other codes trigger a rescan of every
        /// button's pressed state.
        /// </summary>
        void OnKeyReleased(System.Object sender, System.EventArgs e)
        {
                ImageButton button = sender as ImageButton;
                KeyCell cell = (KeyCell)button.CommandParameter;
                KeyCode code = GetKeyCode(cell);
                if (code == KeyCode.Item225 || code == KeyCode.Item229)
                {
                        isShiftPressed = false;
                        RefreshKeyImages();

                }
                if ((int)code > 256)
                {
                    SendExtendedKeyUp((int)code);
                }
                else
                {
                        SendKeyReport();
                }
        }

        /// <summary>
        /// Sends the same high byte in report[1] with every bit in bytes 2–7 cleared.
        /// </summary>
        private void SendExtendedKeyUp(int extendedCode)
        {
            try
            {
                int code = extendedCode >> 8;


                var report = new byte[] { 0, (byte)code, 0, 0, 0, 0, 0, 0 };
                TargetDevice.SendKeyboardReport(report);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds the report from scratch by scanning every button's IsPressed state in block and
        /// key order. Codes 224–231 each set one bit of the modifier byte (224 → bit 0 … 231 → bit
        /// 7), other codes fill bytes 2–7 in order, and byte 1 stays 0.
        /// </summary>
        void SendKeyReport()
        {
                // 生成HID键盘包发送
                byte modifiers = 0;
                byte[] report = new byte[8];
                try
                {
                        // Next free key slot; bytes 2–7 leave room for six non-modifier codes.
                        int index = 2;
                        foreach (Grid grid in kbdLayout.Children)
                        {
                                foreach (ImageButton button in grid.Children)
                                {
                                        KeyCell cell = (KeyCell)button.CommandParameter;
                                        KeyCode code = GetKeyCode(cell);
                                        // The Fn key only switches layers and is never put in a
                                        // report.
                                        if (code == KeyCode.Item255)
                                        {
                                                continue;
                                        }

                                        if (button.IsPressed)
                                        {
                                                List<KeyCode> codes = new List<KeyCode>() { code };
                                                // A macro key is replaced by the codes MacroExpander
                                                // returns, and all of them go into this one report.
                                                if (code == KeyCode.Item254)
                                                {
                                                        MacroExpander expander = new MacroExpander(cell.Macro);
                                                        // 特殊按键,宏
                                                        codes = expander.GetKeys();
                                                }

                                                foreach (var item in codes)
                                                {
                                                        // Checked before the modifier tests, so once six
                                                        // codes are stored, later modifiers and keys are
                                                        // dropped as well. The check after this loop ends
                                                        // the scan of the current grid, and each later grid
                                                        // stops at its first pressed code.
                                                        if (index >= 8)
                                                        {
                                                                break;
                                                        }
                                                        if (item == KeyCode.Item224)
                                                        {
                                                                modifiers |= 1;
                                                        }
                                                        else if (item == KeyCode.Item225)
                                                        {
                                                                modifiers |= 2;
                                                        }
                                                        else if (item == KeyCode.Item226)
                                                        {
                                                                modifiers |= 4;
                                                        }
                                                        else if (item == KeyCode.Item227)
                                                        {
                                                                modifiers |= 8;
                                                        }
                                                        else if (item == KeyCode.Item228)
                                                        {
                                                                modifiers |= 16;
                                                        }
                                                        else if (item == KeyCode.Item229)
                                                        {
                                                                modifiers |= 32;
                                                        }
                                                        else if (item == KeyCode.Item230)
                                                        {
                                                                modifiers |= 64;
                                                        }
                                                        else if (item == KeyCode.Item231)
                                                        {
                                                                modifiers |= 128;
                                                        }
                                                        else
                                                        {
                                                                report[index++] = (byte)item;
                                                        }

                                                }

                                                if (index >= 8)
                                                {
                                                        break;
                                                }

                                        }
                                }
                        }
                        // Modifier bits go in last, after all pressed buttons are merged; a scan
                        // with nothing pressed sends eight zero bytes.
                        report[0] = modifiers;
                        TargetDevice.SendKeyboardReport(report);
                }
                catch
                {
                }               
        }

        /// <summary>
        /// Reassigns every button's image from the current flags; called after each Shift, Caps or
        /// Fn change.
        /// </summary>
        private void RefreshKeyImages()
        {
                foreach (Grid grid in kbdLayout.Children)
                {
                        foreach (ImageButton button in grid.Children)
                        {
                                KeyCell cell = (KeyCell)button.CommandParameter;
                                button.Source = GetKeyImage(cell);
                        }
                }
        }

        /// <summary>
        /// Caps lock inverts Shift only for cells whose active code (FnCode with Fn locked,
        /// otherwise Code) lies in 4–29, and the result picks one of four images. With Caps on and
        /// Shift held, such a key shows its plain Image, while a key outside 4–29 shows ShiftImage.
        /// </summary>
        ImageSource GetKeyImage(KeyCell cell)
        {
                bool shifted = isShiftPressed;
                if (isCapsLocked)
                {
                        // 字母键 A-Z
                        if (isFnLocked)
                        {
                                if ((int)cell.FnCode >= 4 && (int)cell.FnCode <= 29)
                                {
                                        shifted = !shifted;
                                }
                        }
                        else
                        {
                                if ((int)cell.Code >= 4 && (int)cell.Code <= 29)
                                {
                                        shifted = !shifted;
                                }
                        }
                }

                if (isFnLocked)
                {
                        return shifted ? cell.FnShiftImage : cell.FnImage;
                }
                else
                {
                        return shifted ? cell.ShiftImage : cell.Image;
                }
        }
        /// <summary>
        /// Picks one of four codes from the Fn and Shift flags only; Caps lock never changes the
        /// code sent, just the image shown.
        /// </summary>
        KeyCode GetKeyCode(KeyCell cell)
        {
                if (isFnLocked)
                {
                        return isShiftPressed ? cell.FnShiftCode : cell.FnCode;
                }
                return isShiftPressed ? cell.ShiftCode : cell.Code;
        }
}
