/*
 * A reusable confirm/cancel dialog. Callers chain Clear and Set to fill the title and message and
 * to attach at most one callback per button; the buttons named ConfirmBtn and CancelBtn then run
 * those callbacks. Each click calls the handlers one by one, so a handler can be skipped without
 * stopping the others.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITipWindow : MonoBehaviour
{
    public delegate void TipCallBack();

    public event TipCallBack onConfirmBtnClick;
    public event TipCallBack onCancelBtnClick;

    public Button[] btns;

    public Text titleText;

    public Text msgText;

    void Awake()
    {
        // Listeners are attached in Awake, so the buttons are wired before any caller runs Set.
        UITool.AddBtnsLisener(btns, OnBtnClick);
    }

    public UITipWindow Clear()
    {
        // Both texts are emptied and both callbacks set to null, so nothing from an earlier use of
        // the window remains.
        titleText.text = string.Empty;
        msgText.text = string.Empty;

        onConfirmBtnClick = null;
        onCancelBtnClick = null;

        return this;
    }

    public UITipWindow Set(string msg, string title = null, TipCallBack onConfirmBtnClick = null, TipCallBack onCancelBtnClick = null)
    {
        // A null or empty title falls back to the default window title.
        if (string.IsNullOrEmpty(title))
        {
            titleText.text = "提示窗口";
        }
        else
        {
            titleText.text = title;
        }

        msgText.text = msg;

        // Assignment replaces any earlier handlers instead of adding to them. Passing null leaves
        // that button with no action.
        this.onConfirmBtnClick = onConfirmBtnClick;
        this.onCancelBtnClick = onCancelBtnClick;

        return this;
    }

    void OnConfirmBtnClick()
    {
        if (onConfirmBtnClick != null)
        {
            // GetInvocationList returns a copy, so a handler that changes the callbacks does not
            // alter the calls made during this click.
            Delegate[] ds = onConfirmBtnClick.GetInvocationList();

            for (int i = 0; i < ds.Length; i++)
            {
                TipCallBack handler = ds[i] as TipCallBack;
                if (handler == null)
                    continue;

                // Skips handlers whose target prints as "null", which is how a destroyed Unity
                // object reports itself; a static method has no target.
                if (handler.Target != null && handler.Target.ToString() == "null")
                    continue;

                handler();
            }
        }
    }

    void OnCancelBtnClick()
    {
        if (onCancelBtnClick != null)
        {
            // Uses the same per-handler loop and destroyed-target check as the confirm path.
            Delegate[] ds = onCancelBtnClick.GetInvocationList();

            for (int i = 0; i < ds.Length; i++)
            {
                TipCallBack handler = ds[i] as TipCallBack;
                if (handler == null)
                    continue;

                if (handler.Target != null && handler.Target.ToString() == "null")
                    continue;

                handler();
            }
        }
    }

    void OnBtnClick(GameObject go)
    {
        // Routing is by GameObject name; clicks from any other button name are ignored.
        switch (go.name)
        {
            case "ConfirmBtn":
                OnConfirmBtnClick();
                break;
            case "CancelBtn":
                OnCancelBtnClick();
                break;
        }
    }
}
