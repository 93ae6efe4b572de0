/*
 * Restarts the named animator state from normalized time 0 on each pointer press; layer -1 lets
 * Unity pick the first state with that name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventHandler : MonoBehaviour, IPointerDownHandler, IPointerExitHandler
{
    public Animator animator;
    public string animationName;
    public string animationExitName;

    public void OnPointerExit(PointerEventData eventData)
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        animator.Play(animationName, -1, 0f);
    }
}
