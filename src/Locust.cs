/*
 * Shows its object when Show is called, then Update hides it once more than duration seconds have
 * passed.
 */
using UnityEngine;

public class Locust : MonoBehaviour
{
    public float duration;

    private float time;

    public void Show()
    {
        time = 0;
        gameObject.SetActive(true);
    }

	private void Update()
    {
        time += Time.deltaTime;
        if (time > duration)
        {
            gameObject.SetActive(false);
        }
    }
}
