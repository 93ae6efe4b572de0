using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the "Take 001" loop in step with the game clock over an 8f period. Each frame it records
/// whether the loop's position lies in the 0.8–1 window, and it calls OnCollectFaith while any
/// touch or the left mouse button is held. AddCollectFaithEvent puts an event at the end of the
/// current clip that calls CheckCollectFaith.
/// </summary>
public class CollectFaith : MonoBehaviour
{
    public Animator animator;

    bool isCollected;
    bool isCanCollect;

    private float startPoint = 0.8f;
    private float endPoint = 1f;
    private float faithAniTime = 8f;
    
    public CollectFaith UpdateAni()
    {
        animator.Play("Take 001", 0, UserData.gameInfo.GetNormalizedTime(faithAniTime));
        return this;
    }
    
    private void Update()
    {
        // The position within the current loop is the fractional part of normalizedTime. For
        // example, 3.85 becomes 0.85, which falls in the window. Without an animator, collecting
        // is never allowed.
        isCanCollect = animator == null ? false : Math.IsInRange(startPoint, endPoint, animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1);
        if (Utility.IsTouchDevice())
        {
            if (Input.touchCount > 0)
            {
                OnCollectFaith();
            }
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                OnCollectFaith();
            }
        }
    }

    public void CrossFadeInFixedTime()
    {
        // Arguments are the state, a transition of 0 seconds and layer 0, so the clip restarts at
        // once.
        animator.CrossFadeInFixedTime("Take 001", 0, 0);
    }

    public void AddCollectFaithEvent()
    {
        // Existing events are cleared first, so after each call the clip carries exactly one
        // event.
        if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.events.Length != 0)
        {
            animator.GetCurrentAnimatorClipInfo(0)[0].clip.events = new AnimationEvent[]{};
        }
        AnimationEvent evt = new AnimationEvent();
        evt.functionName = "CheckCollectFaith";
        // The event time is the state's length, so it fires at the end of each pass.
        evt.time = animator.GetCurrentAnimatorStateInfo(0).length;
        animator.GetCurrentAnimatorClipInfo(0)[0].clip.AddEvent(evt);
    }

    public void CheckCollectFaith()
    {
        isCollected = false;
    }

    public void OnCollectFaith()
    {
    }

    private void PlayCollectFlameEffect(List<int> list)
    {
        UICanvas.Instance.GetUIComponent<UIEffects>().PlayCollectFlameEffect(list);
    }
}
