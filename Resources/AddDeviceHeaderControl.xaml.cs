/*
 * Builds the header of an add-device layout: it shows the manager's title and identifier, offers a
 * picker of connection types, and captions a new or the selected device. Pressing OK hides the
 * button and appends one follow-up control to the parent layout, chosen by the item's
 * ConnectionMode, the manager's IsEnabled flag and IsNewDevice. Changing the selection removes
 * every parent child after the first, refreshing each as it goes, so this header must sit first to
 * stay.
 */
using App;

namespace App.Resources;

public partial class AddDeviceHeaderControl : StackLayout, IRefreshable
{
	DeviceManagerBase Manager => DeviceManagerBase.Instance;
	public bool IsNewDevice { get; set; } = true;
	IEventSink eventSink;

	public AddDeviceHeaderControl(IEventSink sink, bool isNewDevice)
	{
		InitializeComponent();
		eventSink = sink;
		this.IsNewDevice = isNewDevice;
		this.txtRow1.Text = this.Manager.DisplayTitle + EmbeddedStringTable.Instance[64] + this.Manager.Identifier;

		List<ListItem> items = new List<ListItem>();
		// Rank is the list count before each Add, so the entries get ranks 0 to 5 in insertion
		// order, which the sort keeps.
		items.Add(new ListItem() { Name = EmbeddedStringTable.Instance[116], Rank = items.Count, Detail = ConnectionMode.Item3 });
		items.Add(new ListItem() { Name = EmbeddedStringTable.Instance[117], Rank = items.Count, Detail = ConnectionMode.Item3 });
		items.Add(new ListItem() { Name = EmbeddedStringTable.Instance[118], Rank = items.Count, Detail = ConnectionMode.Item3 });
		items.Add(new ListItem() { Name = EmbeddedStringTable.Instance[119], Rank = items.Count, Detail = ConnectionMode.Item3 });
		items.Add(new ListItem() { Name = EmbeddedStringTable.Instance[120], Rank = items.Count, Detail = ConnectionMode.Item1 });
		items.Add(new ListItem() { Name = EmbeddedStringTable.Instance[122], Rank = items.Count, Detail = ConnectionMode.Item4 });
		items.Sort((first, second) => { return first.Rank.CompareTo(second.Rank); });
		devType.ItemsSource = items;
		// The selection handler returns early here because Parent is still unset while the
		// constructor runs.
		devType.SelectedIndex = 0;

		var currentDev = this.Manager.SelectedDevice;
		if (IsNewDevice)
		{
			this.txtRow2Col1.Text = EmbeddedStringTable.Instance[123];
		}
		else
		{
			this.txtRow2Col1.Text = currentDev.Name;
        }
    }
	
	void OnOkButtonClicked(object? sender, EventArgs e)
	{
		// Hiding OK stops a second click from appending another control; the selection handler
		// makes it visible again.
		if (sender is ImageButton imageButton)
			imageButton.IsVisible = false;
        var item = devType.SelectedItem as ListItem;	
		if (item != null)
		{
			// When the manager is disabled, every item takes the legacy connect route, whatever
			// its Detail.
			if (this.Manager.IsEnabled)
			{
				// Item4 has no case, so nothing is added; OK is hidden for it anyway.
				switch (item.Detail)
				{
					case ConnectionMode.Item1:
					{
						var newObject = new LegacyDeviceConnectControl(eventSink, true, item.Name);
						((Layout)this.Parent).Children.Add(newObject);
						break;
					}
					case ConnectionMode.Item3:
					{
						// New devices go to pairing, while existing ones connect using the
						// manager's selected device.
						if (IsNewDevice)
						{
                            var newObject = new NormalDevicePairControl(eventSink);
                            ((Layout)this.Parent).Children.Add(newObject);
                        }
						else
						{
                            var newObject = new NormalDeviceConnectControl(eventSink, this.IsNewDevice, item.Name, this.Manager.SelectedDevice);
                            ((Layout)this.Parent).Children.Add(newObject);
                        }
						
						break;
					}
				}
			}
			else
			{
				var newObject = new LegacyDeviceConnectControl(eventSink, true, item.Name);
				((Layout)this.Parent).Children.Add(newObject);
			}
		}
	}
	
	void OnDevTypeSelectedIndexChanged(object? sender, EventArgs e)
	{
		if (this.Parent != null)
		{			
			Layout devLayout = (Layout)this.Parent;
			// Children are removed from the end, and each IRefreshable gets Refresh before it
			// leaves the layout.
			while (devLayout.Children.Count > 1)
			{
				if (devLayout.Children[devLayout.Children.Count - 1] is IRefreshable refreshable)
				{					
					refreshable.Refresh();
				}
				devLayout.Children.RemoveAt(devLayout.Children.Count - 1);
			}	
			
			ListItem selected = this.devType.SelectedItem as ListItem;
            this.OKButton.IsVisible = !(selected.Detail == ConnectionMode.Item4);
        }
    }

	public void Refresh()
	{
	}	
}
