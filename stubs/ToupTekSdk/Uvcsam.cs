// Stand-in for the camera vendor's SDK wrapper class Uvcsam, written from its caller
// src/Cameras/ToupTek/XactUvcsam.cs. No UVC device is simulated: Enum finds none, open
// returns null, and the instance members only report failure.
using System;

public class Uvcsam
{
    public enum eCMD : uint
    {
        RES = 1, FORMAT, AWB, AWB_ROILEFT, AWB_ROITOP, AWB_ROIRIGHT, AWB_ROIBOTTOM,
        AE_ONOFF, AE_TARGET, AE_ROILEFT, AE_ROITOP, AE_ROIRIGHT, AE_ROIBOTTOM,
        WBGAIN_RED, WBGAIN_GREEN, WBGAIN_BLUE, BRIGHTNESS, CONTRAST, GAMMA, HUE, SATURATION,
        SHARPNESS, HFLIP, VFLIP, FFC, HZ
    }

    [Flags]
    public enum eEVENT : uint { IMAGE = 0x1, DISCONNECT = 0x2, ERROR = 0x4 }

    public struct Device { public string displayname; public string id; }

    public delegate void DelegateCALLBACK(eEVENT nEvent);

    private const int E_UNEXPECTED = unchecked((int)0x8000FFFF);

    public static Device[] Enum() => Array.Empty<Device>();

    public static Uvcsam? open(string camId) => null;

    public int start(IntPtr pFrameBuffer, DelegateCALLBACK funCallback) => E_UNEXPECTED;
    public int put(eCMD nId, int val) => E_UNEXPECTED;
    public int get(eCMD nId, out int pVal) { pVal = 0; return E_UNEXPECTED; }
    public int range(eCMD nId, out int pMin, out int pMax, out int pDef) { pMin = pMax = pDef = 0; return E_UNEXPECTED; }
    public int pull(IntPtr pFrameBuffer) => E_UNEXPECTED;
    public void close() { }
}
