/*
 * Prompts for a device and subscribes to the device manager. For each device it is handed, it
 * starts a connect and a 120-second poll. The poll looks the device up by id and, once a connected
 * instance appears, makes it the selection. It then appends a NormalDeviceConnectControl to the
 * parent, in pairing mode, with the previously selected device as the source to watch.
 */
using System;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;


namespace App.Resources;


	[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class NormalDevicePairControl : Microsoft.Maui.Controls.StackLayout, IRefreshable {
		private IEventSink eventSink;
			DeviceManagerBase DeviceManager
		{
			get
			{
				return  DeviceManagerBase.Instance;
			}
		}
		private bool stopped;

		public NormalDevicePairControl (IEventSink sink){ 
			InitializeComponent();
			eventSink = sink;
			
			txtRow1.Text = EmbeddedStringTable.Instance[13] ?? "";

			// Each delivered device runs ConnectDevice with its own timer.
			DeviceManager.Subscribe((DiscoveredDevice discovered) => {
				txtRow1.Text = discovered.Name + EmbeddedStringTable.Instance[16];

				ConnectDevice(discovered);
			 });
			
			
		}
		private void ConnectDevice(DiscoveredDevice device)
		{
			txtRow2.Text = EmbeddedStringTable.Instance[17];
			device.Connect();
			var remaining = TimeSpan.FromSeconds(120);
			Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () => {
				
				if(stopped)
				{
					return false;
				}

				DiscoveredDevice found = DeviceManager.FindDeviceByName(device.DeviceId);
			
				if (found != null && found.IsConnected )
				{
					txtRow2.Text = device.Name + EmbeddedStringTable.Instance[18];
					// Captured before reselection, so the connect control receives the old
					// selection as its source.
					DiscoveredDevice previousDevice = DeviceManager.SelectedDevice;
                    DeviceManager.SelectedDevice = found;
					NormalDeviceConnectControl connectControl = new NormalDeviceConnectControl(eventSink, true, device.Alias, previousDevice);
					
					((Microsoft.Maui.Controls.Layout)Parent).Children.Add(connectControl);
					return false;
                }
				else
				{
					remaining = remaining.Subtract(TimeSpan.FromSeconds(1)); 
					
					// Example: first failed tick leaves 119 and keeps polling. The tick that
					// reaches 0 shows the failure text and stops.
					if (remaining.TotalSeconds > 0)
					{
						
						txtRow2.Text = $"{EmbeddedStringTable.Instance[19]}{remaining.TotalSeconds})";
						return true;
					}
					else
					{
						txtRow2.Text = EmbeddedStringTable.Instance[20] + device.Name;
						return false;
					}
					
					
					
				}
			}
			);
		}

		/// <summary>
		/// Stops every running poll on its next tick.
		/// </summary>
		public void Refresh()
		{
			stopped = true;
		}

	}
