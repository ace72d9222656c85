using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;

using Xact.Models;
using Xact.Services;

using static Xact.XactDiag;

using Miicam = libtoupcam.libtoupcam;



//=======================================================================================
//	XactMiiCam class
//=======================================================================================
namespace Xact.Cameras.ToupTek
{
	/// <summary>
	/// State moves Closed, then Stopped after OpenCam, then Started after StartCam; every private
	/// step returns early unless it is in the state it expects, so repeated calls do nothing.
	/// </summary>
	public class XactMiiCam : ToupTekCamera
	{
		private static Logger Logger = XactDiag.CreateLogger(typeof(XactMiiCam).FullName);
		private enum StateType	{ Closed, Stopped, Starting, Started }



		//========================================
		//	P r o p e r t i e s
		//========================================

		public override List<Resolution> LiveResolutions { get; set; } = new List<Resolution>();
		public override List<Resolution> StillResolutions { get; set; } = new List<Resolution>();
		private StateType State = StateType.Closed;



		//========================================
		//	I m p l e m e n t a t i o n
		//========================================

		bool StopAfterSnap = false;

		private Miicam Cam { get; set; }

		private Bitmap LiveImage = null;
		private Bitmap StillImage = null;
		bool RaiseImageEvents = true;


		#region private void RefreshResolutionLists()
		/// <summary>
		/// Index keeps the device's own resolution number. A size the device fails to report is
		/// skipped, which leaves a gap, so Index can then differ from list position.
		/// </summary>
		private void RefreshResolutionLists()
		{
			//	Fill LiveResolutions
			uint liveResNum = Cam.ResolutionNumber;
			LiveResolutions.Clear();
			for (uint i = 0; i < liveResNum; i++)
			{
				if (Cam.get_Resolution(i, out int w, out int h))
				{
					LiveResolutions.Add(new Resolution() { Index = (int)i, Width = w, Heigth = h });
				}
			}

			//	Fill StillResolutions
			uint stillResNum = Cam.StillResolutionNumber;
			StillResolutions.Clear();
			for (uint i = 0; i < stillResNum; i++)
			{
				if (Cam.get_StillResolution(i, out int w, out int h))
				{
					StillResolutions.Add(new Resolution() { Index = (int)i, Width = w, Heigth = h });
				}
			}
		}
		#endregion

		#region private void OpenCam()
		private void OpenCam()
		{
			Logger.T("OpenCam");

			//	Bail if the camera is already open
			if (State != StateType.Closed) return;

			//	Bail if no connected camera found
			Miicam.DeviceV2[] devices = Miicam.EnumV2();
			if (devices.Length == 0) return;

			// Only the first enumerated device is ever opened; any others are ignored.
			var dev = devices[0];
			Cam = Miicam.Open(dev.id);
			if (Cam == null)
			{
				Logger.E("Failed to open the camera.");
				return;
			}

			//	Camera is open
			DeviceName = dev.model.name;

			//	Fill our with the available resolutions
			RefreshResolutionLists();

			//	Find or create the cam config
			CamConfig = ServiceFactory.MiiCamConfigService.FindConfig(DeviceName);
			// No stored config for this model yields defaults rather than null, so CamConfig is
			// never null once the camera has opened.
			CamConfig ??= new ToupTekConfig();
			CamConfig.Camera = this;

			//	State change
			State = StateType.Stopped;
		}
		#endregion

		#region private void StartCam()
		private void StartCam()
		{
			Logger.T("StartCam");

			//	Bail unless cam is Stopped
			if (StateType.Stopped != State) return;

			// Callbacks can fire as soon as push mode starts, before State becomes Started below;
			// frames that arrive in that window are dropped by the state checks.
			if (! Cam.StartPushModeV4(CamDataCallbackV4, CamEventCallback))
			{
				Logger.E("Failed to start the camera.");
				return;
			}

			// LiveResolutionIdx reads the device's current size index, so it has to match a list
			// position here. An empty list or a gap from a skipped size throws.
			var resolution = LiveResolutions[LiveResolutionIdx];
			// White balance samples a full-width band a quarter of the frame high, centred
			// vertically; for 1080 rows that is rows 405 to 674.
			int hh = resolution.Heigth / 4;
			int hY = (resolution.Heigth - hh) / 2;

			Cam.put_AWBAuxRect(0, hY, resolution.Width, hh);

			//	State change
			State = StateType.Started;
			IsRunning = true;
			RaiseOnVideoStartEvent();
		}
		#endregion

		#region private void StopCam()
		private void StopCam()
		{
			Logger.T("StopCam");

			//	Bail unless cam is Started
			if (StateType.Started != State) return;

			// On a failed stop, State stays Started, so a later StopCam or CloseCam tries again.
			if (! Cam.Stop())
			{
				Logger.E("Failed to stop the camera.");
				return;
			}

			//	State change
			State = StateType.Stopped;
			IsRunning = false;
			RaiseOnVideoStopEvent();
		}
		#endregion

		#region private void CloseCam()
		private void CloseCam()
		{
			Logger.T("CloseCam");

			//	Bail if the camera has not been opened
			if (State == StateType.Closed) return;

			// Stop comes before Close so that the video-stop event is raised while the handle is
			// still valid.
			StopCam();
			Cam.Close();
			State = StateType.Closed;
		}
		#endregion


		#region private void CamDataCallbackV4(nint pData, ref Miicam.FrameInfoV3 info, bool bSnap)
		/// <summary>
		/// Runs on an SDK thread. The frame info is copied because a ref parameter cannot be
		/// captured by the lambda, and the pixels are copied here, because the SDK's buffer is only
		/// valid during this call. The buffer is taken as tightly packed BGR24, with 3 bytes per
		/// pixel and no row padding.
		/// </summary>
		private void CamDataCallbackV4(nint pData, ref Miicam.FrameInfoV3 info, bool bSnap)
		{
			//	Called for both live and still images, so differentiate between them
			if (pData == 0 || Application.Current == null) return;
			var fInfo = info;
			var pixels = new byte[(int)fInfo.width * (int)fInfo.height * 3];
			Marshal.Copy(pData, pixels, 0, pixels.Length);
			Application.Current.Dispatcher.BeginInvoke(() =>
			{
				// Once the frame that ended a pause has been raised, frames are dropped until
				// ResumeCam. The stream itself keeps running.
				if (! RaiseImageEvents) return;
				var source = BitmapSource.Create((int)fInfo.width, (int)fInfo.height, 96, 96, System.Windows.Media.PixelFormats.Bgr24, null, pixels, (int)fInfo.width * 3);
				if (bSnap)
				{
					RaiseOnStillImageEvent(source);
					if (StopAfterSnap)
					{
						StopAfterSnap = false;
						//	Do not call PauseCam (here) to stop. Doing so does not free up the cam and
						//	then snaps never happen.
						RaiseImageEvents = false;
					}
				}
				else
				{
					RaiseOnLiveImageEvent(source);
				}
			});
		}
		#endregion

		#region private void CamEventCallback(Miicam.eEVENT nEvent)
		private void CamEventCallback(Miicam.eEVENT nEvent)
		{
			if (Application.Current == null) return;
			// Events are handed to the UI thread, so the handlers below never race with the
			// property setters.
			Application.Current.Dispatcher.BeginInvoke(() =>
			{
				switch (nEvent)
				{
					case Miicam.eEVENT.EVENT_ERROR:         OnCamError();       break;
					case Miicam.eEVENT.EVENT_DISCONNECTED:  OnCamDisconnected();break;
					case Miicam.eEVENT.EVENT_IMAGE:         OnCamImage();       break;
					case Miicam.eEVENT.EVENT_STILLIMAGE:    OnCamStillImage();  break;
					case Miicam.eEVENT.EVENT_TEMPTINT:      OnTempTint();       break;
					case Miicam.eEVENT.EVENT_CHROME:                            break;
				}
			});
		}
		#endregion

		#region private void OnCamError()
		/// <summary>
		/// The handle is closed along with the state, so a later OpenCam opens a new one.
		/// </summary>
		private void OnCamError()
		{
			Logger.T("OnCamError");

			//	State change
			CloseCam();
		}
		#endregion

		#region private void OnCamDisconnected()
		private void OnCamDisconnected()
		{
			Logger.T("OnCamDisconnect");

			//	State change
			CloseCam();
		}
		#endregion

		#region private void OnCamImage()
		private unsafe void OnCamImage()
		{
			//	Do not process if we are not started
			if (StateType.Started != State) return;

			// The first pull passes a null buffer to learn the frame size without copying pixels.
			if (Cam.PullImageV3(0, 0, 24, 0, out var fInfo) < 0)
			{
				Logger.E("PullImageV3() 1. failed");
				return;
			}

			// The bitmap and the white-balance and exposure bands are rebuilt only when the frame
			// size changes, such as after a resolution switch.
			if (LiveImage == null || fInfo.width != LiveImage.Width || fInfo.height != LiveImage.Height)
			{
				int hh = (int)fInfo.height / 4;
				int hY = ((int)(fInfo.height - hh)) / 2;
				Cam.put_AWBAuxRect(0, hY, (int)fInfo.width, hh);
				Cam.put_AEAuxRect( 0, hY, (int)fInfo.width, hh);
				LiveImage?.Dispose();
				LiveImage = new Bitmap((int)fInfo.width, (int)fInfo.height, PixelFormat.Format24bppRgb);
			}

			var bitmapData = LiveImage.LockBits(new Rectangle(0, 0, LiveImage.Width, LiveImage.Height), ImageLockMode.ReadWrite, LiveImage.PixelFormat);
			int r = Cam.PullImageV3(bitmapData.Scan0, 0, 24, 0, out _);
			// The pixels are copied out while the bits are still locked, row by row at the
			// bitmap's own stride, which pads each row to a multiple of 4 bytes.
			var source = BitmapSource.Create(bitmapData.Width, bitmapData.Height, 96, 96, System.Windows.Media.PixelFormats.Bgr24, null, bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);
			LiveImage.UnlockBits(bitmapData);
			if (r < 0)
			{
				Logger.E("PullImageV3() 2. failed");
				return;
			}

			RaiseOnLiveImageEvent(source);
		}
		#endregion

		#region private void OnCamStillImage()
		private unsafe void OnCamStillImage()
		{
			Logger.I("OnCamStillImage");

			//	Do not process if we are not started
			if (StateType.Started != State) return;

			if (Cam.PullImageV3(0, 0, 24, 0, out var fInfo) < 0)
			{
				Logger.E("PullImageV3() 1. failed");
				return;
			}

			if (StillImage == null || fInfo.width != StillImage.Width || fInfo.height != StillImage.Height)
			{
				StillImage?.Dispose();
				StillImage = new Bitmap((int)fInfo.width, (int)fInfo.height, PixelFormat.Format24bppRgb);
			}

			var bitmapData = StillImage.LockBits(new Rectangle(0, 0, StillImage.Width, StillImage.Height), ImageLockMode.ReadWrite, StillImage.PixelFormat);
			int r = Cam.PullImageV3(bitmapData.Scan0, 0, 24, 0, out _);
			var source = BitmapSource.Create(bitmapData.Width, bitmapData.Height, 96, 96, System.Windows.Media.PixelFormats.Bgr24, null, bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);
			StillImage.UnlockBits(bitmapData);
			if (r < 0)
			{
				Logger.E("PullImageV3() 2. failed");
				return;
			}

			RaiseOnStillImageEvent(source);
			if (StopAfterSnap)
			{
				StopAfterSnap = false;
				// Unlike the push-mode path, this pull path really stops the camera after a pause
				// snap.
				StopCam();
			}
		}
		#endregion

		#region private void OnTempTint()
		private void OnTempTint()
		{
			// Update the config with the current settings
			Cam.get_TempTint(out int temp, out int tint);
			// The device's own white-balance result is copied back so the stored config matches
			// the camera.
			CamConfig.Temperature = temp;
			CamConfig.Tint = tint;
		}
		#endregion



		//========================================
		//	P u b l i c   M e t h o d s
		//========================================

		#region public //= Read/Write Properties ===============

		public override string DeviceName { get; set; }

		public override bool HasAutoWhiteBalance => true;

		public override bool IsAutoExpoEnabled	{ get { Cam.get_AutoExpoEnable(out bool enabled); return enabled; } set { Cam.put_AutoExpoEnable(value); } }
		public override int  AutoExpTarget		{ get { Cam.get_AutoExpoTarget(out ushort v); return v; } set { Cam.put_AutoExpoTarget((ushort)value); } }
		public override int  AutoExpTargetMin	{ get { return 16; } }
		public override int  AutoExpTargetMax	{ get { return 220; } }
		public override int  AutoExpTargetDef	{ get { return 120; } }

		public override int		Brightness		{ get { Cam.get_Brightness(out int v); return v; } set { Cam.put_Brightness(value); } }
		public override int		BrightnessMin	{ get { return -64; } }
		public override int		BrightnessMax	{ get { return 64; } }
		public override int		BrightnessDef	{ get { return 0; } }

		public override int		Contrast		{ get { Cam.get_Contrast(out int v); return v; } set { Cam.put_Contrast(value); } }
		public override int		ContrastMin		{ get { return -64; } }
		public override int		ContrastMax		{ get { return 64; } }
		public override int		ContrastDef		{ get { return 0; } }

		public override int		Gamma			{ get { Cam.get_Gamma(out int v); return v; } set { Cam.put_Gamma(value); } }
		public override int		GammaMin		{ get { return 20; } }
		public override int		GammaMax		{ get { return 180; } }
		public override int		GammaDef		{ get { return 100; } }

		public override int		Hue				{ get { Cam.get_Hue(out int v); return v; } set { Cam.put_Hue(value); } }
		public override int		HueMin			{ get { return -180; } }
		public override int		HueMax			{ get { return 180; } }
		public override int		HueDef			{ get { return 0; } }

		public override int		Saturation		{ get { Cam.get_Saturation(out int v); return v; } set { Cam.put_Saturation(value); } }
		public override int		SaturationMin	{ get { return 0; } }
		public override int		SaturationMax	{ get { return 255; } }
		public override int		SaturationDef	{ get { return 128; } }

		/// <summary>
		/// Setting temperature re-reads the current tint, and setting tint re-reads the current
		/// temperature, because the SDK sets both together.
		/// </summary>
		public override int		Temperature		{ get { Cam.get_TempTint(out int t, out int _); return t; } set { Cam.put_TempTint(value, Tint); } }
		public override int		TemperatureMin	{ get { return 2000; } }
		public override int		TemperatureMax	{ get { return 15000; } }
		public override int		TemperatureDef	{ get { return 6503; } }

		public override int		Tint			{ get { Cam.get_TempTint(out int _, out int t); return t; } set  { Cam.put_TempTint(Temperature, value); } }
		public override int		TintMin			{ get { return 200; } }
		public override int		TintMax			{ get { return 2500; } }
		public override int		TintDef			{ get { return 1000; } }

		public override PowerFreq PowerFrequency { get; set; }

		public override bool	IsFlippedH		{ get { Cam.get_HFlip(out bool flipped); return flipped; } set { Cam.put_HFlip(value); } }
		public override bool	IsFlippedV		{ get { Cam.get_VFlip(out bool flipped); return flipped; } set { Cam.put_VFlip(value); } }
		/// <summary>
		/// A live resolution change needs the stream stopped and then started again. If the camera
		/// is not running, StopCam does nothing, and StartCam starts it only when it was open and
		/// stopped.
		/// </summary>
		public override int		LiveResolutionIdx { get { Cam.get_eSize(out uint nRes); return (int)nRes; } set { StopCam(); Cam.put_eSize((uint)value); StartCam(); } }
		/// <summary>
		/// Kept only here and sent with each Snap; the device is not told of it until then.
		/// </summary>
		public override int		StillResolutionIdx { get; set; }

		public override void AwbOnce() { Cam.AwbOnce(); }
		#endregion


		#region public override void Activate()
		public override void Activate()
		{
			OpenCam();
			StartCam();
		}
		#endregion

		#region public override void Deactivate()
		public override void Deactivate()
		{
			CloseCam();
		}
		#endregion


		#region public override void SnapImage()
		public override void SnapImage()
		{
			// Snaps are ignored unless the camera is streaming.
			if (StateType.Started != State) return;
			Cam.Snap((uint)StillResolutionIdx);
		}
		#endregion

		#region protected override void ResumeCam()
		protected override void ResumeCam()
		{
			RaiseImageEvents = true;
			StartCam();
		}
		#endregion

		#region protected override void PauseCam()
		/// <summary>
		/// A pause works by taking one last still; the stream is halted after that frame is
		/// delivered.
		/// </summary>
		protected override void PauseCam()
		{
			// A camera that is not streaming takes no snap, so nothing is left to stop after one.
			StopAfterSnap = StateType.Started == State;
			SnapImage();
		}
		#endregion

		#region public override bool ProbeArrival()
		/// <summary>
		/// These probes only count attached devices, so any toupcam device counts, not just the one
		/// that is open.
		/// </summary>
		public override bool ProbeArrival()
		{
			return Miicam.EnumV2().Length != 0;
		}
		#endregion

		#region public override bool ProbeRemoval()
		public override bool ProbeRemoval()
		{
			return Miicam.EnumV2().Length == 0;
		}
		#endregion
	}
}
