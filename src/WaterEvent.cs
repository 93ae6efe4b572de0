/*
 * Click handler that shows the standing-water notice in the main UI's build info panel, unless a
 * gesture is being drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class WaterEvent:MonoBehaviour,IPointerClickHandler{
    public void OnPointerClick(PointerEventData eventData) {
        if (GestureBehaviour.isDraw) {
            return;
        }
         UICanvas.Instance.GetUIComponent<UIMain>().uiBuildInfo.ShowOther("积水", "积水过多将导致洪涝爆发。");
    }
}
