using UnityEngine;

public class Fire : MonoBehaviour
{
    private string mCurModelName;

    private GameObject mCurGo;

    private Animator mAnimator;

    public Fire UpdateModel()
    {
        string preFabName = SysData.GetFireConfigByTimes().prefabName;
        // A matching name keeps the current instance. After OnRemove clears the name, any config
        // name forces a fresh fetch.
        if (mCurModelName != preFabName)
        {
            mCurModelName = preFabName;
            if (!PoolerManager.Instance.ContainsKey(mCurModelName))
            {
                // Creates the pool the first time this prefab name is seen, so the fetch below has
                // a pool to draw from.
                PoolerManager.Instance.CreatePool(mCurModelName, PrefabManager.Instance.GetPrefab(mCurModelName), 0);
            }
            mCurGo = PoolerManager.Instance.GetPoolObj(mCurModelName);
            mCurGo.transform.SetParent(this.transform);
            mAnimator = mCurGo.GetComponent<Animator>();
        }

        return this;
    }

    public Fire UpdateAni()
    {
        // Needs mAnimator from an earlier UpdateModel. Plays layer 0 from the normalized time that
        // GetNormalizedTime(2f) returns.
        mAnimator.Play("Take 001", 0, UserData.gameInfo.GetNormalizedTime(2f));

        return this;
    }

    public Fire OnRemove()
    {
        if (mCurGo != null)
        {
            PoolerManager.Instance.PutPoolObj(mCurModelName, mCurGo);
            mCurGo = null;
        }

        mCurModelName = string.Empty;
        return this;
    }
}
