/*
 * Spawns one copy of the assigned effect prefab at this object's current position with no
 * rotation.
 */
using UnityEngine;

public class CreatMyEffect : MonoBehaviour
{
    public GameObject myEffect;

    void Jason()
    {
        Instantiate(myEffect, transform.position, Quaternion.identity);
    }
}
