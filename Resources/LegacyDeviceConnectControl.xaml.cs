/*
 * Drives the connection flow for one device through the shared DeviceManagerBase instance,
 * starting a scan first if none is running. In pairing mode it waits up to 180 seconds for a
 * device whose name was not listed at start, selects it, and then connects it. Otherwise it
 * connects the device that is already selected. One-second dispatcher timers count down on screen.
 * Once the device is authenticated, the control applies the alias, calls Refresh on every
 * refreshable sibling (including itself), clears the parent layout and navigates to the device
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace App.Resources;

    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class LegacyDeviceConnectControl : Microsoft.Maui.Controls.StackLayout, IRefreshable {
		/// <summary>
		/// Alias written onto the device once it authenticates, but only if the device's alias
		/// differs.
		/// </summary>
		private string deviceAlias;
		private IEventSink eventSink;
		DeviceManagerBase DeviceManager
		{
			get
			{
				return DeviceManagerBase.Instance;
			}
		}
		public bool IsPairingMode {get; set;} = true;

		/// <summary>
		/// Set only by Refresh and checked first in every timer tick, so a pending countdown ends
		/// on its next tick.
		/// </summary>
		private bool stopped;
		public LegacyDeviceConnectControl (IEventSink sink, bool pairingMode, string alias){ 
			InitializeComponent();
			this.eventSink = sink;
			IsPairingMode = pairingMode;
			deviceAlias = alias;
			Start();
		}
		private void Start()
		{
		
			// Guarded so a second control does not start another scan. The flag is set before
			// StartScan is called.
			if (!DeviceManager.IsScanning)
			{
				DeviceManager.IsScanning = true;
				DeviceManager.StartScan();
				txtRow1.Text = EmbeddedStringTable.Instance[38];
			}
			
			Search();
		}


		private void Search()
		{
			txtRow1.Text = EmbeddedStringTable.Instance[39];
			if(IsPairingMode)
			{
				WaitForNewDevice();
				return;
			}else
			{
				PairSelectedDevice();
			}
		}

		private void WaitForNewDevice()
		{
			string statusText = EmbeddedStringTable.Instance[40] + DeviceManager.DisplayTitle + EmbeddedStringTable.Instance[41];
			Microsoft.Maui.Controls.Label statusLabel = new Microsoft.Maui.Controls.Label();
			
			statusLabel.Text = statusText;
			statusLabel.FontSize = 16;
			
			container.Children.Add(statusLabel);
			
			// Names snapshotted once. A device counts as new only if its name is absent here, so
			// any device already listed at start, or one sharing a name with it, never triggers
			// pairing.
			List<string> knownNames = DeviceManager.Devices.Select(d => d.Name).ToList();
			TimeSpan remaining = TimeSpan.FromSeconds(180);
			// Returning true repeats the callback after another second. Returning false ends the
			// timer.
			Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () => {
				if (stopped)
				{
					return false;
				}
				DiscoveredDevice device = DeviceManager.Devices.Where(d => !knownNames.Contains(d.Name)).FirstOrDefault();
				
				
				if (device != null)
				{
					statusLabel.Text = device.Name + EmbeddedStringTable.Instance[18];
					DeviceManager.SelectedDevice = device;
     				PairSelectedDevice();
					return false;
				}
				else
				{
					// Example: 180 becomes 179 on the first empty tick, and the label shows 179.
					// The 180th empty tick reaches 0 and stops the timer.
					remaining = remaining.Subtract(TimeSpan.FromSeconds(1)); 
					statusLabel.Text = $"{statusText}{EmbeddedStringTable.Instance[5]}{remaining.TotalSeconds})";
					return remaining.TotalSeconds > 0;
				}
			});
		}
		private void PairSelectedDevice()
		{
			DiscoveredDevice device; 
			device = DeviceManager.SelectedDevice;
			

			
			// With no selected device nothing is shown and no timer starts.
			if (device != null)
			{
				// Connect is started once, up front. The timer below only polls IsAuthenticated,
				// for 60 seconds.
				device.Connect();

				string statusText = EmbeddedStringTable.Instance[4] + device.Name;
				Microsoft.Maui.Controls.Label statusLabel = new Microsoft.Maui.Controls.Label();
				statusLabel.Text = statusText;
				statusLabel.FontSize = 16;
				container.Children.Add(statusLabel);
				Microsoft.Maui.Controls.Label hintLabel = new Microsoft.Maui.Controls.Label();
				hintLabel.Text = EmbeddedStringTable.Instance[42] + device.Name;
				hintLabel.FontSize = 12;
				container.Children.Add(hintLabel);
				TimeSpan remaining = TimeSpan.FromSeconds(60);

				Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>{
					if (stopped)
					{
						return false;
					}
					
					if(device.IsAuthenticated)
					{
						if(device.Alias != deviceAlias)
						{
							device.Alias = deviceAlias;
							
						}
						// If Parent is null, the empty collection makes the loop a no-op.
						foreach (Microsoft.Maui.IView child in ((Microsoft.Maui.Controls.Layout)Parent)?.Children ?? [])
						{
							if (child is IRefreshable refreshable)
							{
							   refreshable.Refresh();   
							}
						}
						((Microsoft.Maui.Controls.Layout)Parent)?.Children.Clear();
						// Dispatch queues the navigation to run after this tick returns. The route
						// is the page name, a table string and the device id.
						Dispatcher.Dispatch(async () => await Shell.Current.GoToAsync(nameof(DevicePage) + EmbeddedStringTable.Instance[43] + device.DeviceId));
						return false;
					}
					else
					{
						remaining = remaining.Subtract(TimeSpan.FromSeconds(1)); 
						statusLabel.Text = $"{statusText}{EmbeddedStringTable.Instance[5]}{remaining.TotalSeconds})";
						return remaining.TotalSeconds > 0;
					}
					
					
				});
			}
		}

		/// <summary>
		/// Only stops timers. Siblings call it before the parent layout is cleared.
		/// </summary>
		public void Refresh()
		{
			stopped = true;
		}
	}
