/*
 * Abstract base for cameras: subclasses report frames through the protected Raise helpers, which
 * fire the public image and video events, and setting IsRunning drives ResumeCam or PauseCam
 * through its change callback. CameraFactory calls ProbeArrival, ProbeRemoval, Activate and
 * Deactivate during discovery, so each subclass must implement those four, while the other hooks
 * default to doing nothing.
 */
using System;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace Xact.Cameras
{
    public abstract class XactCam : DependencyObject
    {
        #region Event Arguments

        public event EventHandler<OnImageEventArgs> OnLiveImageEvent;
        public event EventHandler<OnImageEventArgs> OnStillImageEvent;
        public event EventHandler OnVideoStart;
        public event EventHandler OnVideoStop;

        public class OnImageEventArgs : EventArgs
        {
            public BitmapSource Image { get; private set; }

            public OnImageEventArgs(BitmapSource Image)
            {
                this.Image = Image;
            }
        }

        #endregion

        /// <summary>
        /// Each Raise helper checks for subscribers first, because invoking a null event delegate
        /// would throw.
        /// </summary>
        protected void RaiseOnLiveImageEvent(BitmapSource CapturedImage)
        {
            if (OnLiveImageEvent != null)
            {
                OnLiveImageEvent(this, new OnImageEventArgs(CapturedImage));
            }
        }

        protected void RaiseOnStillImageEvent(BitmapSource CapturedImage)
        {
            if (OnStillImageEvent != null)
            {
                OnStillImageEvent(this, new OnImageEventArgs(CapturedImage));
            }
        }

        /// <summary>
        /// Video start and stop pass null EventArgs, so handlers must not read e.
        /// </summary>
        protected void RaiseOnVideoStartEvent()
        {
            if (OnVideoStart != null)
            {
                OnVideoStart(this, null);
            }
        }

        protected void RaiseOnVideoStopEvent()
        {
            if (OnVideoStop != null)
            {
                OnVideoStop(this, null);
            }
        }

        /// <summary>
        /// These are no-op defaults; subclasses override SnapImage, DisplayProperties, ResumeCam
        /// and PauseCam only as needed.
        /// </summary>
        public virtual void SnapImage()
        {
        }

        public virtual void DisplayProperties()
        {
        }

        protected virtual void ResumeCam()
        {
        }
        protected virtual void PauseCam()
        {
        }

        public abstract bool ProbeArrival();
        public abstract bool ProbeRemoval();

        public abstract void Activate();
        public abstract void Deactivate();

        #region Dependency Properties

        /// <summary>
        /// Defaults to false; WPF calls OnIsRunningChanged only when the value actually changes, so
        /// setting true twice resumes only once.
        /// </summary>
        public static readonly DependencyProperty IsRunningProperty =
            DependencyProperty.Register("IsRunning", typeof(bool), typeof(XactCam), new PropertyMetadata(false, OnIsRunningChanged));

        private static void OnIsRunningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XactCam cam = d as XactCam;
            if (cam.IsRunning)
            {
                cam.ResumeCam();
            }
            else
            {
                cam.PauseCam();
            }
        }

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        #endregion
    }
}
