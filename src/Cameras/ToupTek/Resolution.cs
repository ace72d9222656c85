/*
 * Holds one indexed resolution; Label formats it as width x height, e.g. Width 2592 and Heigth
 * 1944 give "2592x1944".
 */
using System;

namespace Xact.Cameras.ToupTek
{
    public class Resolution
    {
        public int Index { get; set; }
        public int Width { get; set; }
        public int Heigth { get; set; }
        public string Label
        {
            get
            {
                return $"{Width}x{Heigth}";
            }
        }
    }
}
