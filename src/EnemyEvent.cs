/*
 * Click handler that makes the linked threat die, unless a gesture is being drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class EnemyEvent : MonoBehaviour, IPointerClickHandler {
    public Threat threat;
    public void OnPointerClick(PointerEventData eventData) {
        if (GestureBehaviour.isDraw) {
            return;
        }
        threat.ClickToDie();
    }
}
