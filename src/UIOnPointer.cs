/*
 * Receives pointer-down and pointer-enter events and branches on uITag. Down is handled on touch
 * devices or in the editor, enter only on touch devices.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIOnPointer : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    public UITag uITag;

    public void OnPointerDown(PointerEventData eventData)
    {
        if(Utility.IsTouchDevice() || Utility.IsEditor())
        {
            // The closeUI case takes no action, and other tags match no case.
            switch(uITag)
            {
                case UITag.closeUI:
                    break;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(Utility.IsTouchDevice())
        {
            switch(uITag)
            {
                case UITag.closeUI:
                    break;
            }
        }
    }
}
