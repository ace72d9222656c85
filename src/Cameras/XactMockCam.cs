/*
 * Simulated camera whose images follow the measurement technique announced by XactMBus. A
 * technique change swaps the image set and immediately raises a live or still image depending on
 * IsRunning, while a thread-pool timer posts a live frame to the dispatcher every 100 ms during
 * running. It always reports arrival and never removal, and its Activate and Deactivate leave
 * IsRunning untouched.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace Xact.Cameras
{
    internal class XactMockCam : XactCam
    {
        /// <summary>
        /// Each technique has a pair of URIs; the pair is selected as a whole and then indexed by
        /// StillIdx or LiveIdx.
        /// </summary>
        private static readonly Uri[] NoImage =
        {
            new Uri("pack://application:,,,/Resources/Assets/NoVideo1280.png"),
            new Uri("pack://application:,,,/Resources/Assets/NoVideo2592.png")
        };

        private static readonly Uri[] BrinellImage =
        {
            new Uri("pack://application:,,,/Resources/Assets/demo-img-brinell.jpg"),
            new Uri("pack://application:,,,/Resources/Assets/demo-img-brinell-2592.jpg")
        };

        private static readonly Uri[] VickersImage =
        {
            new Uri("pack://application:,,,/Resources/Assets/demo-img-vickers.jpg"),
            new Uri("pack://application:,,,/Resources/Assets/demo-img-vickers-2592.jpg")
        };

        private static readonly Uri[] KnoopImage =
        {
            new Uri("pack://application:,,,/Resources/Assets/demo-img-knoop.jpg"),
            new Uri("pack://application:,,,/Resources/Assets/demo-img-knoop-2592.jpg")
        };

        /// <summary>
        /// Both indices are 0, so every still and live image comes from the first URI of the
        /// selected pair.
        /// </summary>
        private const int StillIdx = 0;
        private const int LiveIdx = 0;

        private Timer LiveImageTimer { get; }

        /// <summary>
        /// The IsRunning check runs on the dispatcher because the timer thread may not read
        /// dependency properties.
        /// </summary>
        private void LiveImageTimerCallBack(object state)
        {
            if (Application.Current == null) return;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (IsRunning) RaiseOnLiveImageEvent(new BitmapImage(CamImage[LiveIdx]));
            }));
        }

        /// <summary>
        /// Starts at NoImage so ticks and snaps have an image before any technique change arrives.
        /// </summary>
        private Uri[] CamImage = NoImage;

        public XactMockCam()
        {
            XactMBus.Listener.OnActiveMeasurementTechniqueChange += Listener_OnActiveMeasurementTechniqueChange;
            LiveImageTimer = new Timer(LiveImageTimerCallBack);
            LiveImageTimer.Change(100, 100);
        }

        private void Listener_OnActiveMeasurementTechniqueChange(object sender, XactMBusMeasurementTechnique e)
        {
            // ROCKWELL, NONE and any unlisted value all map to the placeholder pair.
            CamImage = e switch
            {
                XactMBusMeasurementTechnique.NONE => NoImage,
                XactMBusMeasurementTechnique.BRINELL => BrinellImage,
                XactMBusMeasurementTechnique.VICKERS => VickersImage,
                XactMBusMeasurementTechnique.KNOOP => KnoopImage,
                XactMBusMeasurementTechnique.ROCKWELL => NoImage,
                _ => NoImage
            };

            // Pushes the new technique's image right away instead of waiting for the next tick; a
            // paused camera receives it as a still.
            if (IsRunning)
                RaiseOnLiveImageEvent(new BitmapImage(CamImage[LiveIdx]));
            else
                RaiseOnStillImageEvent(new BitmapImage(CamImage[StillIdx]));
        }

        public override void SnapImage()
        {
            RaiseOnStillImageEvent(new BitmapImage(CamImage[StillIdx]));
        }

        protected override void ResumeCam()
        {
            RaiseOnLiveImageEvent(new BitmapImage(CamImage[LiveIdx]));
            RaiseOnVideoStartEvent();
        }

        protected override void PauseCam()
        {
            RaiseOnStillImageEvent(new BitmapImage(CamImage[StillIdx]));
            RaiseOnVideoStopEvent();
        }

        public override bool ProbeArrival()
        {
            return true;
        }

        public override bool ProbeRemoval()
        {
            return false;
        }

        public override void Activate()
        {
        }

        public override void Deactivate()
        {
           
        }
    }
}
