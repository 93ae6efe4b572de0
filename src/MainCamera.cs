/*
 * Gives static access to one scene camera. Awake stores the instance in a static field, and static
 * methods use it to reach the shock-wave filter, the highlighting renderer, the scene light, the
 * earth material and the animator. LightTween sets the scene light, ambient light, fog colour and
 * earth colour according to gameTimes. It applies the values for 1 at once and animates 2 to 5
 * over duration. All static calls need Awake to have run first.
 */
using UnityEngine;
using DG.Tweening;

public class MainCamera : MonoBehaviour
{
    public CameraFilterPack_Distortion_ShockWave shockWave;
    public Material earthMat;
    public Light sceneLight;
    public HighlightingSystem.HighlightingRenderer highlighting;
    public Animator animator;

    /// <summary>
    /// Set by the most recent Awake; the static members read it, so they throw a null reference
    /// before any MainCamera has woken.
    /// </summary>
    private static MainCamera instance;
    private static bool isInit = false;
    /// <summary>
    /// Static, so it outlasts this component; it holds the gameTimes last handled by LightTween and
    /// starts at 0, so a first call with any nonzero gameTimes applies.
    /// </summary>
    private static int preGametimes = 0;

    public static bool blurAndGlowActive;

    /// <summary>
    /// Length in seconds of each DOTween tween started by LightTween.
    /// </summary>
    private float duration = 3f;

    void Awake()
    {
        instance = this;
        isInit = true;
    }

    public static void ShockWave()
    {
        // Only enables the filter component; nothing here disables it.
        instance.shockWave.enabled = true;
    }

    public static HighlightingSystem.HighlightingRenderer GetHighlighting()
    {
        return instance.highlighting;
    }

    public static void LightTween()
    {
        // Repeated calls for the same gameTimes return early, so running tweens are not restarted
        // on every call.
        if(preGametimes == UserData.gameInfo.gameTimes)
        {
            return;
        }
        // Recorded before the switch, so a value with no case is still marked as handled and
        // leaves the scene unchanged.
        preGametimes = UserData.gameInfo.gameTimes;
        switch (UserData.gameInfo.gameTimes)
        {
            case 1:
                {
                    // The first gameTimes sets every value at once with no tween, so returning to
                    // 1 from a later value jumps instead of fading.
                    instance.sceneLight.color = Utility.HexToColor("FF4F00FF");
                    instance.sceneLight.transform.localPosition = new Vector3(0, 3, 0);
                    instance.sceneLight.range = 14;
                    instance.sceneLight.intensity = 10;
                    RenderSettings.ambientLight = Utility.HexToColor("49221EFF");
                    RenderSettings.fogColor = Utility.HexToColor("1D2363FF");
                    instance.earthMat.color = Utility.HexToColor("924726FF");
                    instance.animator.Play("隐藏Glow11",0);
                }
                break;
            case 2:
                {
                    // From gameTimes 2 onward, each property tweens from its current value over
                    // duration; light range and the RenderSettings colours are animated with
                    // DOTween.To using getter and setter lambdas.
                    instance.sceneLight.DOColor(Utility.HexToColor("FFFAE8FF"), instance.duration);
                    instance.sceneLight.transform.DOLocalMove(new Vector3(0, 6, 0), instance.duration);
                    DOTween.To(() => { return instance.sceneLight.range; }, x => instance.sceneLight.range = x, 80, instance.duration);
                    instance.sceneLight.DOIntensity(1.5f, instance.duration);
                    DOTween.To(() => RenderSettings.ambientLight, x => RenderSettings.ambientLight = x, Utility.HexToColor("EEC17CFF"), instance.duration);
                    DOTween.To(() => RenderSettings.fogColor, x => RenderSettings.fogColor = x, Utility.HexToColor("F2BDB7FF"), instance.duration);
                    instance.earthMat.DOColor(Utility.HexToColor("E5D1B4FF"), instance.duration);
                    instance.animator.Play("隐藏Glow11", 0);
                }
                break;
            case 3:
                {
                    instance.sceneLight.DOColor(Utility.HexToColor("BCFFE0FF"), instance.duration);
                    instance.sceneLight.transform.DOLocalMove(new Vector3(0, 6.7f, 0), instance.duration);
                    DOTween.To(() => { return instance.sceneLight.range; }, x => instance.sceneLight.range = x, 14, instance.duration);
                    instance.sceneLight.DOIntensity(10f, instance.duration);
                    DOTween.To(() => RenderSettings.ambientLight, x => RenderSettings.ambientLight = x, Utility.HexToColor("C0F9FBFF"), instance.duration);
                    DOTween.To(() => RenderSettings.fogColor, x => RenderSettings.fogColor = x, Utility.HexToColor("0698FFFF"), instance.duration);
                    instance.earthMat.DOColor(Utility.HexToColor("B2E5D4FF"), instance.duration);
                    instance.animator.Play("隐藏Glow11", 0);
                }
                break;
            case 4:
                {
                    instance.sceneLight.DOColor(Utility.HexToColor("FFDD92FF"), instance.duration);
                    instance.sceneLight.transform.DOLocalMove(new Vector3(0, 8.77f, 0), instance.duration);
                    DOTween.To(() => { return instance.sceneLight.range; }, x => instance.sceneLight.range = x, 16.6f, instance.duration);
                    instance.sceneLight.DOIntensity(10, instance.duration);
                    DOTween.To(() => RenderSettings.ambientLight, x => RenderSettings.ambientLight = x, Utility.HexToColor("B581DBFF"), instance.duration);
                    DOTween.To(() => RenderSettings.fogColor, x => RenderSettings.fogColor = x, Utility.HexToColor("FFB8EEFF"), instance.duration);
                    instance.earthMat.DOColor(Utility.HexToColor("F8C76FFF"), instance.duration);
                    instance.animator.Play("隐藏Glow11", 0);
                }
                break;
            case 5:
                {
                    instance.sceneLight.DOColor(Utility.HexToColor("AEC0EAFF"), instance.duration);
                    instance.sceneLight.transform.DOLocalMove(new Vector3(0, 8.7f, 0), instance.duration);
                    DOTween.To(() => { return instance.sceneLight.range; }, x => instance.sceneLight.range = x, 25f, instance.duration);
                    instance.sceneLight.DOIntensity(20f, instance.duration);
                    DOTween.To(() => RenderSettings.ambientLight, x => RenderSettings.ambientLight = x, Utility.HexToColor("1C315CFF"), instance.duration);
                    DOTween.To(() => RenderSettings.fogColor, x => RenderSettings.fogColor = x, Utility.HexToColor("01050DFF"), instance.duration);
                    instance.earthMat.DOColor(Utility.HexToColor("0E2872FF"), instance.duration);
                    // Only the fifth gameTimes plays the show-glow state on layer 0; every other
                    // case plays the hide-glow state.
                    instance.animator.Play("显示Glow11", 0);
                }
                break;
        }
    }
}
