// One class under several names: the manager as HidDeviceManager sees it, the device that wraps
// a BluetoothDevice, a key's row and cell as the key design pages walk them, and a shortcut key.
global using HidHost = App.Resources.DeviceManagerBase;
global using DeviceWrapper = App.Resources.DiscoveredDevice;
global using ContentSource = App.Resources.KeyQuery;
global using ContentStore = App.Resources.KeyCell;
global using ShortcutKeyModel = App.Resources.MacroExpander;
