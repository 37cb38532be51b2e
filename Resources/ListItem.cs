/*
 * Plain list entry whose ToString returns Name, so lists show it by name.
 */
using Microsoft.Maui.Controls;

namespace App.Resources {
    class ListItem {
        public string? Name { get; set; }
        public int Rank { get; set; }
        public ConnectionMode Detail { get; set; }

        public override string? ToString() {
            return Name;
        }
    }
}
