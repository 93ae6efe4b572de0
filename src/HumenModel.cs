/*
 * Holds a villager's animator and mesh, and forwards its public callbacks to the owning Humen.
 * OnKissEnd does nothing while the data flag isInAllFallInLove is set.
 */
using UnityEngine;

public class HumenModel : MonoBehaviour {

    public Animator animator;
    public SkinnedMeshRenderer skinned;
    /// <summary>
    /// Hidden in the inspector, so code must assign it before any callback below runs.
    /// </summary>
    [HideInInspector]
    public Humen humen;

    public void SetShadowCastingMode(bool isOn) {
        // Does nothing when no mesh renderer is assigned.
        if (skinned)
        {
            if (isOn)
            {
                skinned.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            }
            else
            {
                skinned.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }
    }

    public void OnBreakEnd()
    {
        humen.UpdateAni(UserData.gameInfo.GetNormalizedTime(2), HumenBehaviour.Dance);
    }

    public void OnKissEnd()
    {
        if (humen.data.isInAllFallInLove)
        {
            return;
        }
        humen.OnKissed();
    }

    public void BreakBehav() {
        humen.IsBreakBehv();
    }
}
