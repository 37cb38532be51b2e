/*
 * Connects the phone's GATT server callbacks to the GattPeer. Connection changes mark a computer
 * connected or disconnected. Reads of the HID characteristics and descriptors are answered from
 * fixed bytes or from HidConfiguration.HidReportDescriptor. Writes to the report's client
 * configuration descriptor add the computer to, or remove it from, the peer's notifying set, which
 * GattPeer.Send checks before each notification. Until Peer.Server exists, the base implementation
 * handles reads and descriptor writes.
 */
using System;
using System.Linq;
using Android.Bluetooth;

namespace App.Resources {
	class GattServerCallback : BluetoothGattServerCallback {
		private HidHost Host { get; set; }

		internal GattPeer Peer { get; set; }
		public GattServerCallback(GattPeer peer, HidHost host) {
			this.Host = host;
			this.Peer = peer;
		}
		/// <summary>
		/// Both Connecting and Connected go to OnDeviceConnected, which returns early once the
		/// device shows connected, so the repeat does nothing. Disconnecting changes nothing here.
		/// </summary>
		public override void OnConnectionStateChange(BluetoothDevice device, ProfileState status, ProfileState newState) {
			base.OnConnectionStateChange(device, status, newState);

			switch (newState) {
			case ProfileState.Connecting:
			case ProfileState.Connected:
				Peer.OnDeviceConnected(device);
				break;
			case ProfileState.Disconnected:
				Peer.OnDeviceDisconnected(device);
				break;
			}
		}
		public override void OnCharacteristicReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattCharacteristic characteristic) {
			// A read also marks the computer connected, so a computer that reads before any
			// connection callback is still listed.
			Peer.OnDeviceConnected(device);

			if (Peer.Server != null) {
				// Lower-cased so it compares equal to the lower-case constants in GattPeer.
				string uuid = characteristic.Uuid.ToString().ToLowerInvariant();
				if (GattPeer.Report == uuid) {
					Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, new byte[0]);
				}
				else if (GattPeer.ReportMap == uuid) {
					// Long reads arrive with growing offsets. Offset 0 returns the whole
					// descriptor; a later offset returns the tail. For example, a 100-byte
					// descriptor read at offset 22 gives 78 bytes, copied from index 22 onward.
					if (offset == 0) {
						Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, HidConfiguration.HidReportDescriptor);
						return;
					}

					int remaining = HidConfiguration.HidReportDescriptor.Length - offset;
					if (remaining > 0) {
						byte[] chunk = new byte[remaining];
						Array.Copy(HidConfiguration.HidReportDescriptor, offset, chunk, 0, remaining);
						Peer.Server.SendResponse(device, requestId, GattStatus.Success, offset, chunk);
						return;
					}

					// The offset is at or past the end, so there is nothing left to send.
					Peer.Server.SendResponse(device, requestId, GattStatus.Success, offset, null);
				}
				else if (GattPeer.HidInformation == uuid) {
					Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, new byte[]{
						0x11, 0x01, 0x00, 0x03
					});
				}
				else {
					base.OnCharacteristicReadRequest(device, requestId, offset, characteristic);
				}
			}
			else {
				base.OnCharacteristicReadRequest(device, requestId, offset, characteristic);
			}
		}
		public override void OnDescriptorReadRequest(BluetoothDevice device, int requestId, int offset, BluetoothGattDescriptor descriptor) {
			if (Peer.Server != null) {
				string uuid = descriptor.Uuid.ToString();

				var characteristicUuid = descriptor.Characteristic.Uuid.ToString();
				if (characteristicUuid == GattPeer.Report) {
					if (GattPeer.ReportReference == uuid) {
						Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, new byte[]{
							0x00, 0x01
						});
					}
					else if (uuid == GattPeer.ClientConfiguration) {
						// The reported value follows the notifying set, so it matches what the
						// last write turned on or off.
						if (Peer.IsNotifying(device)) {
							Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, BluetoothGattDescriptor.EnableNotificationValue.ToArray());
						}
						else {
							Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, new byte[0]);
						}
					}
					else {
						Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, descriptor.GetValue());
					}
				}
				else {
					// Any other descriptor answers with whatever value it holds, including one
					// stored by a write.
					Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, descriptor.GetValue());
				}
			}
			else {
				base.OnDescriptorReadRequest(device, requestId, offset, descriptor);
			}
		}
		public override void OnCharacteristicWriteRequest(BluetoothDevice device, int requestId, BluetoothGattCharacteristic characteristic, bool preparedWrite, bool responseNeeded, int offset, byte[] value) {
			base.OnCharacteristicWriteRequest(device, requestId, characteristic, preparedWrite, responseNeeded, offset, value);
		}

		/// <summary>
		/// The value is stored on the descriptor before anything else, so later reads through
		/// GetValue return it.
		/// </summary>
		public override void OnDescriptorWriteRequest(BluetoothDevice device, int requestId, BluetoothGattDescriptor descriptor, bool preparedWrite, bool responseNeeded, int offset, byte[] value) {
			if (Peer.Server != null) {
				string uuid = descriptor.Uuid.ToString();
				descriptor.SetValue(value);

				// A response is sent only for the client configuration descriptor, as an empty
				// success.
				if (responseNeeded && uuid == GattPeer.ClientConfiguration) {
					Peer.Server.SendResponse(device, requestId, GattStatus.Success, 0, new byte[0]);
				}

				if (descriptor.Characteristic.Uuid.ToString() == GattPeer.Report) {
					// The comparison is byte by byte. Any other value leaves the notifying state
					// as it was.
					if (value.SequenceEqual(BluetoothGattDescriptor.EnableNotificationValue)) {
						Peer.StartNotifying(device);
					}
					else if (value.SequenceEqual(BluetoothGattDescriptor.DisableNotificationValue)) {
						Peer.StopNotifying(device);
					}
				}
			}
			else {
				base.OnDescriptorWriteRequest(device, requestId, descriptor, preparedWrite, responseNeeded, offset, value);
			}
		}
	}
}
