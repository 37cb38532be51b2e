// Stand-in for CommunityToolkit.Maui.Markup, which is not served: only the Grid helpers the
// pages call (Row, Column, RowSpan, ColumnSpan), each setting the attached Grid property.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup
{
    public static class GridExtensions
    {
        public static T Row<T>(this T view, int row) where T : BindableObject { Grid.SetRow(view, row); return view; }
        public static T Column<T>(this T view, int column) where T : BindableObject { Grid.SetColumn(view, column); return view; }
        public static T RowSpan<T>(this T view, int span) where T : BindableObject { Grid.SetRowSpan(view, span); return view; }
        public static T ColumnSpan<T>(this T view, int span) where T : BindableObject { Grid.SetColumnSpan(view, span); return view; }
    }
}
