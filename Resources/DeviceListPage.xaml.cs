/*
 * Shows the shared device manager's discovered devices in a MAUI page that binds to itself. Each
 * time the page appears as the presented shell page, it clears the selection, runs the refresh
 * command and resumes scanning if that was on. It also counts those visits in a settings registry
 * and resets the manager once more than five visits span over two days. Tapping a device, or
 * adding one through a modal page, navigates to DevicePage with the device id. A toggle switches
 * scanning, and leaving the page stops it in some cases.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;

namespace App.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DevicePage2 : ContentPage
{
    public DevicePage2()
    {
        // Created before BindingContext is set at the end of the constructor, so bindings to
        // RefreshCommand resolve to this command.
        RefreshCommand = new Command(() =>
        {
            if (!DeviceManagerBase.Instance.IsReady) DeviceManagerBase.Instance.RemoveInactiveDevices();
            // IsRefreshing always returns false, so this change notice makes a control bound to it
            // read false again.
            OnPropertyChanged(nameof(IsRefreshing));
        });
        this.InitializeComponent();

        this.BindingContext = this;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The setup below runs only when this page is the one the current shell section presents.
        if ((Shell.Current?.CurrentItem?.CurrentItem as IShellSectionController)?.PresentedPage == this)
        {
            // Clearing the selection lets the same device be tapped again, because
            // SelectionChanged fires only when the selection changes.
            devList.SelectedItem = null;
            devList.SelectionMode = SelectionMode.Single;
            RefreshCommand.Execute(null);
            if (DeviceManagerBase.Instance.IsPaired)
            {
                OnPropertyChanged(nameof(ToggleIconColor));
                if (DeviceManagerBase.Instance.IsScanning) DeviceManagerBase.Instance.StartScan();
            }
            DataSourceRegistry settings = DataSourceRegistry.Instance;
            // Records the first visit time as a tick string only when none is stored yet.
            settings.DeviceListPageFirstTimeDilayInvokHappendBefor ??= DateTime.Now.Ticks.ToString();
            settings.DeviceListPageInvokCount++;
            // For example, if the sixth visit comes three days after the stored time, the manager
            // resets and the counter and timestamp restart. If it comes one day after, nothing
            // happens and the count keeps rising until two days have passed.
            if (DataSourceRegistry.Instance.DeviceListPageInvokCount > 5)
            {
                var firsTimeIvok = new DateTime(long.Parse(DataSourceRegistry.Instance.DeviceListPageFirstTimeDilayInvokHappendBefor));
                if ((DateTime.Now - firsTimeIvok).TotalDays > 2)
                {
                    DeviceManagerBase.Instance.Reset();
                    DataSourceRegistry.Instance.DeviceListPageInvokCount = 0;
                    DataSourceRegistry.Instance.DeviceListPageFirstTimeDilayInvokHappendBefor = DateTime.Now.Ticks.ToString();

                }
            }
        }
    }

    protected override void OnDisappearing()
    {
        // Scanning stops if a listed Item1 device is connected or the selected device uses Item1.
        if (Devices.Any(d => d.ConnectionMode == ConnectionMode.Item1 && d.IsConnected) || DeviceManagerBase.Instance.SelectedDevice?.ConnectionMode == ConnectionMode.Item1)
            DeviceManagerBase.Instance.StopScan();
        base.OnDisappearing();
    }
    async void OnDeviceSelected(object sender, SelectionChangedEventArgs e)
    {
        DiscoveredDevice selectedDevice = e.CurrentSelection.FirstOrDefault() as DiscoveredDevice;
        // Cleared at once so the same item can be selected again after returning.
        this.devList.SelectedItem = null;
        if (selectedDevice != null)
        {
            DeviceManagerBase.Instance.SelectedDevice = selectedDevice;
            // The device id is sent as the deviceIp query value.
            await Shell.Current.GoToAsync(nameof(DevicePage) + "?deviceIp=" + selectedDevice.DeviceId);
        }
    }

    void OnScanToggleClicked(object sender, EventArgs e)
    {
        if (DeviceManagerBase.Instance.IsPaired)
        {
            // Scanning can be toggled only while the manager reports paired; otherwise the click
            // does nothing.
            DeviceManagerBase.Instance.IsScanning = !DeviceManagerBase.Instance.IsScanning;
            OnPropertyChanged(nameof(ToggleIconColor));
            if (DeviceManagerBase.Instance.IsScanning) DeviceManagerBase.Instance.StartScan();
            else
            {
                DeviceManagerBase.Instance.StopScan();
            }
        }
    }

    #region properties
    public ObservableCollection<DiscoveredDevice> Devices => DeviceManagerBase.Instance.Devices;
    public ICommand RefreshCommand { get; }
    public bool IsRefreshing { get => false; }
    public bool IsUpdating => DeviceManagerBase.Instance.IsEnabled;
    public bool IsConnected => DeviceManagerBase.Instance.IsPaired;

    public string DeviceCountText => "No device found on "+DeviceManagerBase.Instance.DisplayTitle+" Nework";
    public Color ToggleIconColor
    {
        get
        {
            if (!DeviceManagerBase.Instance.IsScanning) return Colors.LightGray;
            return Colors.White;
        }
    }
    public bool IsActive => DeviceManagerBase.Instance.IsSelected;
    public Color ScanColor
    {
        get
        {
            if (!DeviceManagerBase.Instance.IsConnecting) return Colors.LightGray;
            return Colors.White;
        }
    }
    #endregion
    async void OnAddDeviceClicked(object sender, EventArgs e)
    {
        // The modal gets two callbacks. On a new device, it is closed and the app navigates to
        // that device. On cancel, it is only closed. Any exception from closing is ignored, so the
        // navigation still runs.
        await this.Navigation.PushModalAsync(new AddDevicePage(async device =>
        {
            try
            {
                await this.Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
            await Shell.Current.GoToAsync(nameof(DevicePage) + "?deviceIp=" + device.DeviceId);
        }
        , async () =>
        {
            try
            {
                await this.Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }));
    }
}
