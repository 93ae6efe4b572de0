/*
 * Each time the object is enabled, every child is hidden at once and then shown again after
 * delayTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeemoDelay : MonoBehaviour
{
    public float delayTime = 1;

    void OnEnable()
    {
        // The coroutine runs only up to its wait here, so the hiding loop below still finishes
        // before the delayed loop shows the children again.
        StartCoroutine(DelayFunc());

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    IEnumerator DelayFunc()
    {
        yield return new WaitForSeconds(delayTime);

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
