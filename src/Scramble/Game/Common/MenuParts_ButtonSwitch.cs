/*
 * Swaps between an on Button and an off Button, showing only the one that matches the current
 * state, and gives each a click sound. Setup runs once, from OnEnable or from the first
 * SwitchButton. It applies m_defaultIsOn and adds any sound listener not yet added. SetOnListener
 * and SetOffListener replace a button's runtime click listeners with the given callback, then add
 * the sound again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

namespace Scramble.Game.Common
{
    public class MenuParts_ButtonSwitch : MonoBehaviour
    {
        /// <summary>
        /// デフォルト状態でアクティブとするか非アクティブとするかを指定します.
        /// </summary>
        [SerializeField]
        private bool m_defaultIsOn = true;

        /// <summary>
        /// アクティブ状態時に表示するボタンを指定します.
        /// </summary>
        [Header("以下のパラメータにアクティブ状態のボタンと非アクティブ状態のボタンを設定してください.(オブジェクトにはButtonコンポーネントを設定してください.)")]
        [SerializeField]
        private Button m_onButton;


        /// <summary>
        /// 非アクティブ状態時に表示するボタン.
        /// </summary>
        [SerializeField]
        private Button m_offButton;


        /// <summary>
        /// ボタンのタップ時に効果音を鳴らすかどうかを指定します.
        /// </summary>
        [SerializeField]
        private bool m_playButtonSound = true;


        /// <summary>
        /// アクティブボタンをタップした時に再生する効果音.
        /// </summary>
        [SerializeField]
        private SoundNameList.SE m_onSe = SoundNameList.SE.DECIDE;


        /// <summary>
        /// 非アクティブボタンをタップした時、効果音を再生します.
        /// </summary>
        [SerializeField]
        private SoundNameList.SE m_offSe = SoundNameList.SE.INVALID;


        /// <summary>
        /// 現在アクティブかどうか.
        /// </summary>
        private bool m_isActiveButton;

        /// <summary>
        /// OnClickにサウンドを設定済みかどうか.
        /// </summary>
        private bool m_isSetOnButtonSount;

        /// <summary>
        /// OffClickにサウンドを設定済みかどうか.
        /// </summary>
        private bool m_isSetOffButtonSount;

        /// <summary>
        /// 初期化済みフラグ.
        /// </summary>
        private bool isSetup;


        public bool IsActiveButton
        {
            get
            {
                // Before Setup, the getter returns the default and stores it in m_isActiveButton.
                // GetButton() reads that field directly, so until then it returns the off button
                // unless this getter has run.
                if (!isSetup)
                {
                    m_isActiveButton = m_defaultIsOn;
                }


                return m_isActiveButton;
            }
            set
            {
                // The setter goes through SwitchButton, so the first assignment also runs Setup.
                SwitchButton(value);
            }
        }

        public void SetOnListener(UnityAction callback)
        {
            if (m_onButton == null)
            {
                return;
            }

            // RemoveAllListeners drops only listeners added at runtime, including the sound
            // listener, which is why SetOnSound adds it again afterwards. The sound then runs
            // after the callback.
            m_onButton.onClick.RemoveAllListeners();
            if (callback != null)
            {
                m_onButton.onClick.AddListener(callback);
            }

            SetOnSound();
        }

        public void SetOffListener(UnityAction callback)
        {
            if (m_offButton == null)
            {
                return;
            }

            m_offButton.onClick.RemoveAllListeners();
            if (callback != null)
            {
                m_offButton.onClick.AddListener(callback);
            }

            SetOffSound();
        }

		public void SwitchButton (bool isOn)
		{
            // On the first call, Setup applies m_defaultIsOn and then the requested state replaces
            // it. For example, with a default of true, SwitchButton(false) shows the on button and
            // then the off button.
            Setup();

			if (m_onButton != null)
			{
				m_onButton.gameObject.SetActive(isOn);
			}

			if (m_offButton != null)
			{
				m_offButton.gameObject.SetActive(!isOn);
			}

			m_isActiveButton = isOn;
		}


		public Button GetButton()
		{
			return GetButton(m_isActiveButton);
		}


		public Button GetButton( bool isActiveButton )
		{
			if(isActiveButton)
			{
				return m_onButton;
			}


			return m_offButton;
		}


		public void SetInteractable(bool value)
		{
			// Both buttons are set, including the hidden one, so the setting still holds after a
			// switch.
			m_onButton.interactable = value;
			m_offButton.interactable = value;
		}

		
		void OnEnable()
        {
            Setup();
		}

        /// <summary>
        /// 初期化処理を行います（複数回呼ばれても初めの一回が実行されます.）
        /// </summary>
        private void Setup()
        {
            if (isSetup)    // 初期化済み.
            {
                return;
            }

            // The flag is set before SwitchButton, so the Setup call nested inside it returns at
            // once instead of recursing.
            isSetup = true;

            SwitchButton(m_defaultIsOn);

            // These checks stop a second sound listener when a listener setter already added one
            // before the first enable.
            if (!m_isSetOnButtonSount)
            {
                SetOnSound();
            }

            if (!m_isSetOffButtonSount)
            {
                SetOffSound();
            }
        }

        /// <summary>
        /// 「アクティブ」時に効果音を設定します
        /// </summary>
        private void SetOnSound()
        {
            // With sounds turned off or no button, no listener is added and the flag stays false.
            if (!m_playButtonSound || m_onButton == null)
            {
                return;
            }

            m_isSetOnButtonSount = true;
            m_onButton.onClick.AddListener(() => { PlaySound(m_onSe); });
        }

        /// <summary>
        /// 「非アクティブ」時に効果音を設定します
        /// </summary>
        private void SetOffSound()
        {
            if (!m_playButtonSound || m_offButton == null)
            {
                return;
            }

            m_isSetOffButtonSount = true;
            m_offButton.onClick.AddListener(() =>{ PlaySound(m_offSe); });
        }

        /// <summary>
        /// 効果音を再生します.
        /// </summary>
        /// <param name="se">再生するサウンドIDを指定します.</param>
        private void PlaySound( SoundNameList.SE se)
        {
            // Nothing plays without a SoundSystem or for the INVALIDATE_SE_ID value. Stopping
            // before playing makes rapid taps restart the effect instead of overlapping it.
            if(SoundSystem.instance != null && se != SoundNameList.SE.INVALIDATE_SE_ID)
            {
                SoundSystem.instance.Stop(SoundNameList.GetResource(se));
                SoundSystem.instance.Play(SoundNameList.GetResource(se));
            }
        }
    }
}
