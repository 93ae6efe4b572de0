/*
 * Reads the building id and type from the linked BuildModel, for objects that hold a BuildBox.
 */
using UnityEngine;

public class BuildBox : MonoBehaviour
{
    public BuildModel buildModel;

    /// <summary>
    /// Returns the model's sysId, not its private id.
    /// </summary>
    public int GetBulldId()
    {
        return buildModel.GetBulldId();
    }

    public int GetBuildType()
    {
        return buildModel.GetBuildType();
    }
}
