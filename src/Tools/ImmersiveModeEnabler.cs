/*
 * Hides the Android system bars through JNI: gets the Unity player's current activity, then its
 * window and decor view, and passes ImmersiveFlags to setSystemUiVisibility. Relies on the Android
 * Java runtime, so it is for Android builds.
 */
using UnityEngine;

namespace Planet.Tools
{
    public static class ImmersiveModeEnabler
    {
        // View.SYSTEM_UI_FLAG_: LAYOUT_STABLE | LAYOUT_HIDE_NAVIGATION | LAYOUT_FULLSCREEN | HIDE_NAVIGATION | FULLSCREEN | IMMERSIVE_STICKY
        private const int ImmersiveFlags = 0x100 | 0x200 | 0x400 | 0x2 | 0x4 | 0x1000;

        public static void HideNavigationBar()
        {
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var window = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getWindow");
                window.Call<AndroidJavaObject>("getDecorView").Call("setSystemUiVisibility", ImmersiveFlags);
            }
        }
    }
}
