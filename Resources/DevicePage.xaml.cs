using App;
using CommunityToolkit.Mvvm.Messaging;

namespace App.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DevicePage : ContentPage
{
    StatusPanelViewModel viewModel;

    public DevicePage()
	{
	    InitializeComponent();

		BindingContext = viewModel = new StatusPanelViewModel();

    }

    protected override void OnAppearing()
    {
        // Registered here and unregistered in OnDisappearing so a hidden page gets no status
        // messages.
        WeakReferenceMessenger.Default.Register<DeviceStatusMessage>(this, OnStatusMessage);

        base.OnAppearing();
        viewModel.RefreshAndUpdate();
    }
    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);

    }
    protected override async void OnNavigatedTo(NavigatedToEventArgs args)
    {
        if (!viewModel.Session.IsAuthenticated)
        {
            // Without a login the connect page is shown modally; its callback closes it and syncs
            // state.
            await Navigation.PushModalAsync(new ConnectDevicePage(viewModel.Session, async () => {
                try
                {
                    // The pop can throw if the modal is already gone; state is synced regardless.
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {

                }
                viewModel.SyncState();

            }));


        }

        base.OnNavigatedTo(args);

    }


    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Unregister<DeviceStatusMessage>(this);
        viewModel.Reset();
        
        base.OnDisappearing();

    }

    void OnStatusMessage(object sender, DeviceStatusMessage message)
    {
        var kind = message.Kind;

        switch (kind)
        {
            case ErrorKind.Item97:
                viewModel.Reset();
                break;
            case ErrorKind.Item98:
                viewModel.RefreshAndUpdate();
                break;
        }
    }

    private void OnGridSizeChanged(object sender, EventArgs e)
    {
        var grid = sender as Grid;

        if (grid is not null)
        {
            viewModel.ContentSize = new Size(grid.Width, grid.Height);
            // The header starts at the full grid size until BindDevice narrows it.
            viewModel.HeaderSize = viewModel.ContentSize;
            BindDevice();

        }

    }
    private void OnKeyboardSizeChanged(object sender, EventArgs e)
    {
        // Keyboard size only matters while the keyboard is shown.
        if (viewModel.IsStopped)
        {
            viewModel.FooterSize = new Size(((StackLayout)sender).Width, ((StackLayout)sender).Height);
            BindDevice();

        }
    }

    private void OnMouseClicked(object sender, EventArgs e)
    {
        if (viewModel.Session.IsAuthenticated)
        {
            viewModel.IsStopped = false;
            viewModel.SetOnlineFlags(true);
          
        }

    }
    private void OnKeyboardClicked(object sender, EventArgs e)
    {
        if (viewModel.Session.IsAuthenticated)
        {
            // Flags go off before IsStopped is set so BindDevice decides the final flags.
            viewModel.SetOnlineFlags(false);
            viewModel.IsStopped = true;
            BindDevice();


        }
    }
    private async void OnSettingsClicked(object sender, EventArgs e)
    {
           

             await Navigation.PushModalAsync(new DeviceSettingPage(viewModel.Session, async () => {
                    try
                    {
                        await Navigation.PopModalAsync();
                    }
                    catch (Exception)
                    {

                    }
                    viewModel.SyncState();

                }));
        

    }




    /// <summary>
    /// Recomputes the pointer area around the keyboard; acts only with a loaded login and the
    /// keyboard shown (IsStopped).
    /// </summary>
    private void BindDevice()
	{
		if(viewModel.Session.IsAuthenticated && viewModel.IsStopped)
		{
			// Only enter the keyboard layout when more than 200 units remain above the keyboard; a
			// smaller gap switches the flags off instead.
			if(viewModel.ContentSize.Height - viewModel.FooterSize.Height>200)
			{
                // Height left for the pointer area: the grid minus the keyboard minus the 50-unit
                // bottom bar, e.g. 800 - 300 - 50 = 450.
                viewModel.MeasuredSize = new Size(viewModel.ContentSize.Width, viewModel.ContentSize.Height - viewModel.FooterSize.Height-50);
                viewModel.HeaderSize = viewModel.MeasuredSize;
                viewModel.SetOnlineFlags(true);
                viewModel.IsBusy = true;

            }
			else
			{
                viewModel.SetOnlineFlags(false);


            }

		}
	}



}
