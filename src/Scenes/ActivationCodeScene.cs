// View of scene ActivationCode: the code field, its button and the tip text.
using UnityEngine;
using UnityEngine.UI;

public static class ActivationCodeScene
{
    /// <summary>
    /// Builds the scene in code: a camera tagged MainCamera (the tag Camera.main looks for), then a
    /// canvas holding the title and the ActivationCode script. The script's field, button and tip
    /// text are wired to canvas children whose names player commands use, e.g. type CodeField or
    /// click ActiveBtn.
    /// </summary>
    public static void Build()
    {
        Views.Child<Camera>(null, "Main Camera").tag = "MainCamera";
        GameObject canvas = Views.Child(null, "Canvas");
        Views.Child<Text>(canvas, "Title").text = "请输入激活码";
        ActivationCode code = Views.Child<ActivationCode>(canvas, "ActivationCode");
        code.field = Views.Child<InputField>(canvas, "CodeField");
        code.button = Views.Child<Button>(canvas, "ActiveBtn");
        Views.Child<Text>(code.button.gameObject, "Text").text = "激活";
        code.tipText = Views.Child<Text>(canvas, "TipText");
    }
}
