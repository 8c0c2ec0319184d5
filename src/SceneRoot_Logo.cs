/*
 * Runs the logo scene. OnInit hides the header and footer and records the start time; Update then
 * changes to the "Title" scene once more than m_gotoNextTimeSec has passed, or on a left mouse
 * click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Norberex.BaseSystem.Scene;


/// <summary>
/// ロゴシーン。
/// </summary>
public class SceneRoot_Logo : AbstractSceneRoot
{
    [SerializeField]
    float m_gotoNextTimeSec;

    float m_startTimeSec;

    protected override void OnInit()
    {
        m_startTimeSec = Time.time;
        Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE, true);
        Menu_Header.Instance.SetActive(false, false);
    }

    protected override IEnumerator OnTerm()
    {
        yield break;
    }

    private void Awake()
    {
        // A start time of 0 keeps the timeout check in Update off until OnInit records the real
        // time.
        m_startTimeSec = 0.0f;
    }

    private void Update()
    {
        // Both conditions are needed: the timer counts only once OnInit has set a positive start
        // time.
        if (0 < m_startTimeSec && m_gotoNextTimeSec < Time.time - m_startTimeSec)
        {
            GoToNextScene();
        }
        if (Input.GetMouseButtonDown(0))
        {
            GoToNextScene();
        }
    }

    private void GoToNextScene()
    {
        SceneChanger.Instance.Change("Title");
    }
}
