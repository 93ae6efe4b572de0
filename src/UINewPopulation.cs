/*
 * Shows a pooled population-change label whose colour and path depend on the sign of popNum.
 * Positive values appear in blue and fly to UIMain's newPopPosRTF. Negative values play a sound
 * and appear in red, and zero shows a grey "0". Both of those drop 100 units from above to below
 * that anchor. Every label scales in over uptime and returns to the pool when its movetime tween
 * completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UINewPopulation : MonoBehaviour
{
    public Text newPopulationText;
    public Image newPopulationIcon;
    public RectTransform rectTransform;
    /// <summary>
    /// True only for a positive change.
    /// </summary>
    [HideInInspector]
    public bool isAdd;
    private bool isUsing;
    private float uptime = 0.5f;
    private float movetime = 2;
    private float offsetUpPosX = 100;
    private float offsetUpPosY = 100;
    private Vector2 upPos = new Vector2(0, 100);

    public UINewPopulation Play(int popNum, int index = 0)
    {
        if(popNum > 0)
        {
            PlayAdd(popNum, index);
        }
        else if(popNum < 0)
        {
            PlayRed(popNum, index);
        }
        else
        {
            PlayMiss(index);
        }
        return this;
    }

    void PlayMiss(int index)
    {
        isAdd = false;
        // Shifted by one, so index 0 sits 100 units right of the anchor.
        index += 1;
        newPopulationText.text = "0";
        newPopulationText.color = Utility.HexToColor("6E6A74FF");
        isUsing = true;
        UIMain main = UICanvas.Instance.GetUIComponent<UIMain>();
        // Starts 100 above the anchor and ends 100 below it.
        rectTransform.localPosition = new Vector2(main.newPopPosRTF.localPosition.x + index * 100, main.newPopPosRTF.localPosition.y + 100);
        rectTransform.localScale = Vector3.zero;
        rectTransform.DOScale(1, uptime);
        Vector2 overPos = new Vector2(main.newPopPosRTF.localPosition.x + index * 100, main.newPopPosRTF.localPosition.y - 100);
        rectTransform.DOAnchorPos(overPos, movetime).OnComplete(Remove);
    }

    void PlayAdd(int popNum, int index)
    {
        isAdd = true;
        newPopulationText.text = popNum.ToString();
        newPopulationText.color = Utility.HexToColor("4C95FEFF");
        isUsing = true;
        // Starts index × 100 along local x, e.g. index 2 gives x = 200.
        rectTransform.localPosition = Vector3.right * index * 100;
        rectTransform.localScale = Vector3.zero;
        rectTransform.DOScale(1, uptime);
        DoMoveAdd();
    }

    private void DoMoveAdd()
    {
        UIMain main = UICanvas.Instance.GetUIComponent<UIMain>();
        // The anchor's localPosition serves as the anchored-position target.
        rectTransform.DOAnchorPos(main.newPopPosRTF.localPosition, movetime).OnComplete(Remove);
    }

    void PlayRed(int popNum, int index)
    {
        AudioManager.Instance.PlaySE("人口减少");
        isAdd = false;
        // Same index shift as in PlayMiss.
        index += 1;
        newPopulationText.text = popNum.ToString();
        newPopulationText.color = Utility.HexToColor("E00C11FF");
        isUsing = true;
        UIMain main = UICanvas.Instance.GetUIComponent<UIMain>();
        rectTransform.localPosition = new Vector2(main.newPopPosRTF.localPosition.x + index * 100, main.newPopPosRTF.localPosition.y + 100);
        rectTransform.localScale = Vector3.zero;
        rectTransform.DOScale(1, uptime);
        Vector2 overPos = new Vector2(main.newPopPosRTF.localPosition.x + index * 100, main.newPopPosRTF.localPosition.y - 100);
        rectTransform.DOAnchorPos(overPos, movetime).OnComplete(Remove);
    }

    public void Remove()
    {
        // Guards against returning the object to the pool twice.
        if(!isUsing)
        {
            return;
        }
        isUsing = false;
        PoolerManager.Instance.PutPoolObj(UIEffects.NewPopulationPool, this.gameObject);
    }
}
