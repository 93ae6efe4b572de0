/*
 * Click handler that shows only the tutorial tip for its type, unless a gesture is being drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class NegativeEvent : MonoBehaviour, IPointerClickHandler {
    public TutorialTyep type;
    public void OnPointerClick(PointerEventData eventData) {
        if (GestureBehaviour.isDraw) {
            return;
        }
        int typeId = (int)type;
        // Only types numbered 1 to 6 show a tip; any other type does nothing.
        if (typeId < 1) {
            return;
        }
        if (typeId > 6) {
            return;
        }
        UICanvas.Instance.uiMain.uiTutorial.OnlyShowTip(type);
    }
}
