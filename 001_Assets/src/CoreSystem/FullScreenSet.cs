/*
 * Keeps the window size and frame-rate cap in line with two PlayerPrefs indices, one into a table
 * of 16:9 resolutions and one into a table of frame-rate caps. Check and CheckFps apply the saved
 * choices in the editor and in Windows builds, and CheckGL forces the smallest windowed size on
 * WebGL and Android. MaxFramerate sets nolimitemode so that those checks stop overwriting an
 * uncapped rate until ResetFramerate clears it.
 */
using UnityEngine;

namespace CoreSystem
{
    public class FullScreenSet
    {
        /// <summary>
        /// Width/height pairs. Index n gives ScreenSizeValue[n*2] by ScreenSizeValue[n*2+1], so
        /// windowSize must be 0 to 5; for example, 2 gives 1920x1080.
        /// </summary>
        public static readonly int[] ScreenSizeValue = {1280,720, 1600,900, 1920,1080, 2560,1440, 3200,1800, 3840,2160 };

        public static readonly int[] SetFps = { 30, 60, 480 };
        public static bool nolimitemode = false;

        public static int windowSize
        {
            get { return PlayerPrefs.GetInt("GameSystemWindowSize", 0); }
            set { PlayerPrefs.SetInt("GameSystemWindowSize", value); }
        }

        public static int targetFrameRate
        {
            // Index into SetFps, from 0 to 2; the default of 1 gives 60 fps.
            get { return PlayerPrefs.GetInt("GameSystemTargetFrameRate", 1); }
            set { PlayerPrefs.SetInt("GameSystemTargetFrameRate", value); }
        }

        /// <summary>
        /// Conditional: calls to this method are dropped unless one of the listed symbols is
        /// defined where it is called.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_WEBGL")]
        [System.Diagnostics.Conditional("UNITY_ANDROID")]
        public static void CheckGL()
		{
            Application.targetFrameRate = -1;
            if (Screen.currentResolution.width != ScreenSizeValue[0] || Screen.currentResolution.height != ScreenSizeValue[1])
            {
                Screen.SetResolution(ScreenSizeValue[0], ScreenSizeValue[1], false);
            }
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        [System.Diagnostics.Conditional("UNITY_STANDALONE_WIN")]
        public static void Check()
		{
            int j =0;
            j= windowSize;

            if (!nolimitemode)
            { 
                int i = targetFrameRate;
                if (Application.targetFrameRate != SetFps[i])
                {
                    Application.targetFrameRate = SetFps[i];
                } 
            }

            int w = ScreenSizeValue[j * 2];
            int h = ScreenSizeValue[j * 2 + 1];

            // If the monitor cannot hold the saved size, falls back to 1280x720 windowed. The
            // width test counts only when windowed, while the height test always counts.
            if ((!Screen.fullScreen && Screen.currentResolution.width < w) || Screen.currentResolution.height < h)
            {
                Screen.SetResolution(ScreenSizeValue[0], ScreenSizeValue[1], false);
                return;
            }
            if ((Screen.width != w) || (Screen.height != h))
            {
                Screen.SetResolution(w, h, Screen.fullScreen);
            }
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        [System.Diagnostics.Conditional("UNITY_STANDALONE_WIN")]
        public static void CheckFps()
        {
            if (!nolimitemode)
            {
                int i = targetFrameRate;
                if (Application.targetFrameRate != SetFps[i])
                {
                    Application.targetFrameRate = SetFps[i];
                }
            }
        }

        public static bool IsMinSize()
        {
            int w = ScreenSizeValue[0];
            int h = ScreenSizeValue[1];

            if (Screen.currentResolution.width < w || Screen.currentResolution.height < h)
            {
                return true; 
            }
            return false;
        }

        public static void ResetFramerate()
		{
            Application.targetFrameRate = SetFps[targetFrameRate];
            nolimitemode = false;
        }
        public static void MaxFramerate()
        {
            nolimitemode = true;
            Application.targetFrameRate =-1;
        }
    }
}
