/*
 * Static helpers that attach callbacks to Unity UI events: button clicks, toggle value changes and
 * scroll position changes. Each single-component method wraps the callback in a closure that
 * passes the component's own GameObject, plus the toggle's new value or the scroll rect's
 * position. The array and GameObject overloads apply this to each element, or to each matching
 * component on the object and its children. Listeners only accumulate here.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITool
{
	// selectable types button and iamge(toggle)
	/// <summary>
	/// Adds the button lisener nonpara call back.
	/// </summary>
	/// <param name="btn">Button.</param>
	/// <param name="onBtnClickCallBack">On button click call back.</param>
	public static void AddBtnLisener (Button btn, Action<GameObject> onBtnClickCallBack)
	{
		// A null callback is tolerated, because it is checked at click time. No reference to this
		// anonymous delegate is kept, so RemoveListener cannot target it later.
		btn.onClick.AddListener (delegate {
			if (onBtnClickCallBack != null)
				onBtnClickCallBack (btn.gameObject);
		});
	}

	public static void AddBtnsLisener (Button[] btns, Action<GameObject> onBtnClickCallBack)
	{
		for (int i = 0; i < btns.Length; i++) {
			AddBtnLisener (btns [i], onBtnClickCallBack);
		}
	}

	public static void AddBtnsLisener (GameObject uiGo, Action<GameObject> onBtnClickCallBack, bool includeInactive = false)
	{
		// With includeInactive false, buttons on inactive objects are not given the listener.
		Button[] btns = uiGo.GetComponentsInChildren<Button> (includeInactive);
		for (int i = 0; i < btns.Length; i++) {
			AddBtnLisener (btns [i], onBtnClickCallBack);
		}
	}

	/// <summary>
	/// Adds the toggle lisener.
	/// </summary>
	/// <param name="tog">Toggle.</param>
	/// <param name="onTogClickCallBack">On tog click call back.</param>
	public static void AddTogLisener (Toggle tog, Action<GameObject, bool> onTogClickCallBack)
	{
		// isChanged holds the toggle's new isOn value, not whether the value changed.
		tog.onValueChanged.AddListener (delegate(bool isChanged) {
			if (onTogClickCallBack != null)
				onTogClickCallBack (tog.gameObject, isChanged);
		});
	}

	/// <summary>
	/// Adds the togs lisener
	/// </summary>
	/// <param name="togs">Togs.</param>
	/// <param name="onTogClickCallBack">On tog click call back.</param>
	public static void AddTogsLisener (Toggle[] togs, Action<GameObject, bool> onTogClickCallBack)
	{
		for (int i = 0; i < togs.Length; i++) {
			AddTogLisener (togs [i], onTogClickCallBack);
		}
	}

	public static void AddTogsLisener (GameObject uiGo, Action<GameObject, bool> onTogClickCallBack, bool includeInactive = false)
	{
		Toggle[] togs = uiGo.GetComponentsInChildren<Toggle> (includeInactive);
		for (int i = 0; i < togs.Length; i++) {
			AddTogLisener (togs [i], onTogClickCallBack);
		}
	}

	public static void AddSrtListener (ScrollRect srt, Action<GameObject, Vector2> onValueChangedCallBack)
	{
		// vector2 is the normalized scroll position, with each axis running from 0 to 1.
		srt.onValueChanged.AddListener (delegate(Vector2 vector2) {
			if (onValueChangedCallBack != null)
				onValueChangedCallBack (srt.gameObject, vector2);
		});
	}

	public static void AddSrtsListener (ScrollRect[] srts, Action<GameObject, Vector2> onValueChangedCallBack)
	{
		for (int i = 0; i < srts.Length; i++) {
			AddSrtListener (srts [i], onValueChangedCallBack);
		}
	}

	public static void AddSrtsListener (GameObject uiGo, Action<GameObject, Vector2> onValueChangedCallBack, bool includeInactive = false)
	{
		ScrollRect[] srts = uiGo.GetComponentsInChildren<ScrollRect> (includeInactive);
		for (int i = 0; i < srts.Length; i++) {
			AddSrtListener (srts [i], onValueChangedCallBack);
		}
	}
}
