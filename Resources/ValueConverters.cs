/*
 * One-way value converters for bindings: they turn bound bools, Quality and ConnectionMode values,
 * integers and key codes into colours, brushes, glyph strings and labels. Most Convert methods use
 * an "as" cast to a nullable type, so a null or wrong-typed value ends in a fixed fallback instead
 * of an exception. IntToBrushConverter and KeyLabelConverter are the exceptions: they call
 * ToString on their inputs or unbox them directly. Every ConvertBack throws NotSupportedException,
 * so these converters suit only bindings that never write a value back to the source.
 */
using System.Globalization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System;

namespace App.Resources;


// bool转绿色灰色
internal class ConnectedColorConverter : IValueConverter
{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                // A null or non-bool value gives Gray.
                bool? flag = value as bool?;

                // Only a boxed true reaches Green. For example, true gives Green and false gives
                // Gray.
                return (flag.HasValue && flag.Value) ? Colors.Green : Colors.Gray;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}

// bool转绿色灰色
internal class ActiveColorConverter : IValueConverter
{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                // This is the same mapping as ConnectedColorConverter: the as-cast yields null for
                // null or non-bool input, and those cases fall through to Gray.
                bool? flag = value as bool?;

                return (flag.HasValue && flag.Value) ? Colors.Green : Colors.Gray;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}

internal class ModifierColorConverter : IValueConverter
{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                // Any value that is not a Quality, and any unlisted Quality, gives LightGray.
                Quality? quality = value as Quality?;
                if (quality != null)
                {
                        // Item3 gives LightGreen, Item1 gives Orange and Item2 gives Blue. The
                        // default case only breaks out of the switch, so it reaches the shared
                        // LightGray return below.
                        switch (quality.Value)
                        {
                                case Quality.Item3:
                                        return Colors.LightGreen;
                                case Quality.Item1:
                                        return Colors.Orange;
                                case Quality.Item2:
                                        return Colors.Blue;
                                default:
                                        break;
                        }
                }
                return Colors.LightGray;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}

//再定义一个 Converter，用于转换连接方式为某个 color:
internal class ThemeColorConverter : IValueConverter
{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                ConnectionMode? mode = value as ConnectionMode?;
                if (mode != null)
                {
                        ConnectionMode current = mode.Value;
                        // For the three listed modes, the colours are the reverse of the fallback
                        // below. Listed modes get Gray on a light theme, and everything else gets
                        // LightGray.
                        if (current == ConnectionMode.Item1 || current == ConnectionMode.Item3 || current == ConnectionMode.Item2)
                        {
                                // PlatformAppTheme is read on every call, so the colour matches
                                // the theme at the moment the binding converts, and
                                // Application.Current must be set. For example, Item2 on a dark
                                // theme gives LightGray, while a non-mode value on the same theme
                                // reaches the fallback and gives Gray.
                                if (Microsoft.Maui.Controls.Application.Current.PlatformAppTheme == AppTheme.Light)
                                {
                                        return Colors.Gray;
                                }
                                else
                                {
                                        return Colors.LightGray;
                                }
                        }
                }
                if (Microsoft.Maui.Controls.Application.Current.PlatformAppTheme == AppTheme.Light)
                {
                        return Colors.LightGray;
                }
                else
                {
                        return Colors.Gray;
                }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}

internal class IconGlyphConverter : IValueConverter
{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                // A value that is not a ConnectionMode leaves mode null, skips the switch and
                // reaches the final return.
                ConnectionMode? mode = value as ConnectionMode?;
                if (mode != null)
                {
                        switch (mode.Value)
                        {
                                case ConnectionMode.Item2:
                                        return "\uf287";
                                case ConnectionMode.Item1:
                                        return "\uf293";
                                case ConnectionMode.Item3:
                                // Item3, any unlisted mode and a non-mode value all get the same
                                // glyph.
                                default:
                                        return "\uf294";
                        }
                }
                return "\uf294";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}

internal class InvertBoolConverter : IValueConverter
{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                // A null or non-bool value gives true.
                bool? flag = value as bool?;
                if (flag != null)
                {
                        // For example, true gives false and false gives true.
                        return !flag.Value;
                }
                return true;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}

internal class IntToBrushConverter : IValueConverter
{

        /// <summary>
        /// These are the brushes Convert returns for the two outcomes. If a brush is left unset,
        /// its branch returns null rather than a brush.
        /// </summary>
        public Brush ActiveBrush { get; set; }
        public Brush InactiveBrush { get; set; }

        /// <summary>
        /// Both value and parameter must be non-null and parse as ints. If either fails to parse,
        /// the result is Transparent. For example, 3 with parameter "2" gives ActiveBrush, because
        /// number ≥ threshold.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

                // Both inputs pass through ToString, so any bound object whose text is an integer
                // works, such as the string "5". Text like "5.0" or "" fails to parse and gives
                // Transparent. The culture argument is not passed on to the parse.
                int number = 0;
                int threshold = 0;
                // The && short-circuits: when value fails to parse, parameter is never parsed. A
                // null value or parameter throws from ToString before either parse runs.
                if (int.TryParse(value.ToString(), out number) && int.TryParse(parameter.ToString(), out threshold))
                {
                        // Equality counts as active. For example, 2 with "2" gives ActiveBrush,
                        // and 1 with "2" gives InactiveBrush.
                        if (number >= threshold)
                        {
                                return ActiveBrush;
                        }
                        return InactiveBrush;
                }
                return Brush.Transparent;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}

// 键码转标签
internal class KeyLabelConverter : IValueConverter
{
        /// <summary>
        /// The value is unboxed directly to KeyCode. A null or any other type throws here instead
        /// of falling back to a default the way the other converters do.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                // The label the built-in layout gives the code; null (blank) when it gives none.
                return DataSourceRegistry.Label((KeyCode)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                throw new NotSupportedException();
        }
}
