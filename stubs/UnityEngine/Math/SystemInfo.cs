// Stand-in for Unity's UnityEngine.SystemInfo and UnityEngine.Rendering.GraphicsDeviceType (not the real engine):
// the operating system comes from the real OS; there is no GPU, so the graphics device is Unity's "Null" device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem =>
            RuntimeInformation.OSDescription + " " + (Environment.Is64BitOperatingSystem ? "64bit" : "32bit");

        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static string graphicsDeviceName => "Null Device";
        // megabytes
        public static int graphicsMemorySize => 0;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4,
    }
}
