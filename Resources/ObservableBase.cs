using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace App.Resources;

/// <summary>
/// Base of the app's bindable models: SetProperty stores a value, runs the callback and raises the
/// change notice, only when the value changed.
/// </summary>
public class ObservableBase : ObservableObject
{
    protected bool SetProperty<T>(ref T field, T value, string propertyName, Action callback)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        callback?.Invoke();
        OnPropertyChanged(propertyName);
        return true;
    }
}

/// <summary>Tells the pages that a device's state changed.</summary>
public class DeviceStatusMessage : ValueChangedMessage<ErrorKind>
{
    public DeviceStatusMessage(ErrorKind kind) : base(kind) { }

    public ErrorKind Kind => Value;
}
