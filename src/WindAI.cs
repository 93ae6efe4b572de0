/*
 * Moves a wind object in a straight line across the map over the wind skill's duration. Each
 * enable picks a new path, and Update lerps along it; Vector3.Lerp clamps once time exceeds
 * duration.
 */
using UnityEngine;

public class WindAI : MonoBehaviour
{

    [HideInInspector]
    public float duration;
    private float time;
    private Vector3 startPos;
    private Vector3 target;

    private void Start()
    {
        duration = UserData.skillMap.GetSkillDuration(SkillName.wind.ToString());
    }

    private void Update()
    {
        time += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(startPos, target, time/duration);
    }

    private void OnEnable()
    {
        StartWind();
    }

    private void StartWind()
    {
        time = 0;

        // Both ends lie 10 to 15 units out in x and 8 to 10 in z.
        float startX = Random.Range(10f, 15f);
        float startZ = Random.Range(8f, 10f);
        float targetX = Random.Range(10f, 15f);
        float targetZ = Random.Range(8f, 10f);
        int xSide = Random.Range(0, 2);
        int zSide = Random.Range(0, 2);
        // Negating exactly one value of each pair puts start and target on opposite sides, so
        // xSide 0 with 12 and 14 gives a start at -12 and a target at 14.
        if (xSide == 0)
        {
            startX *= -1;
        }
        else {
            targetX *= -1; 
        }

        if (zSide == 0)
        {
            startZ *= -1;
        }
        else
        {
            targetZ *= -1;
        }
        transform.localPosition = new Vector3(startX, 0, startZ);
        startPos = transform.localPosition;
        target = new Vector3(targetX, 0, targetZ);
    }
}
