/*
 * Drives a Uvcsam camera behind the ToupTekCamera interface, using a small state machine of
 * Closed, Stopped and Started. OpenCam picks the first enumerated device, fills the resolution
 * lists and attaches a config. StartCam allocates the frame bitmap, starts streaming with a
 * callback and sets the exposure and white-balance regions. Device events are queued onto the UI
 * dispatcher, where each image is pulled and raised as a live frame or, after SnapImage, as a
 * still. Stopping closes the device and reopens it; the settings properties forward to the
 * device's get, put and range calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

using Xact.Models;

namespace Xact.Cameras.ToupTek
{
    public class XactUvcsam : ToupTekCamera
    {
        /// <summary>
        /// Rebuilds both lists from the device; if the range call fails they are left unchanged. A
        /// negative return from the SDK is treated as failure throughout this class.
        /// </summary>
        private void RefreshResolutionLists()
        {
            if (0 > Cam.range(Uvcsam.eCMD.RES, out _, out int resCount, out _))
                return;

            LiveResolutions.Clear();
            StillResolutions.Clear();
            // The count comes from the middle out value of range. Width and height for index i
            // come from the two offset commands. An index whose query fails is skipped, so Index
            // values can have gaps, and the same Resolution object goes into both lists.
            for (uint i = 0; i < resCount; ++i)
            {
                if (0 > Cam.get((Uvcsam.eCMD)(0x40000000u + i), out int width)
                 || 0 > Cam.get((Uvcsam.eCMD)(0x80000000u + i), out int height))
                    continue;

                Resolution r = new Resolution() { Index = (int)i, Width = width, Heigth = height };
                StillResolutions.Add(r);
                LiveResolutions.Add(r);
            }
        }

        /// <summary>
        /// Acts only from Closed. On success the state becomes Stopped; if no device appears or
        /// open fails, it stays Closed and a message is logged.
        /// </summary>
        private void OpenCam()
        {
            if (State != StateType.Closed) return;
            Logger.T("OpenCam");

            // MS recommends "task parallel library" instead of threads, but threads are quite useful anyway.
            Uvcsam.Device device = default;
            // Gives up on the 30th empty enumeration, after 29 pauses of 100 ms, which is about
            // 2.9 s.
            int attemptCount = 0;
            while (true)
            {
                Uvcsam.Device[] devices = Uvcsam.Enum();
                if (0 == devices.Length)
                {
                    ++attemptCount;
                    if (attemptCount == 30)
                    {
                        Logger.W("No cameras found");
                        return;
                    }
                    Thread.Sleep(100);
                }
                else
                {
                    device = devices[0];
                    break;
                }
            }

            Cam = Uvcsam.open(device.id);
            if (null == Cam)
            {
                Logger.E("Failed to open the camera.");
                return;
            }

            DeviceName = device.displayname;
            RefreshResolutionLists();
            // If no stored config exists for this device name, a fresh ToupTekConfig is used;
            // either way the config is linked back to this camera.
            CamConfig = Services.ServiceFactory.MiiCamConfigService.FindConfig(DeviceName);
            if (null == CamConfig) CamConfig = new ToupTekConfig();
            CamConfig.Camera = this;
            State = StateType.Stopped;
        }

        /// <summary>
        /// Acts only from Stopped. The live bitmap is replaced with a 24-bit one sized for the
        /// current live resolution, so OnCamImage can pull frames straight into it. If start fails,
        /// the state stays Stopped.
        /// </summary>
        private void StartCam()
        {
            if (StateType.Stopped != State) return;
            Logger.T("StartCam");

            Resolution r = LiveResolutions[LiveResolutionIdx];
            LiveImage?.Dispose();
            LiveImage = new System.Drawing.Bitmap(r.Width, r.Heigth, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            Cam.put(Uvcsam.eCMD.FORMAT, 2);
            if (0 > Cam.start(IntPtr.Zero, new Uvcsam.DelegateCALLBACK(CamEventCallback)))
                Logger.E("Failed to start the camera.");
            else
            {
                // Both the white balance and exposure regions cover the full width and the middle
                // quarter of the height; for 1080 rows: height 270, top 405, bottom 675.
                int awb_height = r.Heigth / 4;
                int awb_top = (r.Heigth - awb_height) / 2;
                int awb_bottom = r.Heigth - awb_top;
                Cam.put(Uvcsam.eCMD.AWB_ROILEFT, 0);
                Cam.put(Uvcsam.eCMD.AWB_ROITOP, awb_top);
                Cam.put(Uvcsam.eCMD.AWB_ROIRIGHT, r.Width);
                Cam.put(Uvcsam.eCMD.AWB_ROIBOTTOM, awb_bottom);
                Cam.put(Uvcsam.eCMD.AWB, 1);

                Cam.put(Uvcsam.eCMD.AE_ROILEFT, 0);
                Cam.put(Uvcsam.eCMD.AE_ROITOP, awb_top);
                Cam.put(Uvcsam.eCMD.AE_ROIRIGHT, r.Width);
                Cam.put(Uvcsam.eCMD.AE_ROIBOTTOM, awb_bottom);
                Cam.put(Uvcsam.eCMD.AE_ONOFF, 1);           // Call API uvcsam_put before uvcsam_start                

                Cam.put(Uvcsam.eCMD.FFC, 1);                // Call API uvcsam_put before uvcsam_start
                Cam.put(Uvcsam.eCMD.HZ, 1);                 // Call API uvcsam_put before uvcsam_start

                Cam.put(Uvcsam.eCMD.SHARPNESS, 3);

                // State and IsRunning change only after start has succeeded and the settings have
                // been sent, and subscribers hear of the start last.
                State = StateType.Started;
                IsRunning = true;

                RaiseOnVideoStartEvent();
            }
        }

        /// <summary>
        /// Acts only from Started. After raising the stop event it reopens the device, so a later
        /// StartCam can run: State ends at Stopped when the reopen succeeds and stays Closed if it
        /// fails.
        /// </summary>
        private void StopCam()
        {
            if (StateType.Started != State) return;
            Logger.T("StopCam");

            Cam.close();    // Closing is how we stop :/
            State = StateType.Stopped;
            IsRunning = false;

            RaiseOnVideoStopEvent();

            // HACK: Reopen after closing
            State = StateType.Closed;
            OpenCam();
        }

        /// <summary>
        /// Closes from any open state without raising the stop event or changing IsRunning.
        /// </summary>
        private void CloseCam()
        {
            if (State == StateType.Closed) return;
            Logger.T("CloseCam");

            Cam.close();
            State = StateType.Closed;
        }

        /// <summary>
        /// BeginInvoke queues the work without blocking the calling thread. When several flags are
        /// set, error takes priority over disconnect, and disconnect over image.
        /// </summary>
        private void CamEventCallback(Uvcsam.eEVENT nEvent)
        {
            if (null == Application.Current) return;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (0 != (nEvent & Uvcsam.eEVENT.ERROR))
                {
                    OnCamError();
                }
                else if (0 != (nEvent & Uvcsam.eEVENT.DISCONNECT))
                {
                    OnCamDisconnected();
                }
                else if (0 != (nEvent & Uvcsam.eEVENT.IMAGE))
                {
                    OnCamImage();
                }
            }));
        }

        private void OnCamError()
        {
            Logger.T("OnCamError");
            CloseCam();
        }

        private void OnCamDisconnected()
        {
            Logger.T("OnCamDisconnect");
            CloseCam();
        }

        /// <summary>
        /// Frames that arrive while not Started, such as ones queued before a stop, are dropped.
        /// </summary>
        private void OnCamImage()
        {
            if (StateType.Started != State) return;

            System.Drawing.Imaging.BitmapData data = LiveImage.LockBits(
                new System.Drawing.Rectangle(0, 0, LiveImage.Width, LiveImage.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, LiveImage.PixelFormat);
            // The pull writes into the locked buffer; the BitmapSource below copies from Scan0
            // before UnlockBits.
            int hResult = Cam.pull(data.Scan0);

            // The bitmap is built before the pull result is checked, so a failed pull still costs
            // one copy but raises nothing.
            BitmapSource bitmap = BitmapSource.Create(data.Width, data.Height, 96, 96, PixelFormats.Bgr24, null, data.Scan0, data.Width * data.Height * 3, data.Width * 3);
            LiveImage.UnlockBits(data);

            if (0 > hResult)
            {
                Logger.E("pull() failed");
                return;
            }

            // A pending snap takes the next good frame and raises it as a still instead of a live
            // frame. The flag is cleared first, so only one still is raised per request.
            if (DoSnapImage)
            {
                DoSnapImage = false;
                RaiseOnStillImageEvent(bitmap);

                // This flag is set by PauseCam, so a pause ends the stream right after its still
                // has been delivered.
                if (StopAfterSnap)
                {
                    StopAfterSnap = false;
                    StopCam();
                }
            }
            else
            {
                RaiseOnLiveImageEvent(bitmap);
            }
        }

        // Called after the camera completed a white balance operation automatically in the background.

        private void OnCamWhiteBalance()
        {
            // Retrieve the current white balance readings and apply it to the color temperature in the configuration.

            Cam.get(Uvcsam.eCMD.WBGAIN_RED, out int R);
            Cam.get(Uvcsam.eCMD.WBGAIN_GREEN, out int G);
            Cam.get(Uvcsam.eCMD.WBGAIN_BLUE, out int B);

            // Packs the three gains as in the Temperature property; for example, gains 1, 2 and 3
            // give 65536 + 512 + 3 = 66051.
            CamConfig.Temperature = R * 256 * 256 + G * 256 + B;
        }

        /// <summary>
        /// Only requests a snap, which OnCamImage delivers with the next frame. When the camera is
        /// not streaming, the request is dropped.
        /// </summary>
        public override void SnapImage()
        {
            if (StateType.Started != State)
            {
                return;
            }

            DoSnapImage = true;
        }

        //  I don't want to mess with these //

        private bool StopAfterSnap;
        /// <summary>
        /// DoSnapImage is set by SnapImage and consumed by OnCamImage; StopAfterSnap is set by
        /// PauseCam and consumed after the still is raised.
        /// </summary>
        private bool DoSnapImage;
        /// <summary>
        /// StartCam acts only from Stopped, so resuming a closed or already streaming camera does
        /// nothing.
        /// </summary>
        protected override void ResumeCam()
        {
            StartCam();
        }

        protected override void PauseCam()
        {
            // A camera that is not streaming takes no snap, so nothing is left to stop after one.
            StopAfterSnap = StateType.Started == State;
            SnapImage();
        }

        /// <summary>
        /// Polls up to 30 times with 100 ms pauses and returns false if no device shows up; it does
        /// not open anything.
        /// </summary>
        public override bool ProbeArrival()
        {
            int attemptCount = 0;
            while (true)
            {
                if (0 != Uvcsam.Enum().Length) break;

                // wait here because Enum returns 0 count until the device is READY
                if (++attemptCount == 30) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// True only when no device at all is enumerated, not just the one opened here.
        /// </summary>
        public override bool ProbeRemoval()
        {
            return 0 == Uvcsam.Enum().Length;
        }

        /// <summary>
        /// If OpenCam leaves the camera Closed, StartCam returns at once. If the camera was already
        /// open, OpenCam does nothing and StartCam starts it from Stopped.
        /// </summary>
        public override void Activate()
        {
            OpenCam();
            StartCam();
        }

        public override void Deactivate()
        {
            CloseCam();
        }

        // Somewhat hard to say what these should do, when more than one preview/ still resolution is supported... And what units are they in?
        public override List<Resolution> LiveResolutions { get; set; } = new List<Resolution>();
        public override List<Resolution> StillResolutions { get; set; } = new List<Resolution>();

        /// <summary>
        /// Unknown device values read as 50 Hz. In the other direction, an unknown enum value is
        /// sent as 0, the DC code.
        /// </summary>
        private PowerFreq IntToPowerFreq(int value)
        {
            return value switch
            {
                0 => PowerFreq.DC,
                1 => PowerFreq.HZ50,
                2 => PowerFreq.HZ60,
                _ => PowerFreq.HZ50
            };
        }
        private int PowerFreqToInt(PowerFreq value)
        {
            return value switch
            {
                PowerFreq.DC => 0,
                PowerFreq.HZ50 => 1,
                PowerFreq.HZ60 => 2,
                _ => 0
            };
        }

        private static XactDiag.Logger Logger = XactDiag.CreateLogger(typeof(XactUvcsam).FullName);

        private Uvcsam Cam { get; set; }        // null before OpenCam, not null after OpenCam and before CloseCam
        private enum StateType
        {
            Closed, Stopped, Starting, Started
        }
        /// <summary>
        /// Starts Closed. OpenCam, StartCam, StopCam and CloseCam each check it first and return
        /// when the camera is in the wrong state.
        /// </summary>
        private StateType State = StateType.Closed;
        /// <summary>
        /// StartCam disposes the previous bitmap before creating the next one.
        /// </summary>
        private System.Drawing.Bitmap LiveImage = null;
        public override string DeviceName { get; set; }
        public override bool HasAutoWhiteBalance { get => false; }

        // Different settings //

        // AE

        public override bool IsAutoExpoEnabled
        {
            // Reads and writes go straight to the device, so Cam must have been set by OpenCam;
            // the same holds for every forwarding property below.
            get
            {
                Cam.get(Uvcsam.eCMD.AE_ONOFF, out int value);
                return 0 != value;
            }
            set => Cam.put(Uvcsam.eCMD.AE_ONOFF, value ? 1 : 0);
        }

        public override int AutoExpTarget           // This seems to be about brightness. Target before exposure or gain are altered. 48 is the default.
        {
            get
            {
                Cam.get(Uvcsam.eCMD.AE_TARGET, out int value);
                return value;
            }
            set => Cam.put(Uvcsam.eCMD.AE_TARGET, value);
        }
        /// <summary>
        /// Fixed bounds and default, not values read with range.
        /// </summary>
        public override int AutoExpTargetMin => 16;
        public override int AutoExpTargetMax => 208;
        public override int AutoExpTargetDef => 48;

        // Brightness
        public override int Brightness
        {
            get { Cam.get(Uvcsam.eCMD.BRIGHTNESS, out int result); return result; }
            set => Cam.put(Uvcsam.eCMD.BRIGHTNESS, value);
        }
        /// <summary>
        /// Min, Max and Def each make their own range call and keep one of its three outputs.
        /// </summary>
        public override int BrightnessMin { get { Cam.range(Uvcsam.eCMD.BRIGHTNESS, out int min, out int _, out int _); return min; } }
        public override int BrightnessMax { get { Cam.range(Uvcsam.eCMD.BRIGHTNESS, out int _, out int max, out int _); return max; } }
        public override int BrightnessDef { get { Cam.range(Uvcsam.eCMD.BRIGHTNESS, out int _, out int _, out int def); return def; } }

        // Contrast
        public override int Contrast
        {
            get { Cam.get(Uvcsam.eCMD.CONTRAST, out int result); return result; }
            set => Cam.put(Uvcsam.eCMD.CONTRAST, value);
        }
        public override int ContrastMin { get { Cam.range(Uvcsam.eCMD.CONTRAST, out int min, out int _, out int _); return min; } }
        public override int ContrastMax { get { Cam.range(Uvcsam.eCMD.CONTRAST, out int _, out int max, out int _); return max; } }
        public override int ContrastDef { get { Cam.range(Uvcsam.eCMD.CONTRAST, out int _, out int _, out int def); return def; } }

        // Gamma
        public override int Gamma
        {
            get { Cam.get(Uvcsam.eCMD.GAMMA, out int result); return result; }
            set => Cam.put(Uvcsam.eCMD.GAMMA, value);
        }
        public override int GammaMin { get { Cam.range(Uvcsam.eCMD.GAMMA, out int min, out int _, out int _); return min; } }
        public override int GammaMax { get { Cam.range(Uvcsam.eCMD.GAMMA, out int _, out int max, out int _); return max; } }
        public override int GammaDef { get { Cam.range(Uvcsam.eCMD.GAMMA, out int _, out int _, out int def); return def; } }

        // Hue
        public override int Hue
        {
            get { Cam.get(Uvcsam.eCMD.HUE, out int result); return result; }
            set => Cam.put(Uvcsam.eCMD.HUE, value);
        }
        public override int HueMin { get { Cam.range(Uvcsam.eCMD.HUE, out int min, out int _, out int _); return min; } }
        public override int HueMax { get { Cam.range(Uvcsam.eCMD.HUE, out int _, out int max, out int _); return max; } }
        public override int HueDef { get { Cam.range(Uvcsam.eCMD.HUE, out int _, out int _, out int def); return def; } }

        // Saturation
        public override int Saturation
        {
            get { Cam.get(Uvcsam.eCMD.SATURATION, out int result); return result; }
            set => Cam.put(Uvcsam.eCMD.SATURATION, value);
        }
        public override int SaturationMin { get { Cam.range(Uvcsam.eCMD.SATURATION, out int min, out int _, out int _); return min; } }
        public override int SaturationMax { get { Cam.range(Uvcsam.eCMD.SATURATION, out int _, out int max, out int _); return max; } }
        public override int SaturationDef { get { Cam.range(Uvcsam.eCMD.SATURATION, out int _, out int _, out int def); return def; } }

        // Temperature
        public override int Temperature     //  Gains, (0x010101 - 0xffffff)   Red: 256^2, Green: 256^1,  Blue: 1
        {
            get
            {
                Cam.get(Uvcsam.eCMD.WBGAIN_RED, out int R);
                Cam.get(Uvcsam.eCMD.WBGAIN_GREEN, out int G);
                Cam.get(Uvcsam.eCMD.WBGAIN_BLUE, out int B);

                return R * 256 * 256 + G * 256 + B;
            }
            // Unpacks the value byte by byte: 66051 gives B 3 and leaves 258, which gives G 2 and
            // leaves 1, which gives R 1. Bits above the lowest 24 are dropped by the last modulo.
            set
            {
                int B = value % 256;
                value /= 256;
                int G = value % 256;
                value /= 256;
                int R = value % 256;

                Cam.put(Uvcsam.eCMD.WBGAIN_RED, R);
                Cam.put(Uvcsam.eCMD.WBGAIN_GREEN, G);
                Cam.put(Uvcsam.eCMD.WBGAIN_BLUE, B);
            }
        }
        /// <summary>
        /// All gains at 1 give 65793; all gains at 255 give 16777215.
        /// </summary>
        public override int TemperatureMin => 1 * 256 * 256 + 1 * 256 + 1;
        public override int TemperatureMax => 255 * 256 * 256 + 255 * 256 + 255;
        /// <summary>
        /// Has no setter or initializer and is never assigned in this class.
        /// </summary>
        public override int TemperatureDef { get; }

        // Tint
        public override int Tint { get; set; }
        /// <summary>
        /// Tint and its bounds are plain stored values here; none of them reach the device.
        /// </summary>
        public override int TintMin { get; }
        public override int TintMax { get; }
        public override int TintDef { get; }

        // Power frequency
        public override PowerFreq PowerFrequency
        {
            // Goes through IntToPowerFreq and PowerFreqToInt, where 0, 1 and 2 stand for DC, 50 Hz
            // and 60 Hz.
            get { Cam.get(Uvcsam.eCMD.HZ, out int result); return IntToPowerFreq(result); }
            set => Cam.put(Uvcsam.eCMD.HZ, PowerFreqToInt(value));

            // Perhaps update resolutions too?
        }

        // Flip hor/ver
        public override bool IsFlippedH
        {
            get { Cam.get(Uvcsam.eCMD.HFLIP, out int result); return result != 0; }
            set => Cam.put(Uvcsam.eCMD.HFLIP, value ? 1 : 0);
        }
        public override bool IsFlippedV
        {
            get { Cam.get(Uvcsam.eCMD.VFLIP, out int result); return result != 0; }
            set => Cam.put(Uvcsam.eCMD.VFLIP, value ? 1 : 0);
        }

        /// <summary>
        /// The getter reads the current index from the device. The setter stops the stream, changes
        /// the resolution and starts again. On an open but stopped camera StopCam does nothing, so
        /// setting this also starts the stream.
        /// </summary>
        public override int LiveResolutionIdx
        {
            get
            {
                Cam.get(Uvcsam.eCMD.RES, out int val);
                return val;
            }
            set
            {
                StopCam();
                Cam.put(Uvcsam.eCMD.RES, value);
                StartCam();
            }
        }

        /// <summary>
        /// Kept here only; it is not sent to the device.
        /// </summary>
        public override int StillResolutionIdx
        {
            get;
            set;
        }

        // Automatically adjust the white balance of the image, once, while it is running.
        public override void AwbOnce()
        {
            // Do a new white balance automatically, once. Updates will be made to the Temperature property and such.

            Resolution res = LiveResolutions[LiveResolutionIdx];
            // Uses the same middle-quarter region as StartCam, written between the two AWB puts.
            int awb_height = res.Heigth / 4;
            int awb_top = (res.Heigth - awb_height) / 2;
            int awb_bottom = res.Heigth - awb_top;
            Cam.put(Uvcsam.eCMD.AWB, 2);
            Cam.put(Uvcsam.eCMD.AWB_ROILEFT, 0);
            Cam.put(Uvcsam.eCMD.AWB_ROITOP, awb_top);
            Cam.put(Uvcsam.eCMD.AWB_ROIRIGHT, res.Width);
            Cam.put(Uvcsam.eCMD.AWB_ROIBOTTOM, awb_bottom);

            Cam.put(Uvcsam.eCMD.AWB, 3);
        }
    }
}
