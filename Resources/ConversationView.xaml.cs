/*
 * Code-behind that only loads the XAML layout of this stack-based view.
 */
using Microsoft.Maui.Controls.Xaml;

namespace App.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ConversationView : StackLayout {
    public ConversationView() {
        InitializeComponent();
    }
}
