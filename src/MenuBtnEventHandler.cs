/*
 * Plays a press clip on pointer down and, on release, cross-fades to a state named after the clip
 * plus the reverse suffix. isPlaying pairs each press with one release, and presses on a
 * non-interactable button are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuBtnEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Button button;
    public Animator animator;
    public AnimationClip downClip;
    private bool isPlaying;
    private string reverseSuffix = "_反向";

    public void OnPointerDown(PointerEventData eventData)
    {
        if (button && !button.interactable)
        {
            return;
        }

        if (this.isPlaying)
        {
            return;
        }

        this.isPlaying = true;
        animator.Play(this.downClip.name, 0);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!this.isPlaying)
        {
            return;
        }

        // The fade length is one minus the normalized time of the current transition; with no
        // transition running, that gives 1.
        float valDelay = 1 - this.animator.GetAnimatorTransitionInfo(0).normalizedTime;
        this.isPlaying = false;
        this.animator.CrossFade(this.downClip.name + this.reverseSuffix, valDelay);
    }
}
