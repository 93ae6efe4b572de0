/*
 * Makes a person drown against this piece when a collider tagged Flotage that has a Humen
 * component enters its trigger.
 */
using UnityEngine;

public class FloodPiece : MonoBehaviour {

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Flotage") {
           Humen humen = other.GetComponent<Humen>();
            if (humen)
                humen.Drowning(transform);
        }
    }
}
