// Stand-in for Unity's UnityEngine.Screen, Resolution and ScreenOrientation (not the real engine): plain settable
// window/display state. SetResolution changes the window size and full-screen flag; currentResolution is the display's mode.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        AutoRotation = 5,
    }

    public static class Screen
    {
        // The host may change these (a window size, a display mode) before the game starts.
        internal static int s_Width = 1280;
        internal static int s_Height = 720;
        internal static Resolution s_Display = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width => s_Width;
        public static int height => s_Height;

        // The display's mode (full screen is a borderless window, so the display mode does not change).
        public static Resolution currentResolution => s_Display;

        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = Math.Max(1, width);
            s_Height = Math.Max(1, height);
            fullScreen = fullscreen;
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
