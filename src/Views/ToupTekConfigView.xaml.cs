/*
 * Shows and edits the settings of the main camera when that camera is a ToupTekCamera. Each button
 * handler first checks the camera's type and does nothing for other cameras. Edits go straight
 * into the camera's CamConfig; Save stores it through MiiCamConfigService, Revert reloads it from
 * there, and Load Defaults resets it in memory without saving.
 */
using AppView;
using Xact.Cameras;
using Xact.Cameras.ToupTek;
using Xact.Models;
using Xact.Services;

namespace Xact.Views
{
    public partial class ToupTekConfigView : System.Windows.Controls.UserControl, IXactMasterView
    {
        public ToupTekConfigView()
        {
            DataContext = this;
            InitializeComponent();
        }

        private void AwbOnceButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CameraFactory.Instance.MainCamera is ToupTekCamera)
                (CameraFactory.Instance.MainCamera as ToupTekCamera).AwbOnce();
        }

        private void SaveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CameraFactory.Instance.MainCamera is ToupTekCamera)
            {
                ServiceFactory.MiiCamConfigService.Save((CameraFactory.Instance.MainCamera as ToupTekCamera).CamConfig);
                XactToast.NewToast(XactToastType.INFO, Properties.StaticText.StaticText.ToupcamConfigViewSaved, false);
            }
        }

        private void LoadDefaultsButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CameraFactory.Instance.MainCamera is ToupTekCamera)
            {
                ToupTekCamera cam = (CameraFactory.Instance.MainCamera as ToupTekCamera);
                // The switches take the defaults registered in ToupTekConfig's property metadata,
                // while the numeric settings take the default values the config object itself
                // holds.
                cam.CamConfig.IsAutoExpEnabled = (bool)ToupTekConfig.IsAutoExpEnabledProperty.DefaultMetadata.DefaultValue;
                cam.CamConfig.IsFlippedVertically = (bool)ToupTekConfig.IsFlippedVerticallyProperty.DefaultMetadata.DefaultValue;
                cam.CamConfig.IsFlippedHorizontally = (bool)ToupTekConfig.IsFlippedHorizontallyProperty.DefaultMetadata.DefaultValue;
                cam.CamConfig.AutoExpTarget = cam.CamConfig.AutoExpTargetDef;
                cam.CamConfig.Brightness = cam.CamConfig.BrightnessDef;
                cam.CamConfig.Contrast = cam.CamConfig.ContrastDef;
                cam.CamConfig.Gamma = cam.CamConfig.GammaDef;
                cam.CamConfig.Hue = cam.CamConfig.HueDef;
                cam.CamConfig.Saturation = cam.CamConfig.SaturationDef;
                cam.CamConfig.Temperature = cam.CamConfig.TemperatureDef;
                cam.CamConfig.Tint = cam.CamConfig.TintDef;
            }
        }

        /// <summary>
        /// Starts the main camera without the type check the handlers use, so it runs for any
        /// camera kind.
        /// </summary>
        public virtual void Activate()
        {
            CameraFactory.Instance.MainCamera.IsRunning = true;
        }

        private void RevertChangesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CameraFactory.Instance.MainCamera is ToupTekCamera)
                ServiceFactory.MiiCamConfigService.Reload((CameraFactory.Instance.MainCamera as ToupTekCamera).CamConfig);
        }
    }
}
