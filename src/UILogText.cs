/*
 * A single pooled log line. ShowMsg sets its text and a colour chosen by the game's LogType, and
 * UnUse either returns it to the named pool at once or first fades it out with a 3-second DOTween
 * fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UILogText : MonoBehaviour
{
    private Text mLogText;

    void Awake()
    {
        mLogText = GetComponent<Text>();
    }

    public UILogText ShowMsg(string msg, LogType type)
    {
        // All these colours have alpha 1, which undoes the fade from a previous UnUse when the
        // object is reused.
        mLogText.color = GetTextColor(type);
        mLogText.text = msg;
        return this;
    }

    Color GetTextColor(LogType type)
    {
        switch (type)
        {
            case LogType.DEBUG: return Color.green;
            case LogType.INFO: return Color.white;
            case LogType.WARNING: return Color.yellow;
            case LogType.ERROR: return Color.red;
            // Unlisted levels fall back to white.
            default:return Color.white;
        }
    }

    public UILogText UnUse(string poolName, bool isImmediatelyRemove = false)
    {
        if (isImmediatelyRemove)
        {
            mLogText.text = string.Empty;
            PoolerManager.Instance.PutPoolObj(poolName, gameObject);
            return this;
        }

        // Clearing the text and returning the object to the pool happen in OnComplete, after alpha
        // reaches 0.
        mLogText.DOFade(0, 3).SetEase(Ease.InQuad).OnComplete(
            new DG.Tweening.TweenCallback(
                () =>
                {
                    mLogText.text = string.Empty;
                    PoolerManager.Instance.PutPoolObj(poolName, gameObject);
                }));

        return this;
    }
}
