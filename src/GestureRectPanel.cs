/*
 * A pointer press on this panel clears any stroke and enables capture.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GestureRectPanel : MonoBehaviour,IPointerDownHandler
{
	public GestureBehaviour gestureBehaviour;
	
	public void OnPointerDown(PointerEventData eventData)
	{
		gestureBehaviour.SetEnabled(true);
	}
}
