/*
 * Base for color fade commands. The constructor finds the scene root and reads the duration (Arg6,
 * default 0.2 s), the color (Arg1, default white) and the wait mode. OnStart calls the subclass's
 * StartFade; the subclasses shown call OnComplete from the color handle's callback.
 */
using Norberex.BaseSystem.AB;
using UnityEngine;

namespace Utage
{
    public class BaseFade : AdvCommandWaitBase
    {
        protected SceneRoot_ScenarioUtage m_sceneRoot;
        protected float m_timer;
        protected Color m_color;

        public BaseFade(StringGridRow row) : base(row)
        {
            m_sceneRoot = GameObject.FindObjectOfType<SceneRoot_ScenarioUtage>();

            m_timer = ParseCellOptional<float>(AdvColumnName.Arg6, 0.2f);
            m_color = ParseCellOptional<Color>(AdvColumnName.Arg1, Color.white);

            ParseWait(AdvColumnName.WaitType);
        }

        protected virtual void StartFade(AdvEngine engine,AdvScenarioThread thread)
        {
        }

        protected override void OnStart(AdvEngine engine,AdvScenarioThread thread)
        {
            StartFade(engine, thread);
        }

        protected virtual void ParseWait(AdvColumnName columnName)
        {
            // An empty wait cell defaults to ThisAndAdd, and a value that does not parse as a wait
            // type means NoWait.
            if (IsEmptyCell(columnName))
            {
                WaitType = AdvCommandWaitType.ThisAndAdd;
                return;
            }

            string str = ParseCell<string>(columnName);

            AdvCommandWaitType type;
            if (!ParserUtil.TryParaseEnum(str, out type))
            {
                WaitType = AdvCommandWaitType.NoWait;
                return;
            }

            WaitType = type;
        }

        public delegate void CallbackFunction();
    }
}
