/*
 * Placeholder camera that serves one fixed pack-resource image. Activate and Deactivate only flip
 * IsRunning, whose change callback in the base class runs ResumeCam or PauseCam, and a timer
 * pushes the same image as a live frame every 100 ms while it is running.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Xact.Cameras
{
    internal class DummyCam : XactCam
    {
        private static readonly Uri NoImage = new Uri("pack://application:,,,/Resources/Assets/NoVideo2592.png");
        private Timer LiveImageTimer { get; }

        /// <summary>
        /// System.Threading.Timer fires on a thread-pool thread, so the IsRunning read and the
        /// event are posted to the dispatcher, where the dependency property must be read; with no
        /// Application the tick is dropped.
        /// </summary>
        private void LiveImageTimerCallBack(object state)
        {
            if (Application.Current == null) return;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (IsRunning) RaiseOnLiveImageEvent(new BitmapImage(NoImage));
            }));
        }

        public DummyCam()
        {
            LiveImageTimer = new Timer(LiveImageTimerCallBack);
            LiveImageTimer.Change(100, 100);
        }

        public override void SnapImage()
        {
            RaiseOnStillImageEvent(new BitmapImage(NoImage));
        }

        protected override void ResumeCam()
        {
            RaiseOnLiveImageEvent(new BitmapImage(NoImage));
            RaiseOnVideoStartEvent();
        }

        protected override void PauseCam()
        {
            RaiseOnStillImageEvent(new BitmapImage(NoImage));
            RaiseOnVideoStopEvent();
        }

        public override void Activate()
        {
            IsRunning = true;
        }

        public override void Deactivate()
        {
            IsRunning = false;
        }

        public override bool ProbeArrival()
        {
            return true;
        }

        public override bool ProbeRemoval()
        {
            return true;
        }
    }
}
