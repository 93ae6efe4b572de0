/*
 * On-screen log overlay. Start creates the UILogText pool and subscribes to Unity's log stream,
 * whose errors, asserts and exceptions replace the debug text. Separately, Debug and Add place
 * pooled coloured lines under textVLayoutGo and keep at most maxLogTextNum of them by fading out
 * the oldest. The static isInit flag turns every entry point into a no-op until Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILog : MonoBehaviour
{
    //log
    public UnityEngine.UI.Text debug;
    public GameObject textVLayoutGo;

    private static UILog mInstance;
    public static UILog Instance { get { return mInstance; } }

    /// <summary>
    /// The same name must be used for CreatePool, GetPoolObj and UnUse.
    /// </summary>
    private string mUILogTextPoolName = PrefabName.UILogText.ToString() + "Pool";

    List<UILogText> mUILogTextList = new List<UILogText>();

    int maxLogTextNum = 10;
    static bool isInit;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        // The pool starts with 0 objects.
        PoolerManager.Instance.CreatePool(mUILogTextPoolName, PrefabManager .Instance.GetPrefab(PrefabName.UILogText),0);
        Application.logMessageReceived += OnDebugCallBackHandler;

        isInit = true;
    }

    void OnDestroy()
    {
        // Unsubscribing stops the static Application event from calling into a destroyed
        // component.
        Application.logMessageReceived -= OnDebugCallBackHandler;
    }

    private void OnDebugCallBackHandler(string condition, string stackTrace, UnityEngine.LogType type)
    {
        // Only Error, Assert and Exception reach the text, and each one replaces the previous
        // message instead of appending.
        if (type == UnityEngine.LogType.Log)
        {
            return;
        }
        if (type == UnityEngine.LogType.Warning)
        {
            return;
        }

        debug.text = "condition:" + condition + "\nstackTrace:" + stackTrace + "\ntype:" + type.ToString();
    }

    /// <summary>
    /// LogType here is the game's own enum, not UnityEngine.LogType. Lines are added only when
    /// Utility.IsEditor() is true, but the instance is still returned so calls can chain. Before
    /// Start has run, the result is null.
    /// </summary>
    public static UILog Debug(string msg, LogType type = LogType.INFO)
    {
        if (!isInit)
        {
            return null;
        }
        if (Utility.IsEditor())
        {
            mInstance.Add(msg, type);
        }
        return mInstance;
    }

    public UILog Add(string msg, LogType type = LogType.INFO)
    {
        if (!isInit)
        {
            return null;
        }
        // Trims before adding. For example, with 10 lines listed, the oldest leaves the list and
        // starts fading, and the new line brings the count back to 10.
        Remove();
        GameObject LogTextGo = PoolerManager.Instance.GetPoolObj(mUILogTextPoolName);
        // If the pool yields nothing, the message is dropped but chaining still works.
        if (LogTextGo == null)
        {
            return this;
        }
        LogTextGo.transform.SetParent(textVLayoutGo.transform);
        LogTextGo.transform.localScale = Vector3.one;
        mUILogTextList.Add(LogTextGo.GetComponent<UILogText>().ShowMsg(msg, type));

        return this;
    }

    void Remove()
    {
        if (mUILogTextList.Count >= maxLogTextNum)
        {
            // The trimmed line stays visible while it fades, because UnUse returns it to the pool
            // only after the tween.
            mUILogTextList[0].UnUse(mUILogTextPoolName);
            mUILogTextList.RemoveAt(0);
        }
    }

    public void _RemoveAll()
    {
        if (!isInit)
        {
            return;
        }
        debug.text = string.Empty;
        for (int i = 0; i < mUILogTextList.Count; i++)
        {
            // Immediate removal skips the fade, so the layout empties at once.
            mUILogTextList[i].UnUse(mUILogTextPoolName, true);
        }
        mUILogTextList.Clear();
    }

    public static void RemoveAll()
    {
        if (Instance)
        {
            Instance._RemoveAll();
        }
    }
}
