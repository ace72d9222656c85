/*
 * Abstract base for cameras of this family: it adds to XactCam a set of overridable image
 * settings, most paired with Min, Max and Def values, plus resolution lists, flip, power-frequency
 * and one-shot white balance. The base bodies are plain auto-properties or a no-op, so a camera
 * that overrides nothing still works but reports fixed defaults. CamConfig is a WPF dependency
 * property, so the XactCam chain must be a DependencyObject.
 */
using System.Collections.Generic;
using System.Windows;

using Xact.Models;

namespace Xact.Cameras.ToupTek
{
	public abstract class ToupTekCamera : XactCam
	{
		public virtual string DeviceName { get; set; }

		/// <summary>
		/// Get-only auto-properties here are never assigned, so each returns false or 0 until a
		/// derived class overrides it.
		/// </summary>
		public virtual bool HasAutoWhiteBalance { get; }
		public virtual bool IsAutoExpoEnabled { get; set; }
		public virtual int  AutoExpTarget     { get; set; }
		public virtual int  AutoExpTargetMin  { get; }
		public virtual int  AutoExpTargetMax  { get; }
		public virtual int  AutoExpTargetDef  { get; }

		public virtual int  Brightness    { get; set; }
		public virtual int  BrightnessMin { get; }
		public virtual int  BrightnessMax { get; }
		public virtual int  BrightnessDef { get; }

		public virtual int  Contrast    { get; set; }
		public virtual int  ContrastMin { get; }
		public virtual int  ContrastMax { get; }
		public virtual int  ContrastDef { get; }

		public virtual int  Gamma    { get; set; }
		public virtual int  GammaMin { get; }
		public virtual int  GammaMax { get; }
		public virtual int  GammaDef { get; }

		public virtual int  Hue    { get; set; }
		public virtual int  HueMin { get; }
		public virtual int  HueMax { get; }
		public virtual int  HueDef { get; }

		public virtual int  Saturation    { get; set; }
		public virtual int  SaturationMin { get; }
		public virtual int  SaturationMax { get; }
		public virtual int  SaturationDef { get; }

		public virtual int  Temperature    { get; set; }
		public virtual int  TemperatureMin { get; }
		public virtual int  TemperatureMax { get; }
		public virtual int  TemperatureDef { get; }

		public virtual int  Tint    { get; set; }
		public virtual int  TintMin { get; }
		public virtual int  TintMax { get; }
		public virtual int  TintDef { get; }

		/// <summary>
		/// Calling this on a camera that does not override it does nothing and raises no error.
		/// </summary>
		public virtual void AwbOnce()
		{
			//	NOP; deriving classes are expected to override this method
		}

		public virtual int  LiveResolutionIdx { get; set; }
		public virtual int  StillResolutionIdx { get; set; }
		public virtual bool IsFlippedH { get; set; }
		public virtual bool IsFlippedV { get; set; }
		public virtual PowerFreq PowerFrequency { get; set; }

		public virtual List<Resolution> LiveResolutions { get; set; }
		public virtual List<Resolution> StillResolutions { get; set; }

		/// <summary>
		/// The registered name must match the CLR wrapper's name for bindings to resolve; the
		/// default is null.
		/// </summary>
		public static readonly DependencyProperty CamConfigProperty = DependencyProperty.Register("CamConfig", typeof(ToupTekConfig), typeof(ToupTekCamera), new PropertyMetadata(null));

		/// <summary>
		/// Reads before any assignment return null, and values set through bindings skip this
		/// wrapper, so logic added here would not run for them.
		/// </summary>
		public ToupTekConfig CamConfig { get { return (ToupTekConfig)GetValue(CamConfigProperty); } set { SetValue(CamConfigProperty, value); } }
	}
}
