/*
 * Exposes pan, single-tap and double-tap gestures on a content view as its own events. The
 * constructor attaches one recognizer per gesture, and each handler re-raises its event with the
 * view as sender and the original arguments.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace App.Resources;

public class TouchPad : ContentView
{

     /// <summary>
        /// 拖拽事件
        /// </summary>
        public event EventHandler<PanUpdatedEventArgs> PanUpdated;
        /// <summary>
        /// 左键单击
        /// </summary>
        public event EventHandler<EventArgs> SingleTapped;
        /// <summary>
        /// 左键双击
        /// </summary>
        public event EventHandler<EventArgs> DoubleTapped;

        public TouchPad()
        {
                PanGestureRecognizer panGesture = new PanGestureRecognizer();
                panGesture.PanUpdated += OnPanUpdated;
                GestureRecognizers.Add(panGesture);

                TapGestureRecognizer singleTap = new TapGestureRecognizer();
                singleTap.NumberOfTapsRequired = 1;
                singleTap.Tapped += OnSingleTapped;
                GestureRecognizers.Add(singleTap);
                TapGestureRecognizer doubleTap = new TapGestureRecognizer();
                doubleTap.NumberOfTapsRequired = 2;
                doubleTap.Tapped += OnDoubleTapped;
                GestureRecognizers.Add(doubleTap);

        }
        private void OnSingleTapped(object sender, EventArgs e)
        {
                // The null-conditional invoke does nothing when no handler is subscribed.
                SingleTapped?.Invoke(this, e);
        }
        private void OnDoubleTapped(object sender, EventArgs e)
        {
                DoubleTapped?.Invoke(this, e);
        }
        /// <summary>
        /// Forwards every pan status unchanged, so subscribers see Started, Running and Completed
        /// in turn.
        /// </summary>
        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
                PanUpdated?.Invoke(this, e);
        }

}
