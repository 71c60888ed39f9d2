/*
 * Repeatedly calls a delegate with the real time elapsed since its previous call, skipping calls
 * while a watched GameObject is inactive, and stops on StopTimer or destruction.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public delegate void TimeTickDel(float time);
    public TimeTickDel TickDelegate { get; set; }

    private float m_lastInterval;
    private GameObject m_Obj;

    public void StartTimer(GameObject Obj,TimeTickDel del)
    {
        StartTimer(Obj,del, 1f, 1f);
    }

    public void StartTimer(GameObject Obj,TimeTickDel del, float time, float repeatRate)
    {
        m_Obj = Obj;
        m_lastInterval = Time.realtimeSinceStartup;
        TickDelegate = del;
        InvokeRepeating("OnTimeElapse", time, repeatRate);
    }

    private void OnTimeElapse()
    {
        // Skipped ticks leave m_lastInterval unchanged, so the next delta covers the whole
        // inactive span.
        if (m_Obj.activeInHierarchy)
        {
            float timeNow = Time.realtimeSinceStartup;
            float deltaTime = timeNow - m_lastInterval;
            m_lastInterval = timeNow;
            if (TickDelegate != null)
                TickDelegate(deltaTime);
        }
    }

    public void StopTimer()
    {
        CancelInvoke("OnTimeElapse");
    }

    void OnDestroy()
    {
        StopTimer();
    }
}
