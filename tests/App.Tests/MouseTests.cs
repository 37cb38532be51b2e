/*
 * Drives the touchpad, wheel, speed panel and air mouse of a connected computer and checks the
 * 4-byte mouse reports under id 2. The bytes are buttons, x, y and wheel, with negative moves sent
 * as signed bytes. Pan and TapView fire the gesture recognizers by hand, the tap through a
 * non-public method by reflection, and each helper pumps the looper afterwards.
 */
using Android.Bluetooth;
using Android.Hardware;
using App.Resources;
using Com.Android.Billingclient.Api;
using Google.Android.Material.Snackbar;

namespace App.Tests;

public class MouseTests
{
    BluetoothDevice desk;
    AppHost host;
    Page page;

    void Open(bool bought) => (host, desk, page) = AppHost.OpenDesk(bought ? "hid.mouse" : null);

    MouseControl Mouse => AppHost.All<MouseControl>(page).Single();
    TouchPad Pad => (TouchPad)Mouse.FindByName("touchPad");
    TouchPad Wheel => (TouchPad)Mouse.FindByName("wheel");
    List<byte[]> Sent => desk.Reports.Where(r => r.Id == 2).Select(r => r.Data).ToList();

    void Pan(View view, params (GestureStatus status, double x, double y)[] steps)
    {
        var pan = (IPanGestureController)view.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
        foreach (var (status, x, y) in steps)
        {
            // Coordinates are passed only for running steps; started and completed steps send
            // none.
            if (status == GestureStatus.Started) pan.SendPanStarted(view, 1);
            else if (status == GestureStatus.Running) pan.SendPan(view, x, y, 1);
            else pan.SendPanCompleted(view, 1);
        }
        host.Looper.RunPending();
    }

    void TapView(View view)
    {
        var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().First();
        typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(tap, new object[] { view, null });
        host.Looper.RunPending();
    }

    [Fact]
    public void TouchpadMovesClicksAndPressesButtons()
    {
        Open(bought: false);
        Assert.True(Mouse.IsVisible);

        // The 10.7 step sends 10, with -5 sent as 251. The next step, at 12, sends 2: the total
        // reached less the 10 already sent.
        Pan(Pad, (GestureStatus.Started, 0, 0), (GestureStatus.Running, 10.7, -5), (GestureStatus.Running, 12, -5));
        TapView(Pad);
        host.Wait(0.2);
        host.Press((Button)Mouse.FindByName("LeftButton"));
        host.Release((Button)Mouse.FindByName("LeftButton"));
        host.Press((Button)Mouse.FindByName("RightButton"));

        // The pad tap gives a left press and release, like the left button; the right button stays
        // held.
        Assert.Equal(new[]
        {
            new byte[] { 0, 10, 251, 0 }, new byte[] { 0, 2, 0, 0 },
            new byte[] { 1, 0, 0, 0 }, new byte[4],
            new byte[] { 1, 0, 0, 0 }, new byte[4], new byte[] { 2, 0, 0, 0 },
        }, Sent);
    }

    [Fact]
    public void WheelAndSpeedLevelsNeedTheMouseProduct()
    {
        Open(bought: false);

        Pan(Wheel, (GestureStatus.Started, 0, 0), (GestureStatus.Running, 0, 30), (GestureStatus.Completed, 0, 0));
        Assert.Equal("[76]", Snackbar.Current.Text);
        TapView(Wheel);
        Assert.Equal("[74]", Snackbar.Current.Text);
        TapView((View)Mouse.FindByName("dpiPanel"));
        // Without the product, the wheel and the speed panel only show notices. A 300 pan is
        // capped at 127 and -127, and -127 is sent as 129.
        Pan(Pad, (GestureStatus.Started, 0, 0), (GestureStatus.Running, 300, -300));
        Assert.Equal("[75]", Snackbar.Current.Text);
        Assert.Equal(new[] { new byte[] { 0, 127, 129, 0 } }, Sent);

        PlayStore.RecordPurchase("hid.mouse");
        desk.Reports.Clear();
        // After buying, two taps on the speed panel make a 10 move send 30. The wheel pan of 30
        // sends -3 as 253, and a wheel tap sends button value 4.
        TapView((View)Mouse.FindByName("dpiPanel"));
        TapView((View)Mouse.FindByName("dpiPanel"));
        Pan(Pad, (GestureStatus.Started, 0, 0), (GestureStatus.Running, 10, 0));
        Pan(Wheel, (GestureStatus.Started, 0, 0), (GestureStatus.Running, 0, 30), (GestureStatus.Completed, 0, 0));
        TapView(Wheel);
        Assert.Equal(new[] { new byte[] { 0, 30, 0, 0 }, new byte[] { 0, 0, 0, 253 }, new byte[] { 4, 0, 0, 0 } }, Sent);
    }

    [Fact]
    public void AirMouseMovesWhileItsButtonIsHeldAndDragsWithL()
    {
        Open(bought: false);
        host.Click(AppHost.All<ImageButton>((Element)Shell.GetTitleView(page)).ElementAt(2));
        var settings = Assert.IsType<DeviceSettingPage>(host.Page);
        // Turning on the settings switch and applying with the last button replaces the touchpad
        // with the air mouse.
        AppHost.All<Switch>(settings).Single().IsToggled = true;
        host.Click(AppHost.All<Button>(settings).Last());

        var air = AppHost.All<AirMouseControl>(page).Single();
        Assert.True(air.IsVisible);
        Assert.False(Mouse.IsVisible);
        var move = (Button)air.FindByName("moveButton");
        // Only the reading taken while the move button is held is sent; the readings before and
        // after are ignored.
        SensorManager.Emit(4, 0.5f, 0, -1f);
        host.Press(move);
        SensorManager.Emit(4, 0.5f, 0, -1f);
        host.Release(move);
        SensorManager.Emit(4, 0.5f, 0, -1f);
        Assert.Equal(new[] { new byte[] { 0, 9, 252, 0 } }, Sent);

        desk.Reports.Clear();
        var left = (Button)air.FindByName("LeftButton");
        // Holding the left button while moving drags: its press goes out first, and the move keeps
        // bit 1 set.
        host.Press(left);
        host.Press(move);
        SensorManager.Emit(4, 0.5f, 0, -1f);
        host.Release(move);
        host.Release(left);
        Assert.Equal(new[] { new byte[] { 1, 0, 0, 0 }, new byte[] { 1, 9, 252, 0 }, new byte[4] }, Sent);
    }
}
