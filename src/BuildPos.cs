/*
 * Looks up a preset local position for a slot index in one of three transform arrays, chosen by
 * type 7, 8 or 9.
 */
using UnityEngine;
public class BuildPos : MonoBehaviour {
    public Transform[] build14TF; 
    public Transform[] build18TF; 
    public Transform[] build22TF; 

    public Vector3 Get(int index, int type) {
        Vector3 v3 = Vector3.zero;
        // Any other type returns Vector3.zero, and index must lie inside the chosen array.
        if (type == 7) {
            v3 = build14TF[index].localPosition;
        } else if (type == 8) {
            v3 = build18TF[index].localPosition;
        } else if (type == 9) {
            v3 = build22TF[index].localPosition;
        }
        return v3;
    }
}
