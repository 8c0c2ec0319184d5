/*
 * Fires an Animator trigger at random intervals. Each cycle waits a random time between the min
 * and max settings and fires the trigger. With a chance of m_DoubleActionPercent it fires the
 * trigger a second time m_DoubleActionDelayTime later. Init then starts the next cycle. The wait
 * timer adds up Time.deltaTime in Update and goes back to zero with each Init.
 */
using UnityEngine;

public class RandomAnimaterTrigger : MonoBehaviour
{
    [SerializeField] public Animator m_AnimObj = null;
    [SerializeField] public string m_TriggerName = string.Empty;
    /// <summary>
    /// This starting value is replaced when Start calls Init.
    /// </summary>
    private float m_ActionStartTime = 4;
    [SerializeField] public float m_ActionStartMinTime;
    [SerializeField] public float m_ActionStartMaxTime;
    private bool m_isActionInit = true;
    [SerializeField] public int   m_DoubleActionPercent;
    [SerializeField] public float m_DoubleActionDelayTime;

    private float m_WaitCountTime = 0;
    private float m_DoubleActionPlayTime;
    private bool m_isDoubleAction = false;
    private bool m_isFirstAction = false;

    public void Start()
    {
        Init();
    }

    public void Init()
    {
        m_WaitCountTime = 0;
        m_isDoubleAction = false;
        m_isFirstAction = false;
        SetActionTime();
    }

    void Update()
    {
        m_WaitCountTime += Time.deltaTime;
        if (m_WaitCountTime >= m_ActionStartTime)
        {
            // After the first trigger of a double cycle, later frames skip to the second check
            // until the timer reaches m_DoubleActionPlayTime.
            if (m_isFirstAction == true)
            {
                // 二回目のアクションなので何もしない
            }
            else
            {
                PlayAnimation();

                if(m_isDoubleAction == true)
                {
                    m_isFirstAction = true;
                }
                else
                {
                    Init();
                }
            }

            // With a delay of zero or less, the play time is at or below the start time, so both
            // triggers fire in the same frame before Init.
            if(m_isDoubleAction==true && m_WaitCountTime >= m_DoubleActionPlayTime)
            {
                PlayAnimation();
                Init();
            }
        }
    }

    public void SetActionTime()
    {
        m_ActionStartTime = UnityEngine.Random.Range(m_ActionStartMinTime, m_ActionStartMaxTime);

        RandomChackInt(m_DoubleActionPercent);
        m_isDoubleAction = RandomChackInt(m_DoubleActionPercent);
        if(m_isDoubleAction == true)
        {
            // Example: a start time of 3.2 s and a delay of 0.5 s put the second trigger at 3.7 s
            // on the same timer.
            m_DoubleActionPlayTime = m_ActionStartTime + m_DoubleActionDelayTime;
        }
        else
        {
            // NO Process
        }
    }

    /// <summary>
    /// The integer Range excludes its upper bound, so the roll is 1 to 99. Example: percent 30
    /// succeeds on rolls 1 to 30, which is 30 of 99. Any percent of 99 or more always succeeds, and
    /// 0 or less never does.
    /// </summary>
    public bool RandomChackInt(int percent)
    {
        bool returnFlag = false;

        int roll = UnityEngine.Random.Range(1, 100);

        if(roll <= percent)
        {
            returnFlag = true;
        }

        return returnFlag;

    }

    public void PlayAnimation()
    {
        m_AnimObj.SetTrigger(m_TriggerName);
    }
}
