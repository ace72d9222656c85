//	Stand-in for the camera vendor's SDK wrapper class libtoupcam, written from its caller
//	src/Cameras/ToupTek/XactMiiCam.cs. It simulates one camera that, while pushing, hands a
//	generated BGR24 frame to the data callback about ten times a second.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace libtoupcam
{
#pragma warning disable CS8981		// the lower-case class name is the one the caller uses
	public class libtoupcam
#pragma warning restore CS8981
	{
		public enum eEVENT : uint { EVENT_TEMPTINT, EVENT_CHROME, EVENT_IMAGE, EVENT_STILLIMAGE, EVENT_ERROR, EVENT_DISCONNECTED }

		public class ModelV2 { public string name = ""; }
		public struct DeviceV2 { public string id; public ModelV2 model; }
		public struct FrameInfoV3 { public uint width; public uint height; }

		public delegate void DelegateDataCallbackV4(IntPtr pData, ref FrameInfoV3 info, bool bSnap);
		public delegate void DelegateEventCallback(eEVENT nEvent);

		private const int E_INVALIDARG = unchecked((int)0x80070057);
		private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

		//	Live and still sizes are the same list; index 0 is the largest.
		private static readonly (int Width, int Height)[] Sizes = { (2592, 1944), (1280, 960) };
		private static readonly DeviceV2 Device = new DeviceV2 { id = "sim0", model = new ModelV2 { name = "Simulated Camera" } };

		//	One frame per size, made on first use and never freed; pData handed to the data callback
		//	points into it.
		private static readonly Dictionary<int, byte[]> Frames = new Dictionary<int, byte[]>();

		private DelegateDataCallbackV4? DataCallback;
		private DelegateEventCallback? EventCallback;
		private Thread? PushThread;
		private volatile bool Pushing;
		private int SnapSize = -1;				// still size index for the next frame, -1 for none
		private volatile int LastSize = -1;		// size index of the last pushed frame

		private uint Size;
		private int Temp = 6503, Tint = 1000;
		private bool AutoExpo = true;
		private ushort AutoExpoTarget = 120;
		private int Brightness, Contrast, Gamma = 100, Hue, Saturation = 128;
		private bool HFlip, VFlip;


		public static DeviceV2[] EnumV2() => new[] { Device };

		public static libtoupcam? Open(string camId) => camId == Device.id ? new libtoupcam() : null;

		public uint ResolutionNumber => (uint)Sizes.Length;
		public uint StillResolutionNumber => (uint)Sizes.Length;

		public bool get_Resolution(uint nResolutionIndex, out int pWidth, out int pHeight) => GetSize(nResolutionIndex, out pWidth, out pHeight);
		public bool get_StillResolution(uint nResolutionIndex, out int pWidth, out int pHeight) => GetSize(nResolutionIndex, out pWidth, out pHeight);

		public bool StartPushModeV4(DelegateDataCallbackV4 funData, DelegateEventCallback funEvent)
		{
			if (Pushing) return false;
			DataCallback = funData;
			EventCallback = funEvent;
			Pushing = true;
			PushThread = new Thread(Push) { IsBackground = true };
			PushThread.Start();
			return true;
		}

		public bool Stop()
		{
			Pushing = false;
			PushThread?.Join();
			PushThread = null;
			return true;
		}

		public void Close() { Stop(); }

		public bool Snap(uint nResolutionIndex)
		{
			if (! Pushing || nResolutionIndex >= Sizes.Length) return false;
			SnapSize = (int)nResolutionIndex;
			return true;
		}

		/// <summary>
		/// Copies the last pushed frame (live or still) as packed BGR24; a zero buffer only fills
		/// in the frame info.
		/// </summary>
		public int PullImageV3(IntPtr pImageData, int bStill, int bits, int rowPitch, out FrameInfoV3 pInfo)
		{
			pInfo = default;
			if (bits != 24 || rowPitch != 0) return E_INVALIDARG;
			int size = LastSize;
			if (size < 0) return E_UNEXPECTED;
			byte[] frame = Frame(size);
			var (w, h) = Sizes[size];
			pInfo = new FrameInfoV3 { width = (uint)w, height = (uint)h };
			if (pImageData != IntPtr.Zero) Marshal.Copy(frame, 0, pImageData, frame.Length);
			return 0;
		}

		//	The simulated sensor has no exposure or white balance to steer, so the regions are not kept.
		public bool put_AWBAuxRect(int X, int Y, int Width, int Height) => true;
		public bool put_AEAuxRect(int X, int Y, int Width, int Height) => true;

		/// <summary>
		/// The generated frame is neutral grey, so one white balance lands on the neutral
		/// temperature and tint; the result is reported with EVENT_TEMPTINT.
		/// </summary>
		public bool AwbOnce()
		{
			if (! Pushing) return false;
			Temp = 6503;
			Tint = 1000;
			EventCallback?.Invoke(eEVENT.EVENT_TEMPTINT);
			return true;
		}

		public bool get_TempTint(out int nTemp, out int nTint) { nTemp = Temp; nTint = Tint; return true; }
		public bool put_TempTint(int nTemp, int nTint) { Temp = nTemp; Tint = nTint; return true; }

		public bool get_AutoExpoEnable(out bool bAutoExposure) { bAutoExposure = AutoExpo; return true; }
		public bool put_AutoExpoEnable(bool bAutoExposure) { AutoExpo = bAutoExposure; return true; }

		public bool get_AutoExpoTarget(out ushort Target) { Target = AutoExpoTarget; return true; }
		public bool put_AutoExpoTarget(ushort Target) { AutoExpoTarget = Target; return true; }

		public bool get_Brightness(out int v) { v = Brightness; return true; }
		public bool put_Brightness(int v) { Brightness = v; return true; }

		public bool get_Contrast(out int v) { v = Contrast; return true; }
		public bool put_Contrast(int v) { Contrast = v; return true; }

		public bool get_Gamma(out int v) { v = Gamma; return true; }
		public bool put_Gamma(int v) { Gamma = v; return true; }

		public bool get_Hue(out int v) { v = Hue; return true; }
		public bool put_Hue(int v) { Hue = v; return true; }

		public bool get_Saturation(out int v) { v = Saturation; return true; }
		public bool put_Saturation(int v) { Saturation = v; return true; }

		//	The generated frame is symmetric, so flipping does not change it.
		public bool get_HFlip(out bool bHFlip) { bHFlip = HFlip; return true; }
		public bool put_HFlip(bool bHFlip) { HFlip = bHFlip; return true; }

		public bool get_VFlip(out bool bVFlip) { bVFlip = VFlip; return true; }
		public bool put_VFlip(bool bVFlip) { VFlip = bVFlip; return true; }

		public bool get_eSize(out uint nResolutionIndex) { nResolutionIndex = Size; return true; }
		public bool put_eSize(uint nResolutionIndex)
		{
			if (nResolutionIndex >= Sizes.Length) return false;
			Size = nResolutionIndex;
			return true;
		}


		private static bool GetSize(uint index, out int width, out int height)
		{
			(width, height) = index < Sizes.Length ? Sizes[index] : (0, 0);
			return index < Sizes.Length;
		}

		/// <summary>
		/// A light grey field with a darker diamond, like an indent, in the middle; pinned so
		/// its address can be handed out.
		/// </summary>
		private static byte[] Frame(int size)
		{
			lock (Frames)
			{
				if (Frames.TryGetValue(size, out var frame)) return frame;
				var (w, h) = Sizes[size];
				frame = GC.AllocateUninitializedArray<byte>(w * h * 3, pinned: true);
				frame.AsSpan().Fill(200);
				for (int y = 0; y < h; y++)
				{
					int half = h / 4 - Math.Abs(y - h / 2);
					if (half > 0) frame.AsSpan((y * w + w / 2 - half) * 3, half * 2 * 3).Fill(90);
				}
				Frames[size] = frame;
				return frame;
			}
		}

		private void Push()
		{
			while (Pushing)
			{
				int snap = Interlocked.Exchange(ref SnapSize, -1);
				int size = snap >= 0 ? snap : (int)Size;
				byte[] frame = Frame(size);
				LastSize = size;
				var (w, h) = Sizes[size];
				var info = new FrameInfoV3 { width = (uint)w, height = (uint)h };
				DataCallback!(Marshal.UnsafeAddrOfPinnedArrayElement(frame, 0), ref info, snap >= 0);
				Thread.Sleep(100);
			}
		}
	}
}
