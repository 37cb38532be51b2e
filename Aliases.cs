// One class under several names: the manager as HidDeviceManager sees it, a key's row and cell
// as the key design pages walk them, and a shortcut key.
global using HidHost = App.Resources.DeviceManagerBase;
global using ContentSource = App.Resources.KeyQuery;
global using ContentStore = App.Resources.KeyCell;
global using ShortcutKeyModel = App.Resources.MacroExpander;
