using UnityEngine;
using UnityEngine.EventSystems;
public class TreasureEvent : MonoBehaviour, IPointerClickHandler {
    public void OnPointerClick(PointerEventData eventData) {
        if (GestureBehaviour.isDraw) {
            return;
        }
        // Opening is left to TreasureManager; this handler adds no cooldown of its own.
        TreasureManager.Instance.Open(gameObject);
    }
}
