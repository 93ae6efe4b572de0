// Part of the views: the listeners a Unity prefab keeps wired in the inspector (persistent calls
// of a Button's onClick or a Slider's onValueChanged to a public method by name). Runtime listeners
// are not copied by Instantiate, so a prefab root carries this list and wires each call on the copy.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class ViewCalls : MonoBehaviour
{
    public Component[] controls = new Component[0];
    public Component[] targets = new Component[0];
    public string[] methods = new string[0];

    void Awake()
    {
        for (int i = 0; i < controls.Length; i++)
        {
            Wire(controls[i], targets[i], methods[i]);
        }
    }

    /// <summary>
    /// Adds a call of target.method to control's event; used by the view builders on the asset.
    /// </summary>
    public void Add(Component control, Component target, string method)
    {
        int n = controls.Length;
        System.Array.Resize(ref controls, n + 1);
        System.Array.Resize(ref targets, n + 1);
        System.Array.Resize(ref methods, n + 1);
        controls[n] = control;
        targets[n] = target;
        methods[n] = method;
    }

    static void Wire(Component control, Component target, string method)
    {
        MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
        // As a persistent call, a method without parameters ignores the event's value.
        bool takesValue = info.GetParameters().Length == 1;
        Button button = control as Button;
        Slider slider = control as Slider;
        if (button != null)
        {
            button.onClick.AddListener(() => info.Invoke(target, null));
        }
        else if (slider != null)
        {
            slider.onValueChanged.AddListener(v => info.Invoke(target, takesValue ? new object[] { v } : null));
        }
    }
}
