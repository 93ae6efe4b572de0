/*
 * Root UI canvas and singleton. Awake sets up the CanvasScaler, and Start creates the main, menu
 * and log windows. Windows are found as children named after their prefab, or created from
 * PrefabManager and renamed to match, so later requests reuse the same child. A stack of window
 * objects lets ShowWindow hide the top window before pushing and showing a new one. PopWindow
 * hides the top and shows the one beneath. SetCanvasRenderMode switches between overlay and camera
 * rendering.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
public class UICanvas : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components can reach it from their Start.
    /// </summary>
    public static UICanvas Instance;
    [HideInInspector]
    public UIMain uiMain;
    [HideInInspector]
    public UIMenu uiMenu;

    public Transform text;
    private Stack<GameObject> mWindowStack = new Stack<GameObject>(); // 窗体栈

    void Awake()
    {
        Instance = this;
        // config
        CanvasScaler cs = GetComponent<CanvasScaler>();
        cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        cs.referenceResolution = new Vector2(Config.width, Config.height);
        cs.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        // Match 1 scales by height alone: a screen twice Config.height tall gives scale 2 whatever
        // its width.
        cs.matchWidthOrHeight = 1;
    }
    private void Start()
    {
        uiMain = AddWindow(PrefabName.UIMain).GetComponent<UIMain>();
        uiMenu = AddWindow(PrefabName.UIMenu).GetComponent<UIMenu>();
        AddWindow(PrefabName.UILog);
        // 提示词在顶层
        text.SetAsLastSibling();
    }
    /// <summary>
    /// 设置canvas渲染模式: 1为overlay, 2为camera模式(必须传入camera), 3为清空相机
    /// </summary>
    /// <param name="type"></param>
    /// <param name="camera"></param>
    public void SetCanvasRenderMode(int type, Camera camera = null)
    {
        // Mode 3 only clears the camera and leaves renderMode unchanged; any other number does
        // nothing.
        Canvas canvas = GetComponent<Canvas>();
        switch (type)
        {
            case 1:
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                break;
            case 2:
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = camera;
                break;
            case 3:
                canvas.worldCamera = null;
                break;
            default:
                break;
        }
    }

    Transform InstantiateWindow(string windowName)
    {
        Transform go_Window = null;
        GameObject prefab = PrefabManager.Instance.GetPrefab(windowName);
        if (prefab != null)
        {
            GameObject go = GameObject.Instantiate(prefab);
            go.transform.SetParent(this.transform);
            // Instantiate adds "(Clone)" to the name, so renaming is what lets transform.Find
            // locate this window later.
            go.name = windowName;
            RectTransform goRectTransform = go.GetComponent<RectTransform>();
            if (goRectTransform != null)
            {
                // Only the top-right edge is reset to the parent's edge; offsetMin keeps the
                // prefab's value.
                goRectTransform.offsetMax = Vector2.zero;
                goRectTransform.localScale = Vector3.one;
            }
            go_Window = go.transform;
        }
        else
        {
            Debug.Log("获取预制资源失败 : " + windowName);
            Debug.Log("请检测是否有在 PrefabManager 引用该资源 : " + windowName);
        }
        return go_Window;
    }
    /// <summary>
    /// 压入窗口
    /// </summary>
    public UICanvas ShowWindow(PrefabName PrefabName)
    {
        string windowName = PrefabName.ToString();
        Transform win = this.transform.Find(windowName);
        // 如果没有就实例化窗口
        if (win == null)
        {
            win = InstantiateWindow(windowName);
        }
        // 如果实例化成功
        if (win != null)
        {
            // 压入栈
            SetTopWindowActive(false);
            // The old top is hidden, then the new window is pushed and shown, so only the top of
            // the stack stays active.
            mWindowStack.Push(win.gameObject);
            SetTopWindowActive(true);
        }
        else
        {
            Debug.LogError("获取对象失败,实例化对象失败 : " + windowName);
        }
        return this;
    }
    /// <summary>
    /// 弹出窗口
    /// </summary>
    public UICanvas PopWindow()
    {
        if (mWindowStack.Count > 0)
        {
            // The popped window is hidden and the one below is shown again; an empty stack is left
            // as it is.
            SetTopWindowActive(false);
            // 弹出并且隐藏当前窗口
            mWindowStack.Pop();
            SetTopWindowActive(true);
        }
        return this;
    }
    /// <summary>
    /// 弹出所有窗口
    /// </summary>
    public UICanvas PopAllWindow()
    {
        if (mWindowStack.Count > 0)
        {
            // 隐藏当前窗口
            SetTopWindowActive(false);
            // Only the top needs hiding, since ShowWindow hid each lower entry when something was
            // pushed over it.
            mWindowStack.Clear();
        }
        return this;
    }
    /// <summary>
    /// 设置顶部窗口激活状态
    /// </summary>
    UICanvas SetTopWindowActive(bool active)
    {
        if (mWindowStack.Count != 0)
        {
            // 激活 or 失效
            GameObject top = mWindowStack.Peek();
            top.SetActive(active);
        }
        return this;
    }

    public UICanvas Tip(string msg)
    {
        return this;
    }

    public UICanvas Window(string type, string msg)
    {
        AlertWindow().NoticeWindow();
        return this;
    }

    public UITipWindow TipWindow()
    {
        string windowName = PrefabName.UITipWindow.ToString();
        Transform window = this.transform.Find(windowName);
        if (window == null)
        {
            window = InstantiateWindow(windowName);
        }
        else
        {
            window.gameObject.SetActive(true);
        }
        UITipWindow win = window.GetComponent<UITipWindow>();
        // Cleared before returning, so each caller starts from an empty tip window, new or reused.
        win.Clear();
        return win;
    }
    public UICanvas NoticeWindow()
    {
        return this;
    }

    public UICanvas AlertWindow()
    {
        return this;
    }

    /// <summary>
    /// Unlike ShowWindow this leaves the stack alone, so windows made here are not hidden by stack
    /// changes.
    /// </summary>
    public Transform AddWindow(PrefabName prefabName)
    {
        string windowName = prefabName.ToString();
        Transform win = this.transform.Find(windowName);
        // 如果没有就实例化窗口
        if (win == null)
        {
            win = InstantiateWindow(windowName);
        }
        // 如果已经有了,就显示
        else
        {
            win.gameObject.SetActive(true);
        }
        return win;
    }
    /// <summary>
    /// 获取UI组件
    /// </summary>
    public T GetUIComponent<T>() where T : UnityEngine.Object
    {
        // Returns the first match on the canvas or its active children; inactive windows are
        // skipped, so this gives null for a hidden window.
        return GetComponentInChildren<T>();
    }
    /// <summary>
    /// 获取分辨率
    /// </summary>
    /// <returns></returns>
    public Vector2 GetResolution()
    {
        // For the root canvas, sizeDelta is its size in canvas units; with height matching, the
        // height equals Config.height and the width follows the aspect ratio.
        return GetComponent<RectTransform>().sizeDelta;
    }
    /// <summary>
    /// 获取缩放值
    /// </summary>
    /// <returns></returns>
    public Vector3 GetScale()
    {
        // The root canvas scale is the factor the CanvasScaler applied, for example 2 on a screen
        // twice the reference height.
        return this.transform.localScale;
    }
}
