/*
 * Animates one flame icon that rises, grows, then spins toward a target and credits faith when it
 * arrives. Play starts a fresh flight, and DoMove follows when the rise tween completes. SetData
 * resumes a saved flight from the shared CollectFlameData, whose phase, end times and positions
 * the playing code keeps writing. Either the move tween's completion or a collision with a
 * "UIFaith" collider ends the flight through OnTrigger, which pays out and hands the object back
 * to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class UICollectFlame : MonoBehaviour
{
    public RectTransform rectTransform;
    private bool isUsing;
    [HideInInspector]
    public CollectFlameData data = new CollectFlameData();
    private float uptime = 1f;
    private float offsetUptime = 0.1f;
    private float movetime = 2.8f;
    private float offsetMovetime = 0.2f;
    private float speed = 360;
    private float roTimes = 2;
    private Vector2 size = new Vector2(56, 69);
    private Vector2 upPos = new Vector2(0, 300);

    private float offsetUpPosX = 100;
    private float offsetUpPosY = 100;

    private void Update()
    {
        if(data != null && data.doStatus == 2)
        {
            // Spins only in the move phase, at speed times roTimes, 720 degrees per second.
            transform.Rotate(Vector3.forward, speed * Time.deltaTime * roTimes, Space.Self);
        }
    }

    /// <summary>
    /// The passed object itself is kept, so later phase changes are written into it. With any
    /// doStatus other than 1 or 2 it is stored but no tween starts.
    /// </summary>
    public UICollectFlame SetData(CollectFlameData data)
    {
        this.data = data;
        if(data.doStatus == 1)
        {
            PlayUp();
        }
        else if(data.doStatus == 2)
        {
            PlayMove();
        }
        return this;
    }

    private void PlayUp()
   {
       isUsing = true;
       gameObject.transform.rotation = Quaternion.identity;
       data.doStatus = 1;
       // Resuming restarts size from zero. The duration is what remains until the saved end time:
       // an end of 12.5 at game time 12.1 gives 0.4 s. An unparsable string yields 0.
       rectTransform.localPosition = new Vector2(data.movePosX, data.movePosY);
       rectTransform.sizeDelta = Vector2.zero;
       rectTransform.localScale = Vector3.one;
        float endUpPosTime = 0;
        float.TryParse(data.endUpPosTimeStr, out endUpPosTime);
        float time = endUpPosTime - UserData.gameInfo.GetCurGameTime();
       rectTransform.DOSizeDelta(this.size, time);
       rectTransform.DOAnchorPos(new Vector2(data.newUpPosX, data.newUpPosY), time).OnComplete(DoMove);
   }

   private void PlayMove()
   {
       isUsing = true;
       data.doStatus = 2;
       rectTransform.localPosition = new Vector2(data.movePosX, data.movePosY);
       rectTransform.sizeDelta = this.size;
       rectTransform.localScale = Vector3.one;
        float endMovePosTime = 0;
        // As in PlayUp, an unparsable end time is read as 0 and the duration is measured from the
        // current game time.
        float.TryParse(data.endMovePosTimeStr, out endMovePosTime);
        float time = endMovePosTime - UserData.gameInfo.GetCurGameTime();
       rectTransform.DOAnchorPos(new Vector2(data.targetPosX, data.targetPosY), time).OnComplete(OnTrigger);
   }

    public UICollectFlame Play(int carryFaithNum)
    {
        isUsing = true;
        gameObject.transform.rotation = Quaternion.identity;
        data.doStatus = 1;
        data.carryFaithNum = carryFaithNum;
        // The flight starts at the screen point of the world origin.
        Vector2 originPos = Utility.WorldToScreenPoint(Vector3.zero);
        // Rise lasts between 0.9 and 1.1 s.
        float time = uptime + Random.Range(-offsetUptime, offsetUptime);
        // The end time is saved as text so PlayUp can later compute the time left.
        data.endUpPosTimeStr = (UserData.gameInfo.GetCurGameTime() + time).ToString();
        rectTransform.localPosition = originPos;
        rectTransform.sizeDelta = Vector2.zero;
        rectTransform.localScale = Vector3.one;
        rectTransform.DOSizeDelta(this.size, time);
        // The peak is upPos offset by up to ±100 on each axis (x in −100..100, y in 200..400),
        // then truncated to ints.
        Vector2 pos = new Vector2(upPos.x + Random.Range(-offsetUpPosX, offsetUpPosX), upPos.y + Random.Range(-offsetUpPosY, offsetUpPosY));
        data.newUpPosX = (int)pos.x;
        data.newUpPosY = (int)pos.y;
        rectTransform.DOAnchorPos(new Vector2(data.newUpPosX, data.newUpPosY), time).OnComplete(DoMove);
        return this;
    }

    private void DoMove()
    {
        data.doStatus = 2;
        // Move lasts between 2.6 and 3.0 s.
        float time = movetime + Random.Range(-offsetMovetime, offsetMovetime);
        data.endMovePosTimeStr = (UserData.gameInfo.GetCurGameTime() + time).ToString();
        // x is three quarters of Config.width to the left, e.g. width 1080 gives −810. y falls
        // between −200 and −Config.height/2.
        Vector2 pos = new Vector2(-Config.width * 3f / 4f, Random.Range(-2f * offsetUpPosY, -Config.height / 2f));
        data.targetPosX = (int)pos.x;
        data.targetPosY = (int)pos.y;
        rectTransform.DOAnchorPos(new Vector2(pos.x, pos.y), time).OnComplete(OnTrigger);
    }

    void OnTrigger()
    {
        // Tween completion and the collision can both reach here; only the first one credits
        // faith.
        if(!isUsing)
        {
            return;
        }
        UICanvas.Instance.GetUIComponent<UIMain>().OnFaithAdd();
        // Faith is credited before carryFaithNum is cleared; Remove then stops the tweens and
        // pools the object.
        data.doStatus = 0;
        UserData.gameInfo.CollectFaithNum(data.carryFaithNum);
        data.carryFaithNum = 0;
        Remove();
    }

    /// <summary>
    /// The guard keeps the object from going back to the pool twice; the flight's tweens end here,
    /// so none of them reaches the object's next flight.
    /// </summary>
    public void Remove()
    {
        if(!isUsing)
        {
            return;
        }
        isUsing = false;
        rectTransform.DOKill();
        PoolerManager.Instance.PutPoolObj(UIEffects.CollectFlamePool, this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        // Ends the flight early when the flame touches the faith target.
        if(other.tag == "UIFaith")
        {
            OnTrigger();
        }
    }
}
