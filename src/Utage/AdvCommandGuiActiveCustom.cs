/*
 * Wait command that shows or hides the GUI named in Arg1 with a FadeHandle fade lasting Arg6
 * seconds. It completes only when the fade's callback runs, so the scenario waits according to the
 * parsed wait type.
 */
using UnityEngine;
using System;


namespace Utage
{
	/// <summary>
	/// [guiActive] GUIState状態設定
	/// </summary>
	public class AdvCommandGuiActiveCustom : AdvCommandWaitBase
	{
		SceneRoot_ScenarioUtage m_sceneRoot;

		string m_name;
		bool	m_isActive;
        float m_timer;

        public AdvCommandGuiActiveCustom(StringGridRow row)
			: base(row)
		{
			m_sceneRoot = UnityEngine.Object.FindObjectOfType<SceneRoot_ScenarioUtage>();

			this.m_name = ParseCellOptional<string>(AdvColumnName.Arg1, string.Empty);
			m_isActive = ParseCell<bool>(AdvColumnName.Arg2);

            // Arg6 defaults to 0, which makes the fade finish inside SetUp and complete the
            // command during OnStart.
            m_timer = ParseCellOptional<float>(AdvColumnName.Arg6,0);

			ParseWait(AdvColumnName.WaitType);
		}

		/// <summary>
		/// An unknown GUI name completes the command at once.
		/// </summary>
		protected override void OnStart(AdvEngine engine, AdvScenarioThread thread)
		{
			AdvGuiBase gui;

			if(!engine.UiManager.GuiManager.TryGet(m_name, out gui))
			{
                OnComplete(thread);
                return;
			}

                if (m_isActive)
                {
                    // Showing activates the GUI before the fade so the fade is visible. Hiding
                    // deactivates it only in the callback, after the fade.
                    gui.SetActive(true);
                }

                // The GUI's target must carry a FadeHandle. Hiding passes true to use the fade-out
                // curve, and showing passes false for fade-in.
                FadeHandle _fade = gui.Target.GetComponent<FadeHandle>();
                _fade.SetUp(!m_isActive, m_timer, Color.white, ()=>
                    {
                        if (!m_isActive)
                        {
                            gui.SetActive(false);
                        }

                        OnComplete(thread);
                    });
		}


		/// <summary>
		/// パースと同時にWaitType を設定
		/// 設定されていない場合は ThisAndAdd
		/// 解析できない場合は NoWait になる
		/// </summary>
		/// <param name="columnName">ウエイトの種類を持つ列</param>
		protected virtual void ParseWait(AdvColumnName columnName)
		{
			if (IsEmptyCell(columnName))
			{
				WaitType = AdvCommandWaitType.ThisAndAdd;
			}
			else
			{
				string value = ParseCell<string>(columnName);

				AdvCommandWaitType waitType;
				if (!ParserUtil.TryParaseEnum<AdvCommandWaitType>(value, out waitType))
				{
					//そのまま待たない場合
					WaitType = AdvCommandWaitType.NoWait;
				}
				else
				{
					WaitType = waitType;
				}
			}
		}

        public delegate void CallbackFunction();
	}
}
