/*
 * Turns a horizontal drag on a ScrollRect into a page change. Awake reads the GameObject's name to
 * decide whether this scroll view drives a parent UIHistory or a parent UINewWorld. OnBeginDrag
 * plays the slide sound and records the pointer X. OnEndDrag compares the end X with that start X:
 * a leftward swipe past the threshold goes to the next page, and a rightward one goes to the
 * previous page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomScroll : ScrollRect
{
    private UIHistory history; // 历史
    private bool isChangeHistory = false;
    private float beginPointX;
    private float endPointX;

    private UINewWorld newWorld;

    private bool isNewWorld;

    protected override void Awake()
    {
        if (this.gameObject.name == "MainScrollView")
        {
            this.isChangeHistory = true;
            this.history = this.transform.parent.GetComponent<UIHistory>();
        }
        else if (this.gameObject.name == "NewWorldScrollView")
        {
            this.isNewWorld = true;
            this.newWorld = this.transform.parent.GetComponent<UINewWorld>();
        }

        base.Awake();
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        AudioManager.Instance.PlaySlipPageSE();
        if (this.isChangeHistory || isNewWorld)
        {
            this.beginPointX = eventData.position.x;
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (this.isChangeHistory)
        {
            this.endPointX = eventData.position.x;
            // Example: a drag from X 900 to X 300 gives 600, which is over 500, so NextHistory
            // runs. A 450-pixel drag in either direction changes nothing.
            if (this.beginPointX - this.endPointX > 500)
            {
                this.history.NextHistory();
            }
            else if ((this.endPointX - this.beginPointX) > 500)
            {
                this.history.PreHistory();
            }
        }
        else if(this.isNewWorld)
        {
            this.endPointX = eventData.position.x;
            // The new-world view uses a smaller 100-pixel threshold, so a drag from 400 to 250 (a
            // difference of 150) already calls NextWorld.
            if (this.beginPointX - this.endPointX > 100)
            {
                this.newWorld.NextWorld();
            }
            else if ((this.endPointX - this.beginPointX) > 100)
            {
                this.newWorld.PreWorld();
            }
        }
    }


}
