/*
 * Tracks the status panel for whichever device is currently selected in the shared device manager,
 * exposing busy, stopped, online and offline flags, sizes and status text as change-notifying
 * properties. Session is read from the manager on each access, so every method acts on the device
 * selected at the time of the call. RefreshState sets the status text from the device's layout and
 * derives the online and offline pair. SyncState and the property-change handler later re-derive
 * that pair from the device's air mouse setting, but only while one of the two flags is already
 * set.
 */
namespace App.Resources;

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Graphics;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

internal class StatusPanelViewModel : ObservableBase
{
    private bool _isBusy;
    private bool _isStopped;
    private bool _isOffline;
    private bool _isOnline;
    private Microsoft.Maui.Graphics.Size _contentSize;
    private Microsoft.Maui.Graphics.Size _headerSize;
    private Microsoft.Maui.Graphics.Size _footerSize;
    private bool _hasChanges;
    private string _statusText;

    public DeviceManagerBase AppStateStore => DeviceManagerBase.Instance;

    /// <summary>
    /// Does nothing when no device is selected; otherwise it clears the stopped and busy flags and
    /// turns the online/offline pair on, e.g. with the air mouse enabled IsOnline becomes true and
    /// IsOffline false.
    /// </summary>
    public void RefreshState()
    {
        if (Session != null)
        {
            StatusText = Session.Settings.LayoutId;
            IsStopped = false;
            SetOnlineFlags(true);
            this.IsBusy = false;
        }
    }
    /// <summary>
    /// Re-derives the flags only when one is already set, so a panel with both false stays that
    /// way; it also starts the air mouse when enabled. Session is dereferenced without a check, so
    /// a device must be selected.
    /// </summary>
    public void SyncState()
    {
        StatusText = Session.Settings.LayoutId;
        if (_isOnline || _isOffline)
        {
            IsOnline = Session.AirMouseEnabled;
            IsOffline = !Session.AirMouseEnabled;
            if (Session.AirMouseEnabled)
            {
                Session.StartAirMouse();
            }
        }
    }
    /// <summary>
    /// The null-conditional check skips starting the air mouse when no device is selected.
    /// </summary>
    public void RefreshAndUpdate()
    {
        RefreshState();
        if (Session?.AirMouseEnabled == true)
            Session.StartAirMouse();
    }
    public void Reset()
    {
        Session.StopAirMouse();
    }
    public void SetOnlineFlags(bool enabled)
    {
        // Online only when enabled and the device has the air mouse on; offline only when enabled
        // and not online, so when disabled both flags are false.
        IsOnline = enabled && Session.AirMouseEnabled;
        IsOffline = enabled && !IsOnline;
    }
    /// <summary>
    /// Removes the handler from the device selected at call time and does nothing when none is
    /// selected.
    /// </summary>
    public void Detach()
    {
        if (Session != null)
        {
            Session.PropertyChanged -= OnSessionPropertyChanged;
        }
    }
    /// <summary>
    /// Not cached; a change of selection in the manager is seen on the next access.
    /// </summary>
    public DiscoveredDevice Session => AppStateStore.SelectedDevice;
    private void OnSessionPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (Session != null)
        {
            // Changes to any other device property leave the flags alone.
            if (e.PropertyName == nameof(DiscoveredDevice.AirMouseEnabled))
            {
                // Passes true only if a flag was already set, so a change of the air mouse keeps a
                // cleared panel cleared.
                SetOnlineFlags(IsOffline || IsOnline);
            }
        }

    }

    /// <summary>
    /// Each notifying property stores into its backing field through SetProperty under its own
    /// name, so bound views hear of changes.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        set => this.SetProperty(ref _isBusy, value, nameof(IsBusy), null);
    }
    public bool IsStopped
    {
        get => _isStopped;
        set => this.SetProperty(ref _isStopped, value, nameof(IsStopped), null);
    }
    public bool IsOffline
    {
        get => _isOffline;
        set => this.SetProperty(ref _isOffline, value, nameof(IsOffline), null);
    }
    public bool IsOnline
    {
        get => _isOnline;
        set => this.SetProperty(ref _isOnline, value, nameof(IsOnline), null);
    }
    public Microsoft.Maui.Graphics.Size ContentSize
    {
        get => _contentSize;
        set => this.SetProperty(ref _contentSize, value, nameof(ContentSize), null);
    }
    /// <summary>
    /// A plain auto-property with no change notification, unlike the sizes around it.
    /// </summary>
    public Microsoft.Maui.Graphics.Size MeasuredSize { get; set; }
    public Microsoft.Maui.Graphics.Size HeaderSize
    {
        get => _headerSize;
        set => this.SetProperty(ref _headerSize, value, nameof(HeaderSize), null);
    }
    public Microsoft.Maui.Graphics.Size FooterSize
    {
        get => _footerSize;
        set => this.SetProperty(ref _footerSize, value, nameof(FooterSize), null);
    }
    public bool HasChanges
    {
        get => _hasChanges;
        set => this.SetProperty(ref _hasChanges, value, nameof(HasChanges), null);
    }
    public string StatusText
    {
        get => _statusText;
        set => this.SetProperty(ref _statusText, value, nameof(StatusText), null);
    }
    
}
