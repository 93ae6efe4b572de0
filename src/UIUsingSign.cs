/*
 * A slot for a sign in use. SetSignId and SetSignName can be chained; they store the id, rename
 * the GameObject to the id and load the sign's icon. Reset clears the slot. Clicking undoes the
 * sign through signInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIUsingSign : MonoBehaviour
{
    public Button btn;
    public Image signIcon;

    int mSignId;
    string mSignName;

    void Start()
    {
        UITool.AddBtnLisener(btn, OnBtnClick);
    }

    public UIUsingSign SetSignId(int signId)
    {
        mSignId = signId;
        gameObject.name = signId.ToString();

        return this;
    }

    public UIUsingSign SetSignName(string signName)
    {
        mSignName = signName;

        signIcon.sprite = SpriteManager.Instance.GetSprite("sign_" + signName);

        return this;
    }

    public UIUsingSign Reset()
    {
        mSignId = 0;
        mSignName = string.Empty;
        signIcon.sprite = null;

        return this;
    }

    void OnBtnClick(GameObject go)
    {
        // An id of 0 or an empty name marks a reset or unfilled slot, so clicks on it do nothing.
        if (mSignId == 0 || string.IsNullOrEmpty(mSignName))
        {
            return;
        }

        UserData.signInfo.UndoSign(mSignId);
    }
}
