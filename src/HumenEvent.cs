/*
 * Click handler that breaks the linked person model's behaviour, unless a gesture is being drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class HumenEvent : MonoBehaviour, IPointerClickHandler {
    public HumenModel model;
    public void OnPointerClick(PointerEventData eventData) {
        if (GestureBehaviour.isDraw) {
            return;
        }
        model.BreakBehav();
    }
}
