/*
 * Takes a faith-collection object from the pool, parents it under this GameObject, lifts it to a
 * fixed height, and starts its animation and collect event. OnRemove hands it back to the same
 * pool.
 */
using UnityEngine;

public class Faith : MonoBehaviour
{
    public static string faithPoolName = "信仰收集";

    private GameObject mCurGo;

    private CollectFaith mCollectFaith;

    private float offsetY = 0.03f;

    public Faith UpdateModel()
    {
        mCurGo = PoolerManager.Instance.GetPoolObj(faithPoolName);
        mCurGo.transform.SetParent(this.transform);
        // Keeps the world x and z after parenting but sets the world height to offsetY (0.03).
        mCurGo.transform.position = new Vector3(mCurGo.transform.position.x, offsetY, mCurGo.transform.position.z);
        mCollectFaith = mCurGo.GetComponent<CollectFaith>();
        mCollectFaith.UpdateAni().AddCollectFaithEvent();

        return this;
    }

    public Faith UpdateAni()
    {

        return this;
    }

    public void OnRemove()
    {
        if (mCurGo != null)
        {
            PoolerManager.Instance.PutPoolObj(faithPoolName, mCurGo);
            mCurGo = null;
        }
    }
}
