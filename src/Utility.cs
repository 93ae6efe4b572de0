/*
 * Static helpers for time, method timing, texture scaling, conversion between world, screen and UI
 * coordinates, resource loading, colour and hex text, and parsing vectors and quaternions from
 * text. The methods are independent of each other. Several use Camera.main and the current screen
 * size, so they need a main camera in the scene.
 */
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using UnityEngine;
using UnityEngine.Events;

public static class Utility {
    /// <summary>
    /// The Unix epoch converted with the current time zone, so it can be subtracted from the local
    /// DateTime.Now.
    /// </summary>
    private static DateTime mStartTime = TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1, 0, 0, 0, 0));

    // 返回的时间单位为秒(s)
    public static long GetNowTime(bool isReturnMS = false) {
        // Ticks are 100 ns each, so dividing by 10000 gives milliseconds and dividing by 1000 more
        // gives whole seconds. For example, 15000000 ticks give 1500 ms or 1 s.
        if (isReturnMS) {
            return (DateTime.Now.Ticks - mStartTime.Ticks) / 10000;
        }
        return (DateTime.Now.Ticks - mStartTime.Ticks) / 10000 / 1000;
    }

    // 返回的时间单位为秒(s)
    public static float GetNowGameTime(bool isReturnMS = false) {
        // Time.time counts seconds since the game started and follows Time.timeScale; the
        // millisecond form keeps the fraction.
        if (isReturnMS) {
            return Time.time * 1000;
        }
        return Time.time;
    }

    // 计算函数运行时间
    public static void GetMethodExpendMS(UnityAction action) {
        // Prints whole milliseconds. If the action throws, nothing is printed.
        Stopwatch sw = new Stopwatch();
        sw.Start();
        action();
        sw.Stop();
        MonoBehaviour.print(string.Format("total: {0} ms", sw.ElapsedMilliseconds));
        sw = null;
    }
    // 计算函数运行时间
    public static void GetMethodExpendMS<T0>(UnityAction<T0> action, T0 arg0) {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        action(arg0);
        sw.Stop();
        MonoBehaviour.print(string.Format("total: {0} ms", sw.ElapsedMilliseconds));
        sw = null;
    }
    // 计算函数运行时间
    public static void GetMethodExpendMS<T0, T1>(UnityAction<T0, T1> action, T0 arg0, T1 arg1) {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        action(arg0, arg1);
        sw.Stop();
        MonoBehaviour.print(string.Format("total: {0} ms", sw.ElapsedMilliseconds));
        sw = null;
    }

    // 缩放贴图
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
        // Samples the source bilinearly at u = j / width and v = i / height, so a width of 4 reads
        // u at 0, 0.25, 0.5 and 0.75. The source must be readable, and the result has no mipmaps.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        for (int i = 0; i < result.height; ++i) {
            for (int j = 0; j < result.width; ++j) {
                Color newColor = source.GetPixelBilinear((float)j / result.width, (float)i / result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        // Apply uploads the pixels set above so the texture can be rendered.
        result.Apply();
        return result;
    }

    // 将三维点投影在UI平面上
    public static Vector3 WorldToUIPoint(Canvas canvas, Transform worldGo) {
        // Goes through screen space: the main camera gives the screen point, the canvas camera
        // turns it back into a world point, and z comes from the canvas anchoredPosition3D. The
        // canvas therefore needs a worldCamera.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(worldGo.position);
        Vector3 worldpoint = canvas.worldCamera.ScreenToWorldPoint(screenPoint);
        return new Vector3(worldpoint.x, worldpoint.y, canvas.GetComponent<RectTransform>().anchoredPosition3D.z);
    }

    // 获取屏幕点的UI平面点
    public static Vector2 GetScreenPointToLocalPointInRectangle() {
        Vector2 mousePos = Vector2.zero;
        // Looks up the object named "Canvas" on every call, and returns Vector2.zero when the
        // mouse point cannot be mapped.
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, new Vector2(Input.mousePosition.x, Input.mousePosition.y), canvas.worldCamera, out mousePos)) {
            Debug.Log(mousePos);
        }
        return mousePos;
    }

    // 查找资源
    public static T Load<T>(string path) where T : UnityEngine.Object {
        // Returns null, after logging the path, when nothing loads or the asset is not a T.
        T resource = Resources.Load(path) as T;

        if (resource == null) {
            Debug.Log("没有在Resources文件夹中找到路径为:" + path + "的文件");
            return resource;
        }
        return resource;
    }

    // 平台是手机
    public static bool IsTouchDevice() {
        return Application.platform == RuntimePlatform.Android ||
        Application.platform == RuntimePlatform.IPhonePlayer;
    }

    // 手势点转世界坐标
    public static Vector3 WorldCoordinateForGesturePoint(Vector3 gesturePoint) {
        // Places the point 10 units in front of the main camera.
        Vector3 vec3 = new Vector3(gesturePoint.x, gesturePoint.y, 10);
        return Camera.main.ScreenToWorldPoint(vec3);
    }

    public static Vector3 WorldToScreenPoint(Vector3 worldPoint) {
        Vector3 v = Camera.main.WorldToScreenPoint(worldPoint);
        Vector2 v2 = new Vector2(Screen.width, Screen.height);
        // Moves the origin to the screen centre and drops depth. On a 1920 by 1080 screen, a point
        // at (960, 540) gives (0, 0).
        return new Vector2(v.x - v2.x * 0.5f, v.y - v2.y * 0.5f);
    }

    public static Vector2 ClampPointToRect(Vector2 point, Rect rect) {
        // Each axis is clamped separately to the rect's min and max.
        return new Vector2(Mathf.Clamp(point.x, rect.min.x, rect.max.x), Mathf.Clamp(point.y, rect.min.y, rect.max.y));
    }

    //首字母大写
    public static string ToUpper0(this string s) {
        // s needs at least one character; a null or empty string throws.
        if (s.Length == 1)
            return s[0].ToString().ToUpper();
        return s[0].ToString().ToUpper() + s.Substring(1, s.Length - 1);
    }

    // 是编辑器
    public static bool IsEditor() {
        // Always returns false.
        bool isEditor = false;
        return isEditor;
    }

    // Color转换16进制字符串
    public static string ColorToHex(Color color) {
        // Each channel is scaled to 0..255 and written as two hex digits in RGBA order, with no
        // leading #. Opaque red gives FF0000FF.
        int r = Mathf.RoundToInt(color.r * 255.0f);
        int g = Mathf.RoundToInt(color.g * 255.0f);
        int b = Mathf.RoundToInt(color.b * 255.0f);
        int a = Mathf.RoundToInt(color.a * 255.0f);
        return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
    }

    // 16进制字符串转Color
    public static Color HexToColor(string hex) {
        // Expects at least eight hex digits in RGBA order with no leading #, which is the layout
        // ColorToHex writes.
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte ba = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        float r = br / 255f;
        float g = bg / 255f;
        float b = bb / 255f;
        float a = ba / 255f;
        return new Color(r, g, b, a);
    }

    // 单独设置Color的A值
    public static Color SetColorA(this Color color, float a) {
        // Color is a struct, so the caller's value is left unchanged and the changed copy is
        // returned.
        color.a = a;
        return color;
    }

    // 字符串转为四元数, 传入(-0.5,-0.5,-0.5,-0.5) 返回 Quaternion(-0.5,-0.5,-0.5,-0.5)
    public static Quaternion StringToQuaternion(string s) {
        if (string.IsNullOrEmpty(s)) {
            return Quaternion.identity;
        }
        // The first and last characters are dropped as brackets without being checked. float.Parse
        // follows the current culture, and fewer than four parts throw.
        string[] str = s.Substring(1, s.Length - 2).Split(',');
        return new Quaternion(float.Parse(str[0]), float.Parse(str[1]), float.Parse(str[2]), float.Parse(str[3]));
    }

    // 字符串转为向量3, 传入(1,2,3) 返回 Vector3(1,2,3)
    public static Vector3 StringToVector3(string s) {
        if (string.IsNullOrEmpty(s)) {
            return Vector3.zero;
        }
        // Same layout as StringToQuaternion but with three parts; any extra parts are ignored.
        string[] xyz = s.Substring(1, s.Length - 2).Split(',');
        return new Vector3(float.Parse(xyz[0]), float.Parse(xyz[1]), float.Parse(xyz[2]));
    }

    // 字符串转为浮点类型, 传入"" 返回 0
    public static float StringToFloat(string s) {
        // Null or empty text gives 0; any other text must parse, or float.Parse throws.
        if (string.IsNullOrEmpty(s)) {
            return 0;
        }
        return float.Parse(s);
    }

    // 浮点类型扩大1000倍, 传入1.2356789f, 返回 1235
    public static int FloatToInt_1000(float f) {
        // The cast truncates toward zero, so -1.2356789f gives -1235.
        return (int)(f * 1000);
    }

    // 浮点类型缩小1000倍, 传入1235, 返回 1.235f
    public static float Int_1000ToFloat(int i) {
        return i / 1000f;
    }

    // 移动指定坐标的y坐标的值
    public static Vector3 MoveY(Vector3 pos, float targetY) {
        pos.y = targetY;
        return pos;
    }

    // 交换
    public static void Swap<T>(ref T a, ref T b) {
        T temp;
        temp = a; a = b; b = temp;
    }

    // 给富文本添加color标签
    public static string AddRichStr_Color(string str, string colorHex) {
        // Null text or a null colour gives an empty string. colorHex is written after a #, so
        // ColorToHex output fits directly.
        if (str == null) return string.Empty;
        if (colorHex == null) return string.Empty;
        return string.Format("<color=#{0}>{1}</color>", colorHex, str);
    }
}
