/*
 * Holds the one active camera in the MainCamera dependency property and re-runs discovery at
 * construction and on every session device-change event. Discovery replaces the current camera
 * only when it reports removal, deactivating it before activating the new pick.
 */
using System.Windows;
using Xact.Cameras.ToupTek;

namespace Xact.Cameras
{
    public class CameraFactory : DependencyObject
    {
        public static readonly DependencyProperty MainCameraProperty =
           DependencyProperty.Register("MainCamera", typeof(XactCam), typeof(CameraFactory), new PropertyMetadata());

        private static readonly XactCam DummyCamera = new DummyCam();

        public static CameraFactory Instance { get; } = new CameraFactory();
        /// <summary>
        /// Cameras are tried in this order and the first ProbeArrival that returns true wins;
        /// DummyCamera is last and always reports arrival, so discovery never leaves MainCamera
        /// null before Activate.
        /// </summary>
        private XactCam[] Cameras { get; } = { new XactMiiCam(), new XactUvcsam(), DummyCamera };

        private CameraFactory()
        {
            Session.CurrentSession.OnDeviceChange += CurrentSession_OnDeviceChange;
            RunDiscovery();
        }

        private void CurrentSession_OnDeviceChange(object sender, Session.DeviceChangeEventArgs e)
        {
            RunDiscovery();
        }

        private void RunDiscovery()
        {
            // DummyCam's ProbeRemoval always returns true, so while it is selected every device
            // change retries the cameras ahead of it.
            if (MainCamera == null || MainCamera.ProbeRemoval())
            {
                MainCamera?.Deactivate();

                foreach (XactCam camera in this.Cameras)
                {
                    if (camera.ProbeArrival())
                    {
                        MainCamera = camera;
                        break;
                    }
                }
                MainCamera.Activate();
            }
        }

        public XactCam MainCamera
        {
            get { return (XactCam)GetValue(MainCameraProperty); }
            set { SetValue(MainCameraProperty, value); }
        }
    }
}
