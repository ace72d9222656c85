/*
 * Stores a camera's settings as WPF dependency properties and mirrors them onto a ToupTekCamera
 * once one is attached. Until then each adjustable value (exposure, colour, flips, resolutions) is
 * only stored. Assigning Camera copies the device's name and resolution lists, picks the saved
 * resolution indices, pushes every stored value to the device and reads back its Min/Max/Def
 * ranges. From then on, each adjustable property's change callback forwards new values straight to
 * the camera, so a bound UI edit reaches it. The Min, Max and Def properties have no callbacks and
 * are filled only from the camera.
 */
using Xact.Cameras.ToupTek;
using System.Collections.ObjectModel;
using System.Windows;

namespace Xact.Models
{
    public class ToupTekConfig : XactModel
    {
        #region Properties
        /// <summary>
        /// The Camera setter fills this with the device's live resolutions, and LiveResolution is
        /// picked from it by LiveResolutionIdx.
        /// </summary>
        public static readonly DependencyProperty LiveResolutionsProperty =
               DependencyProperty.Register(
                   nameof(LiveResolutions),
                   typeof(ObservableCollection<Resolution>),
                   typeof(ToupTekConfig), new PropertyMetadata(new ObservableCollection<Resolution>()));

        /// <summary>
        /// The Camera setter fills this with the device's still resolutions, and StillResolution is
        /// picked from it by StillResolutionIdx.
        /// </summary>
        public static readonly DependencyProperty StillResolutionsProperty =
               DependencyProperty.Register(
                   nameof(StillResolutions),
                   typeof(ObservableCollection<Resolution>),
                   typeof(ToupTekConfig), new PropertyMetadata(new ObservableCollection<Resolution>()));

        public static readonly DependencyProperty LabelProperty =
               DependencyProperty.Register(
                   nameof(Label),
                   typeof(string),
                   typeof(ToupTekConfig), new PropertyMetadata(""));

        /// <summary>
        /// The Camera setter overwrites this with the camera's own name, so any earlier value lasts
        /// only until a camera is attached.
        /// </summary>
        public static readonly DependencyProperty DeviceNameProperty =
              DependencyProperty.Register(
                  nameof(DeviceName),
                  typeof(string),
                  typeof(ToupTekConfig), new PropertyMetadata(""));

        /// <summary>
        /// Copied from the camera on attach. It has no change callback, so setting it here changes
        /// nothing on the device.
        /// </summary>
        public static readonly DependencyProperty HasAutoWhiteBalanceProperty =
       DependencyProperty.Register(
           nameof(HasAutoWhiteBalance),
           typeof(bool),
           typeof(ToupTekConfig), new PropertyMetadata(false));

        /// <summary>
        /// No default is given, so it starts null. Its callback records the chosen item's Index and
        /// forwards it when a camera is attached.
        /// </summary>
        public static readonly DependencyProperty LiveResolutionProperty =
              DependencyProperty.Register(
                  nameof(LiveResolution),
                  typeof(Resolution),
                  typeof(ToupTekConfig), new PropertyMetadata(OnLiveResolutionChanged));

        public static readonly DependencyProperty StillResolutionProperty =
              DependencyProperty.Register(
                  nameof(StillResolution),
                  typeof(Resolution),
                  typeof(ToupTekConfig), new PropertyMetadata(OnStillResolutionChanged));

        /// <summary>
        /// Like every adjustable setting below, its callback forwards the new value only when a
        /// camera is attached; otherwise the value waits for the Camera setter to push it.
        /// </summary>
        public static readonly DependencyProperty IsAutoExpEnabledProperty =
       DependencyProperty.Register(
           nameof(IsAutoExpEnabled),
           typeof(bool),
           typeof(ToupTekConfig), new PropertyMetadata(false, OnIsAutoExpEnabledChanged));

        /// <summary>
        /// The 120 default, like the non-zero defaults of Temperature, Tint, Saturation and Gamma,
        /// is what the Camera setter pushes unless the value was changed before attach.
        /// </summary>
        public static readonly DependencyProperty AutoExpTargetProperty =
       DependencyProperty.Register(
           nameof(AutoExpTarget),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(120, OnAutoExpTargetChanged));

        /// <summary>
        /// Each setting's Min, Max and Def trio stays 0 until the Camera setter copies the device's
        /// values. Nothing in this class clamps AutoExpTarget to them.
        /// </summary>
        public static readonly DependencyProperty AutoExpTargetMinProperty =
       DependencyProperty.Register(
           nameof(AutoExpTargetMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty AutoExpTargetMaxProperty =
       DependencyProperty.Register(
           nameof(AutoExpTargetMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty AutoExpTargetDefProperty =
       DependencyProperty.Register(
           nameof(AutoExpTargetDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        /// <summary>
        /// Defaults to false, so the Camera setter pushes an unflipped image unless this was set
        /// before attach.
        /// </summary>
        public static readonly DependencyProperty IsFlippedVerticallyProperty =
       DependencyProperty.Register(
           nameof(IsFlippedVertically),
           typeof(bool),
           typeof(ToupTekConfig), new PropertyMetadata(false, OnIsFlippedVerticallyChanged));

        public static readonly DependencyProperty IsFlippedHorizontallyProperty =
       DependencyProperty.Register(
           nameof(IsFlippedHorizontally),
           typeof(bool),
           typeof(ToupTekConfig), new PropertyMetadata(false, OnIsFlippedHorizontallyChanged));

        /// <summary>
        /// Same callback pattern as AutoExpTarget; the device's own range arrives later through
        /// TemperatureMin, TemperatureMax and TemperatureDef.
        /// </summary>
        public static readonly DependencyProperty TemperatureProperty =
       DependencyProperty.Register(
           nameof(Temperature),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(6503, OnTemperatureChanged));

        public static readonly DependencyProperty TemperatureMinProperty =
       DependencyProperty.Register(
           nameof(TemperatureMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty TemperatureMaxProperty =
       DependencyProperty.Register(
           nameof(TemperatureMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty TemperatureDefProperty =
       DependencyProperty.Register(
           nameof(TemperatureDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty TintProperty =
       DependencyProperty.Register(
           nameof(Tint),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(1000, OnTintChanged));

        public static readonly DependencyProperty TintMinProperty =
       DependencyProperty.Register(
           nameof(TintMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty TintMaxProperty =
       DependencyProperty.Register(
           nameof(TintMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty TintDefProperty =
       DependencyProperty.Register(
           nameof(TintDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));
        /// <summary>
        /// Contrast, Hue and Brightness default to 0, and that 0 is pushed to the camera on attach
        /// if they were never changed.
        /// </summary>
        public static readonly DependencyProperty ContrastProperty =
       DependencyProperty.Register(
           nameof(Contrast),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0, OnContrastChanged));

        public static readonly DependencyProperty ContrastMinProperty =
       DependencyProperty.Register(
           nameof(ContrastMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty ContrastMaxProperty =
       DependencyProperty.Register(
           nameof(ContrastMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty ContrastDefProperty =
       DependencyProperty.Register(
           nameof(ContrastDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty HueProperty =
       DependencyProperty.Register(
           nameof(Hue),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0, OnHueChanged));

        public static readonly DependencyProperty HueMinProperty =
       DependencyProperty.Register(
           nameof(HueMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty HueMaxProperty =
       DependencyProperty.Register(
           nameof(HueMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty HueDefProperty =
       DependencyProperty.Register(
           nameof(HueDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty SaturationProperty =
       DependencyProperty.Register(
           nameof(Saturation),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(128, OnSaturationChanged));

        public static readonly DependencyProperty SaturationMinProperty =
       DependencyProperty.Register(
           nameof(SaturationMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty SaturationMaxProperty =
       DependencyProperty.Register(
           nameof(SaturationMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty SaturationDefProperty =
       DependencyProperty.Register(
           nameof(SaturationDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty BrightnessProperty =
       DependencyProperty.Register(
           nameof(Brightness),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0, OnBrightnessChanged));

        public static readonly DependencyProperty BrightnessMinProperty =
       DependencyProperty.Register(
           nameof(BrightnessMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty BrightnessMaxProperty =
       DependencyProperty.Register(
           nameof(BrightnessMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty BrightnessDefProperty =
       DependencyProperty.Register(
           nameof(BrightnessDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty GammaProperty =
       DependencyProperty.Register(
           nameof(Gamma),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(100, OnGammaChanged));

        public static readonly DependencyProperty GammaMinProperty =
       DependencyProperty.Register(
           nameof(GammaMin),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty GammaMaxProperty =
       DependencyProperty.Register(
           nameof(GammaMax),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        public static readonly DependencyProperty GammaDefProperty =
       DependencyProperty.Register(
           nameof(GammaDef),
           typeof(int),
           typeof(ToupTekConfig), new PropertyMetadata(0));

        /// <summary>
        /// These are plain CLR properties, not dependency properties, so bindings get no change
        /// notice. The value -1 means no resolution has been chosen yet. They keep the saved choice
        /// across camera attaches, and the resolution callbacks refresh them from Resolution.Index.
        /// </summary>
        public int LiveResolutionIdx { get; set; } = -1;
        public int StillResolutionIdx { get; set; } = -1;

        /// <summary>
        /// Backing field for Camera. It stays null until a camera is assigned, and every change
        /// callback checks it before touching the device.
        /// </summary>
        private ToupTekCamera _Camera = null;
        #endregion Properties

        /// <summary>
        /// Each config gets lists of its own: the collection given as the properties' default is a
        /// single instance that every config would share.
        /// </summary>
        public ToupTekConfig()
        {
            LiveResolutions = new ObservableCollection<Resolution>();
            StillResolutions = new ObservableCollection<Resolution>();
        }


        public ObservableCollection<Resolution> LiveResolutions
        {
            get {
                return (ObservableCollection<Resolution>)GetValue(LiveResolutionsProperty);
            }
            set {
                SetValue(LiveResolutionsProperty, value);
            }
        }

        public ObservableCollection<Resolution> StillResolutions
        {
            get {
                return (ObservableCollection<Resolution>)GetValue(StillResolutionsProperty);
            }
            set {
                SetValue(StillResolutionsProperty, value);
            }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string DeviceName
        {
            get { return (string)GetValue(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        /// <summary>
        /// Attaching a camera runs a fixed sequence: lists and indices first, then the chosen
        /// resolutions, then stored settings out to the device, then ranges back in.
        /// </summary>
        internal ToupTekCamera Camera
        {
            get => _Camera;
            set
            {
                // The field is set before anything else because the LiveResolution and
                // StillResolution assignments below fire callbacks that read Camera to forward the
                // index.
                _Camera = value;
                DeviceName = _Camera.DeviceName;
                // The existing collection is emptied and refilled in place rather than replaced,
                // so anything bound to it sees the Clear and Add notifications.
                LiveResolutions.Clear();
                foreach (var item in _Camera.LiveResolutions)
                    LiveResolutions.Add(item);
                StillResolutions.Clear();
                foreach (var item in _Camera.StillResolutions)
                    StillResolutions.Add(item);
                // A saved index is kept only if the new device has more entries than it. For
                // example, a saved index of 3 with 2 live resolutions (Count 2 <= 3), or the unset
                // -1, falls back to 0.
                if ((-1 == LiveResolutionIdx) || (LiveResolutions.Count <= LiveResolutionIdx))
                    LiveResolutionIdx = 0;
                if ((-1 == StillResolutionIdx) || (StillResolutions.Count <= StillResolutionIdx))
                    StillResolutionIdx = 0;
                {
                    // Assigning the item raises OnLiveResolutionChanged, which stores the item's
                    // Index back into the saved index and sends it to the camera. If the value
                    // equals the current one, WPF raises no change and nothing is sent from this
                    // line.
                    LiveResolution = LiveResolutions[LiveResolutionIdx];
                    StillResolution = StillResolutions[StillResolutionIdx];

                    // Stored settings are pushed by direct assignment here, not through the
                    // callbacks, so values set before attach reach the camera now. They go out
                    // before the ranges below are read, so they are not checked against those
                    // ranges.
                    Camera.IsAutoExpoEnabled = IsAutoExpEnabled;
                    Camera.AutoExpTarget = AutoExpTarget;

                    Camera.Brightness = Brightness;
                    Camera.Contrast = Contrast;
                    Camera.Gamma = Gamma;
                    Camera.Hue = Hue;
                    Camera.Saturation = Saturation;
                    Camera.Temperature = Temperature;
                    Camera.Tint = Tint;
                    Camera.IsFlippedV = IsFlippedVertically;
                    Camera.IsFlippedH = IsFlippedHorizontally;

                    // From here the flow reverses: capabilities and Min/Max/Def ranges are read
                    // from the camera into the config for the UI to bind against.
                    HasAutoWhiteBalance = Camera.HasAutoWhiteBalance;

                    AutoExpTargetMin = Camera.AutoExpTargetMin;
                    AutoExpTargetMax = Camera.AutoExpTargetMax;
                    AutoExpTargetDef = Camera.AutoExpTargetDef;

                    BrightnessMin = Camera.BrightnessMin;
                    BrightnessMax = Camera.BrightnessMax;
                    BrightnessDef = Camera.BrightnessDef;

                    ContrastMin = Camera.ContrastMin;
                    ContrastMax = Camera.ContrastMax;
                    ContrastDef = Camera.ContrastDef;

                    GammaMin = Camera.GammaMin;
                    GammaMax = Camera.GammaMax;
                    GammaDef = Camera.GammaDef;

                    HueMin = Camera.HueMin;
                    HueMax = Camera.HueMax;
                    HueDef = Camera.HueDef;

                    SaturationMin = Camera.SaturationMin;
                    SaturationMax = Camera.SaturationMax;
                    SaturationDef = Camera.SaturationDef;

                    TemperatureMin = Camera.TemperatureMin;
                    TemperatureMax = Camera.TemperatureMax;
                    TemperatureDef = Camera.TemperatureDef;

                    TintMin = Camera.TintMin;
                    TintMax = Camera.TintMax;
                    TintDef = Camera.TintDef;
                }
            }
        }

        public bool HasAutoWhiteBalance
        {
            get { return (bool)GetValue(HasAutoWhiteBalanceProperty); }
            set { SetValue(HasAutoWhiteBalanceProperty, value); }
        }
        /// <summary>
        /// A null selection returns early and keeps the previous LiveResolutionIdx. Otherwise the
        /// item's own Index, not its position in LiveResolutions, becomes the saved index, and it
        /// is forwarded when a camera is attached.
        /// </summary>
        private static void OnLiveResolutionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null == CameraConfig.LiveResolution)
                return;
            CameraConfig.LiveResolutionIdx = CameraConfig.LiveResolution.Index;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.LiveResolutionIdx = CameraConfig.LiveResolutionIdx;
        }
        public Resolution LiveResolution
        {
            get {
                return (Resolution)GetValue(LiveResolutionProperty);
            }
            set {
                SetValue(LiveResolutionProperty, value);
            }
        }

        /// <summary>
        /// Same as the live case: a null selection leaves StillResolutionIdx alone, and otherwise
        /// the item's Index is saved and forwarded to an attached camera.
        /// </summary>
        private static void OnStillResolutionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null == CameraConfig.StillResolution)
                return;
            CameraConfig.StillResolutionIdx = CameraConfig.StillResolution.Index;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.StillResolutionIdx = CameraConfig.StillResolutionIdx;
        }

        public Resolution StillResolution
        {
            get {
                return (Resolution)GetValue(StillResolutionProperty);
            }
            set {
                SetValue(StillResolutionProperty, value);
            }
        }

        /// <summary>
        /// Forwards the new flag to the camera's IsAutoExpoEnabled. With no camera, the value only
        /// stays in the property until the Camera setter pushes it.
        /// </summary>
        private static void OnIsAutoExpEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.IsAutoExpoEnabled = CameraConfig.IsAutoExpEnabled;
        }
        public bool IsAutoExpEnabled
        {
            get => (bool)GetValue(IsAutoExpEnabledProperty);
            set => SetValue(IsAutoExpEnabledProperty, value);
        }

        /// <summary>
        /// Reads the property again rather than e.NewValue; inside the callback both hold the same
        /// new value.
        /// </summary>
        private static void OnAutoExpTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.AutoExpTarget = CameraConfig.AutoExpTarget;
        }
        public int AutoExpTarget
        {
            get => (int)GetValue(AutoExpTargetProperty);
            set => SetValue(AutoExpTargetProperty, value);
        }

        /// <summary>
        /// Filled only by the Camera setter. It is exposed so the UI can bound an AutoExpTarget
        /// editor to the device's range.
        /// </summary>
        public int AutoExpTargetMin
        {
            get { return (int)GetValue(AutoExpTargetMinProperty); }
            set { SetValue(AutoExpTargetMinProperty, value); }
        }

        public int AutoExpTargetMax
        {
            get { return (int)GetValue(AutoExpTargetMaxProperty); }
            set { SetValue(AutoExpTargetMaxProperty, value); }
        }

        public int AutoExpTargetDef
        {
            get { return (int)GetValue(AutoExpTargetDefProperty); }
            set { SetValue(AutoExpTargetDefProperty, value); }
        }

        /// <summary>
        /// Forwards to the camera's IsFlippedV when one is attached.
        /// </summary>
        private static void OnIsFlippedVerticallyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.IsFlippedV = CameraConfig.IsFlippedVertically;
        }
        public bool IsFlippedVertically
        {
            get => (bool)GetValue(IsFlippedVerticallyProperty);
            set => SetValue(IsFlippedVerticallyProperty, value);
        }

        /// <summary>
        /// Forwards to the camera's IsFlippedH when one is attached.
        /// </summary>
        private static void OnIsFlippedHorizontallyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.IsFlippedH = CameraConfig.IsFlippedHorizontally;
        }
        public bool IsFlippedHorizontally
        {
            get => (bool)GetValue(IsFlippedHorizontallyProperty);
            set => SetValue(IsFlippedHorizontallyProperty, value);
        }

        /// <summary>
        /// Sends the new Temperature to an attached camera. Without one, it is applied at the next
        /// Camera assignment.
        /// </summary>
        private static void OnTemperatureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.Temperature = CameraConfig.Temperature;
        }
        public int Temperature
        {
            get => (int)GetValue(TemperatureProperty);
            set => SetValue(TemperatureProperty, value);
        }

        public int TemperatureMin
        {
            get { return (int)GetValue(TemperatureMinProperty); }
            set { SetValue(TemperatureMinProperty, value); }
        }

        public int TemperatureMax
        {
            get { return (int)GetValue(TemperatureMaxProperty); }
            set { SetValue(TemperatureMaxProperty, value); }
        }

        /// <summary>
        /// Holds the camera's reported default. The config never copies it into Temperature, so the
        /// user's value is kept.
        /// </summary>
        public int TemperatureDef
        {
            get { return (int)GetValue(TemperatureDefProperty); }
            set { SetValue(TemperatureDefProperty, value); }
        }

        /// <summary>
        /// Sends the new Tint to an attached camera. Without one, it is applied at the next Camera
        /// assignment.
        /// </summary>
        private static void OnTintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.Tint = CameraConfig.Tint;
        }
        public int Tint
        {
            get => (int)GetValue(TintProperty);
            set => SetValue(TintProperty, value);
        }

        public int TintMin
        {
            get { return (int)GetValue(TintMinProperty); }
            set { SetValue(TintMinProperty, value); }
        }

        public int TintMax
        {
            get { return (int)GetValue(TintMaxProperty); }
            set { SetValue(TintMaxProperty, value); }
        }

        public int TintDef
        {
            get { return (int)GetValue(TintDefProperty); }
            set { SetValue(TintDefProperty, value); }
        }

        /// <summary>
        /// Sends the new Contrast to an attached camera. Without one, it is applied at the next
        /// Camera assignment.
        /// </summary>
        private static void OnContrastChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.Contrast = CameraConfig.Contrast;
        }
        public int Contrast
        {
            get { return (int)GetValue(ContrastProperty); }
            set { SetValue(ContrastProperty, value); }
        }

        public int ContrastMin
        {
            get { return (int)GetValue(ContrastMinProperty); }
            set { SetValue(ContrastMinProperty, value); }
        }

        public int ContrastMax
        {
            get { return (int)GetValue(ContrastMaxProperty); }
            set { SetValue(ContrastMaxProperty, value); }
        }

        public int ContrastDef
        {
            get { return (int)GetValue(ContrastDefProperty); }
            set { SetValue(ContrastDefProperty, value); }
        }

        /// <summary>
        /// Sends the new Hue to an attached camera. Without one, it is applied at the next Camera
        /// assignment.
        /// </summary>
        private static void OnHueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.Hue = CameraConfig.Hue;
        }
        public int Hue
        {
            get { return (int)GetValue(HueProperty); }
            set { SetValue(HueProperty, value); }
        }

        public int HueMin
        {
            get { return (int)GetValue(HueMinProperty); }
            set { SetValue(HueMinProperty, value); }
        }

        public int HueMax
        {
            get { return (int)GetValue(HueMaxProperty); }
            set { SetValue(HueMaxProperty, value); }
        }

        public int HueDef
        {
            get { return (int)GetValue(HueDefProperty); }
            set { SetValue(HueDefProperty, value); }
        }

        /// <summary>
        /// Sends the new Saturation to an attached camera. Without one, it is applied at the next
        /// Camera assignment.
        /// </summary>
        private static void OnSaturationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var config = d as ToupTekConfig;
            if (null != config.Camera)
                config.Camera.Saturation = config.Saturation;
        }
        public int Saturation
        {
            get { return (int)GetValue(SaturationProperty); }
            set { SetValue(SaturationProperty, value); }
        }

        public int SaturationMin
        {
            get { return (int)GetValue(SaturationMinProperty); }
            set { SetValue(SaturationMinProperty, value); }
        }

        public int SaturationMax
        {
            get { return (int)GetValue(SaturationMaxProperty); }
            set { SetValue(SaturationMaxProperty, value); }
        }

        public int SaturationDef
        {
            get { return (int)GetValue(SaturationDefProperty); }
            set { SetValue(SaturationDefProperty, value); }
        }

        /// <summary>
        /// Sends the new Brightness to an attached camera. Without one, it is applied at the next
        /// Camera assignment.
        /// </summary>
        private static void OnBrightnessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var config = d as ToupTekConfig;
            if (null != config.Camera)
                config.Camera.Brightness = config.Brightness;
        }
        public int Brightness
        {
            get { return (int)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        public int BrightnessMin
        {
            get { return (int)GetValue(BrightnessMinProperty); }
            set { SetValue(BrightnessMinProperty, value); }
        }

        public int BrightnessMax
        {
            get { return (int)GetValue(BrightnessMaxProperty); }
            set { SetValue(BrightnessMaxProperty, value); }
        }

        public int BrightnessDef
        {
            get { return (int)GetValue(BrightnessDefProperty); }
            set { SetValue(BrightnessDefProperty, value); }
        }

        /// <summary>
        /// This is the last forwarding callback. Like the others, it runs only when the effective
        /// value actually changes, so setting Gamma to its current value sends nothing.
        /// </summary>
        private static void OnGammaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var CameraConfig = d as ToupTekConfig;
            if (null != CameraConfig.Camera)
                CameraConfig.Camera.Gamma = CameraConfig.Gamma;
        }
        public int Gamma
        {
            get { return (int)GetValue(GammaProperty); }
            set { SetValue(GammaProperty, value); }
        }

        public int GammaMin
        {
            get { return (int)GetValue(GammaMinProperty); }
            set { SetValue(GammaMinProperty, value); }
        }

        public int GammaMax
        {
            get { return (int)GetValue(GammaMaxProperty); }
            set { SetValue(GammaMaxProperty, value); }
        }
        /// <summary>
        /// Like the other Def properties, it is informational only, copied from the camera on
        /// attach and never applied.
        /// </summary>
        public int GammaDef
        {
            get { return (int)GetValue(GammaDefProperty); }
            set { SetValue(GammaDefProperty, value); }
        }
    }
}
