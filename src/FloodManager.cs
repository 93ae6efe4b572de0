/*
 * Runs one flood per enable. After startDrowning seconds the people's flood box turns on, and
 * after endDrowning it turns off and their drowning ends. Both times depend on
 * ParticleManager.floodtime: for 20 the box is on from 0.9 to 17 seconds, and for any value other
 * than 25, 20 or 15 it is on from 1.4 to 25 seconds.
 */
using UnityEngine;
public class FloodManager : MonoBehaviour {
    private float time;//从启动到现在的时间（用于计时）
    // 开始淹没
    private bool isStartDrowning;
    // 结束淹没
    private bool isEndDrowning;
    //洪水开始的时间
    private float startDrowning {
        get {
            float r = 1.4f;
            if (ParticleManager.floodtime == 25) {
                r = 1.1f;
            } else if (ParticleManager.floodtime == 20) {
                r = 0.9f;
            } else if (ParticleManager.floodtime == 15) {
                r = 0.7f;
            }
            return r;
        }
    }
    //洪水结束时间
    private float endDrowning {
        get {
            float r = 25;
            if (ParticleManager.floodtime == 25) {
                r = 22;
            } else if (ParticleManager.floodtime == 20) {
                r = 17;
            } else if (ParticleManager.floodtime == 15) {
                r = 12.5f;
            }
            return r;
        }
    }

    void Update() {
        time += Time.deltaTime;
        //到达洪水开始时间后开始溺亡
        if (!isStartDrowning && time >= startDrowning) {
            StartDrowning();
        }
        //洪水结束时间
        if (!isEndDrowning && time >= endDrowning) {
            EndDrowning();
        }
    }

    // 开始淹没
    private void StartDrowning() {
        isStartDrowning = true;
        FactoryManager.Instance.humenFactory.SetFloodBox(true);
    }

    // 结束淹没
    private void EndDrowning() {
        isEndDrowning = true;
        FactoryManager.Instance.humenFactory.SetFloodBox(false);
        FactoryManager.Instance.humenFactory.EndDrowning();
    }
    /// <summary>
    /// Each flag makes its step run once. Clearing the flags and the timer here makes the next
    /// enable run the flood again from the start.
    /// </summary>
    void OnDisable() {
        time = 0;
        isStartDrowning = false;
        isEndDrowning = false;
    }
}
