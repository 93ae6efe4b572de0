// View of scene Load: the loading screen whose script loads the managers and pools, then scene
// Game, and fades out with its "Loaded" state. GameManager is made by GameManager.Instance.
using UnityEngine;
using UnityEngine.UI;

public static class LoadScene
{
    public static void Build()
    {
        // Load.AddHighlightingRenderer adds its effect to Camera.main while this scene is up.
        Views.Child<Camera>(null, "Main Camera").tag = "MainCamera";

        // Load keeps its own object over the scene change (DontDestroyOnLoad), so the screen is
        // one root: the canvas, its animator and the script.
        GameObject root = WorldViews.RootCanvas("Load");
        Load load = root.AddComponent<Load>();
        // "Loaded" ends with the event that shows the menu and destroys the screen.
        load.animator = PoolViews.AddAnimator(root,
            new AnimationClip("Loading", 1f, true),
            new AnimationClip("Loaded", 1f, new AnimationEvent { functionName = "OnCompleteAni", time = 1f }));
        // The menu pauses the game (timeScale 0) as soon as the canvas is made, so the screen
        // animates on unscaled time.
        load.animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        Image bg = CanvasViews.UI<Image>(root, "Bg");
        CanvasViews.Stretch(bg.gameObject);
        Image logo = CanvasViews.UI<Image>(root, "Logo");
        Image loadBar = CanvasViews.UI<Image>(root, "LoadBar");
        load.loadBarFore = CanvasViews.UI<Image>(loadBar.gameObject, "LoadBarFore");
        load.images = new Image[] { bg, logo, loadBar, load.loadBarFore };
        load.tip = CanvasViews.UI<Text>(root, "Tip");
    }
}
