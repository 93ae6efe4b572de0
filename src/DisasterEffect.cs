/*
 * Deactivates its own GameObject once it has been active longer than the rain or wind skill
 * duration, read from UserData in Start. The timer resets on every enable, so an effect that is
 * shown again runs for its full duration again.
 */
using UnityEngine;

public class DisasterEffect : MonoBehaviour {

    public bool isRain;
    public bool isWind;

    [HideInInspector]
    public float duration;

    float time;
    // Use this for initialization
    void Start() {
        if (isRain)
        {
            duration = UserData.skillMap.GetSkillDuration(SkillName.rain.ToString());
        }
        else if (isWind)
        {
            duration = UserData.skillMap.GetSkillDuration(SkillName.wind.ToString());
        }
    }

    void OnEnable() {
        time = 0;
        Debug.Log("灾害" + duration);
    }

    // Update is called once per frame
    void Update() {
        time += Time.deltaTime;

        if (time > duration) OnEndEvent();
    }

    /// <summary>
    /// 结束事件
    /// </summary>
    public void OnEndEvent()
    {
        gameObject.SetActive(false);
    }

}
