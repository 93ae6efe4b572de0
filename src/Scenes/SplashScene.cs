// View of scene Splash: the logo screen whose script picks the next scene.
using UnityEngine;
using UnityEngine.UI;

public static class SplashScene
{
    public static void Build()
    {
        Views.Child<Camera>(null, "Main Camera").tag = "MainCamera";
        GameObject canvas = Views.Child(null, "Canvas");
        Views.Child<Image>(canvas, "Logo");
        Views.Child<Splash>(null, "Splash");
    }
}
