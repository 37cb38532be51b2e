using App;
using CommunityToolkit.Mvvm.Messaging;

namespace App.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DevicePage : ContentPage
{
    StatusPanelViewModel CM;

    public DevicePage()
	{
	    InitializeComponent();

		BindingContext = CM = new StatusPanelViewModel();

    }

    protected override void OnAppearing()
    {
        // Registered here and unregistered in OnDisappearing so a hidden page gets no status
        // messages.
        WeakReferenceMessenger.Default.Register<DeviceStatusMessage>(this, OnStatusMessage);

        base.OnAppearing();
        CM.RefreshAndUpdate();
    }
    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);

    }
    protected override async void OnNavigatedTo(NavigatedToEventArgs args)
    {
        if (!CM.Session.IsAuthenticated)
        {
            // Without a login the connect page is shown modally; its callback closes it and syncs
            // state.
            await Navigation.PushModalAsync(new ConnectDevicePage(CM.Session, async () => {
                try
                {
                    // The pop can throw if the modal is already gone; state is synced regardless.
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {

                }
                CM.SyncState();

            }));


        }

        base.OnNavigatedTo(args);

    }


    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Unregister<DeviceStatusMessage>(this);
        CM.Reset();
        
        base.OnDisappearing();

    }

    void OnStatusMessage(object sender, DeviceStatusMessage message)
    {
        var kind = message.Kind;

        switch (kind)
        {
            case ErrorKind.Item97:
                CM.Reset();
                break;
            case ErrorKind.Item98:
                CM.RefreshAndUpdate();
                break;
        }
    }

    private void OnGridSizeChanged(object sender, EventArgs e)
    {
        var grid = sender as Grid;

        if (grid is not null)
        {
            CM.ContentSize = new Size(grid.Width, grid.Height);
            // The header starts at the full grid size until BindDevice narrows it.
            CM.HeaderSize = CM.ContentSize;
            BindDevice();

        }

    }
    private void OnKeyboardSizeChanged(object sender, EventArgs e)
    {
        // Keyboard size only matters while the keyboard is shown.
        if (CM.IsStopped)
        {
            CM.FooterSize = new Size(((StackLayout)sender).Width, ((StackLayout)sender).Height);
            BindDevice();

        }
    }

    private void OnMouseClicked(object sender, EventArgs e)
    {
        if (CM.Session.IsAuthenticated)
        {
            CM.IsStopped = false;
            CM.SetOnlineFlags(true);
          
        }

    }
    private void OnKeyboardClicked(object sender, EventArgs e)
    {
        if (CM.Session.IsAuthenticated)
        {
            // Flags go off before IsStopped is set so BindDevice decides the final flags.
            CM.SetOnlineFlags(false);
            CM.IsStopped = true;
            BindDevice();


        }
    }
    private async void OnSettingsClicked(object sender, EventArgs e)
    {
           

             await Navigation.PushModalAsync(new DeviceSettingPage(CM.Session, async () => {
                    try
                    {
                        await Navigation.PopModalAsync();
                    }
                    catch (Exception)
                    {

                    }
                    CM.SyncState();

                }));
        

    }




    /// <summary>
    /// Recomputes the pointer area around the keyboard; acts only with a loaded login and the
    /// keyboard shown (IsStopped).
    /// </summary>
    private void BindDevice()
	{
		if(CM.Session.IsAuthenticated && CM.IsStopped)
		{
			// Only enter the keyboard layout when more than 200 units remain above the keyboard; a
			// smaller gap switches the flags off instead.
			if(CM.ContentSize.Height - CM.FooterSize.Height>200)
			{
                // Height left for the pointer area: the grid minus the keyboard minus the 50-unit
                // bottom bar, e.g. 800 - 300 - 50 = 450.
                CM.MeasuredSize = new Size(CM.ContentSize.Width, CM.ContentSize.Height - CM.FooterSize.Height-50);
                CM.HeaderSize = CM.MeasuredSize;
                CM.SetOnlineFlags(true);
                CM.IsBusy = true;

            }
			else
			{
                CM.SetOnlineFlags(false);


            }

		}
	}



}
