/*
 * Waits for the selected device to authenticate, driven by a one-second timer that runs
 * PhaseTickContext.TickPhase until it returns false. Each tick decrements the countdown and
 * re-looks up the device by its id, adopting and re-selecting any different instance. An
 * authenticated device gets the alias and is handed to the event sink. Until then, a small phase
 * machine watches the source device and the manager's IsConnecting flag, resetting or reconnecting
 * at fixed checkpoints. When the countdown ends, the timeout message is written to txtRow1 and
 * txtRow2.
 */
using System;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace App.Resources;

	[Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
	public partial class NormalDeviceConnectControl : Microsoft.Maui.Controls.StackLayout, IRefreshable {
		private string deviceAlias;
		/// <summary>
		/// Receives the authenticated device from TickPhase. This is the only success exit.
		/// </summary>
		private IEventSink eventSink;
		DeviceManagerBase DeviceManager
		{
			get
			{
				return DeviceManagerBase.Instance;
			}
		}
		/// <summary>
		/// Affects only which span the timeout message includes.
		/// </summary>
		public bool IsPairingMode {get; set;} = false;
		private bool stopped ;

		/// <summary>
		/// Waits up to 120 seconds for the selected device to be authenticated, one tick a second.
		/// </summary>
		public NormalDeviceConnectControl(IEventSink sink, bool pairingMode, string alias, DiscoveredDevice source)
		{
			InitializeComponent();
			eventSink = sink;
			IsPairingMode = pairingMode;
			deviceAlias = alias;
			DiscoveredDevice device = DeviceManager.SelectedDevice;
			// lastCheckpoint starts equal to remaining, so the first 15-second checkpoint falls at
			// 105. deviceId is null when nothing is selected.
			PhaseTickContext context = new PhaseTickContext { owner = this, source = source, device = device, deviceId = device?.DeviceId, remaining = TimeSpan.FromSeconds(120), phase = ConnectPhase.AwaitingPairing, lastCheckpoint = 120 };
			Dispatcher.StartTimer(TimeSpan.FromSeconds(1), context.TickPhase);
		}
        public void Refresh()
        {
			stopped = true;
        }

		/// <summary>
		/// Holds every value that must survive between ticks, since the timer callback is this
		/// object's method.
		/// </summary>
		private sealed class PhaseTickContext
		{
			public NormalDeviceConnectControl owner;
			/// <summary>
			/// The device whose State is polled. Its disconnect triggers Connect on the tracked
			/// device.
			/// </summary>
			public DiscoveredDevice source;
			public string deviceId;
			public TimeSpan remaining;
			public DiscoveredDevice device;
			public ConnectPhase phase;
			public double lastCheckpoint;

			internal bool TickPhase()
			{
				if (owner.stopped)
				{
					return false;
				}
				
				// Decremented before any check, so the first tick shows 119.
				remaining = remaining.Subtract(TimeSpan.FromSeconds(1)); 

				DiscoveredDevice found = owner.DeviceManager.FindDeviceByName(deviceId);
				// Reference comparison. A fresh instance with the same id replaces the tracked one
				// and becomes the manager's selection.
				if (found !=null && found != device)
				{
					device = found;
					owner.DeviceManager.SelectedDevice = device;
				}

				if (device != null && device.IsAuthenticated)
				{
					if(device.Alias != owner.deviceAlias)
					{
						device.Alias = owner.deviceAlias;
					}

					owner.eventSink.Handle(device);
					return false;
				}

				// On the 120th tick remaining reaches 0 and control falls through to the timeout
				// message.
				if (remaining.TotalSeconds > 0)
				{
					switch (phase)
					{
						case ConnectPhase.AwaitingPairing:
							owner.txtRow1.Text = $"{EmbeddedStringTable.Instance[4]}{device.Name}{EmbeddedStringTable.Instance[5]}{remaining.TotalSeconds})"; 

							if (source.State == ConnectionState.Disconnected)
							{
								device.Connect();
								phase = ConnectPhase.AwaitingReconnect;
								lastCheckpoint = remaining.TotalSeconds;
							}
							else if (lastCheckpoint - remaining.TotalSeconds == 15)
							{
								if (owner.DeviceManager.IsConnecting)
								{
									owner.DeviceManager.ResetState();
									phase = ConnectPhase.Reconnecting;
								}
								else
								{
									owner.DeviceManager.ResetState();
									phase = ConnectPhase.Failed;
								}

								lastCheckpoint = remaining.TotalSeconds;
							}
							break;
						case ConnectPhase.AwaitingReconnect:
							owner.txtRow1.Text = $"{EmbeddedStringTable.Instance[4]}{device.Name}{EmbeddedStringTable.Instance[5]}{remaining.TotalSeconds})"; 
							// Measured from the tick when Connect was called, e.g. checkpoint 90
							// fires at 60.
							if (lastCheckpoint - remaining.TotalSeconds == 30)
							{
								if (owner.DeviceManager.IsConnecting)
								{
									owner.DeviceManager.ResetState();
									phase = ConnectPhase.Reconnecting;
								}
								else
								{
									owner.DeviceManager.ResetState();
									phase = ConnectPhase.Failed;
								}

								lastCheckpoint = remaining.TotalSeconds;
							}
							break;
						case ConnectPhase.Reconnecting:
							owner.txtRow1.Text = $"{EmbeddedStringTable.Instance[6]}{remaining.TotalSeconds})"; 
							// This phase has no timed checkpoint. It moves to Failed only once the
							// manager stops connecting.
							if (!owner.DeviceManager.IsConnecting)
							{
								owner.DeviceManager.ResetState();
								phase = ConnectPhase.Failed;
								lastCheckpoint = remaining.TotalSeconds;
							}
							break;
						case ConnectPhase.Failed:
							owner.txtRow1.Text = $"{EmbeddedStringTable.Instance[7]}{remaining.TotalSeconds})"; 
							// Failed recovers only if the manager reports connecting again. It
							// then reconnects and moves to Completed, which is handled by the
							// default branch.
							if (owner.DeviceManager.IsConnecting)
							{
								device.Connect();
								lastCheckpoint = remaining.TotalSeconds;
								phase = ConnectPhase.Completed;
							}
							break;
						default:
							owner.txtRow1.Text = $"{EmbeddedStringTable.Instance[4]}{device.Name}{EmbeddedStringTable.Instance[5]}{remaining.TotalSeconds})"; 
							break;
					}

					return true;
				}

				owner.txtRow1.Text = EmbeddedStringTable.Instance[9] + device.Name;
				// Spans are added in a fixed order. The third depends on IsPairingMode.
				FormattedString formatted = new Microsoft.Maui.Controls.FormattedString();
				formatted.Spans.Add(new Span { Text = EmbeddedStringTable.Instance[10], FontAttributes = FontAttributes.Bold, FontSize=24, LineHeight = 1.8 });
				formatted.Spans.Add(new Span { Text = EmbeddedStringTable.Instance[11], FontAttributes = FontAttributes.Italic, LineHeight = 1.8, FontSize=16 });
				if(owner.IsPairingMode)
				{
					formatted.Spans.Add(new Span { Text = EmbeddedStringTable.Instance[12], FontAttributes = FontAttributes.Italic, LineHeight = 1.8, FontSize=16 });
				}
				else
				{
					formatted.Spans.Add(new Span { Text = EmbeddedStringTable.Instance[14], FontAttributes = FontAttributes.Italic, LineHeight = 1.8, FontSize=16 });
				}
				formatted.Spans.Add(new Span { Text = EmbeddedStringTable.Instance[15], FontAttributes = FontAttributes.Italic, LineHeight = 1.8, FontSize=16 });
				owner.txtRow2.FormattedText = formatted;
				return false;
			}
		}

		/// <summary>
		/// Completed has no case of its own and only shows the countdown.
		/// </summary>
		private enum ConnectPhase
		{
			Completed = 0,
			AwaitingReconnect = 1,
			AwaitingPairing = 2,
			Reconnecting = 3,
			Failed = 4,
		}
	}
