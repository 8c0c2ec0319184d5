/*
 * Gives scene commands a single place to reach the talk-screen displays. It also runs screen
 * fades, flashes and timed callbacks as coroutines on this component. Init pre-creates each window
 * the loaded script will need, and Start reads the player's name for later text substitution.
 * Flash and StopFlash share m_isFlash, which ends an endless flash loop.
 */
namespace Scramble.Game.TalkEngine {
    using Scramble.Game.TalkEngine.Command;
    using Scramble.Game.Master;
    using Scramble.Lib.Api;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    public class DisplayManager : MonoBehaviour {
        public string userName { get; private set; }
        /// <summary>
        /// False when no window is current, because message is then null, or when the current
        /// message has no speaker.
        /// </summary>
        public bool speakerExists {
            get { return window.message != null && window.message.speaker != null; }
        }

        #region フィールドインスペクター表示用
        [SerializeField] Display.BgDisplay m_bg = null;
        [SerializeField] Display.ActorLayerDisplay m_actorLayer = null;
        [SerializeField] Display.WindowLayerDisplay m_window = null;
        [SerializeField] Display.SoundDisplay m_sound = null;
        [SerializeField] FrontImageDisplay m_sprite = null;
        [SerializeField] Display.ScreenEffectDisplay m_effect = null;
        [SerializeField] InputDisplay m_input = null;
        [SerializeField] ButtonFlashEffectMove m_skipButton = null;
		[SerializeField] Image m_fadeObject = null;
		[SerializeField] Image m_flashObject = null;
        #endregion フィールドインスペクター表示用

        public Display.BgDisplay bg { get { return m_bg; } }
        public Display.ActorLayerDisplay actorLayer { get { return m_actorLayer; } }
        public Display.WindowLayerDisplay window { get { return m_window; } }
        public Display.SoundDisplay sound { get { return m_sound; } }
        public FrontImageDisplay sprite { get { return m_sprite; } }
        public Display.ScreenEffectDisplay effect { get { return m_effect; } }
        public InputDisplay input { get { return m_input; } }
        public ButtonFlashEffectMove skipButton { get { return m_skipButton; } }
		private bool m_isFlash = false;

        /// <summary>
        /// 利用するUIの初期化
        /// </summary>
        public void Init(ScriptManager scriptManager) {
            // Each command kind maps to one window name. CreateWindow ignores names it has already
            // made, so many matching commands still create a single instance.
            foreach (AbstractCommand com in scriptManager.commandList) {
                bool hasWindow = com is WindowCommand;
                if (hasWindow) {
                    window.CreateWindow("DefaultWindow");
                }

                bool hasFullScreen = com is FullScreenCommand;
                if (hasFullScreen) {
                    window.CreateWindow("SdWindow");
                }

                bool hasCustomWindow = com is CustomWindowCommand;
                if (hasCustomWindow) {
                    CustomWindowCommand customCom = com as CustomWindowCommand;
                    window.CreateWindow(customCom.key);
                }
            }
        }

		/// <summary>
		/// Sets the full color on the fade image, then cross-fades its alpha to 0 over durationSec.
		/// The true flag makes the fade ignore Time.timeScale.
		/// </summary>
		public void FadeIn(Color color, float durationSec) {
			m_fadeObject.color = color;
			m_fadeObject.CrossFadeAlpha(0.0f, durationSec, true);
        }

		/// <summary>
		/// Same as FadeIn, but cross-fades toward an alpha of 1.
		/// </summary>
		public void FadeOut(Color color, float durationSec) {
			m_fadeObject.color = color;
			m_fadeObject.CrossFadeAlpha(1.0f, durationSec, true);
        }

		/// <summary>
		/// fadeInMsec, fadeOutMsec and duration are all in milliseconds, and duration is the hold
		/// time at full alpha. A count of -1 loops until StopFlash is called.
		/// </summary>
		public void Flash(Color color, float fadeInMsec, float fadeOutMsec, float duration, int count, System.Action onFinished) {
			StartCoroutine(ExecuteFlash(color, fadeInMsec, fadeOutMsec, duration, count, onFinished));
		}

		/// <summary>
		/// Only clears the flag. An endless flash stops at the next loop check, after its current
		/// cycle finishes.
		/// </summary>
		public void StopFlash() {
			m_isFlash = false;
		}

        public void Wait(float durationSec, System.Action action) {
            StartCoroutine(WaitForSeconds(durationSec, action));
        }

		private IEnumerator ExecuteFlash(Color color, float fadeInMsec, float fadeOutMsec, float duration, int count, System.Action onFinished) {
			m_isFlash = true;
			m_flashObject.color = color;
			// A zero-length cross-fade makes every flash start from invisible.
			m_flashObject.CrossFadeAlpha(0.0f, 0.0f, true);
			// With -1 the callback fires before the first cycle, because the loop has no natural
			// end. Positive counts fire it after the last cycle, and 0 or other negative counts
			// fire it at once.
			if( count == -1 )
			{
				if( onFinished != null )
				{
					onFinished();
				}
				//ループ
				while (m_isFlash) {
					m_flashObject.CrossFadeAlpha(1.0f, fadeInMsec / 1000.0f, true);
					// Waits for the fade-in plus the hold. Example: fadeInMsec 200 and duration
					// 300 wait 0.5 s, then a fadeOutMsec of 100 waits 0.1 s, giving a 0.6 s cycle.
					// These waits follow Time.timeScale while the cross-fades ignore it.
					yield return WaitForSeconds((fadeInMsec + duration) / 1000.0f, null);
					m_flashObject.CrossFadeAlpha(0.0f, fadeOutMsec / 1000.0f, true);
					yield return WaitForSeconds(fadeOutMsec / 1000.0f, null);
				}
			}
			else
			{
				for (int i = 0; i < count; i++) {
					m_flashObject.CrossFadeAlpha(1.0f, fadeInMsec / 1000.0f, true);
					yield return WaitForSeconds( ( fadeInMsec + duration ) / 1000.0f, null );
					m_flashObject.CrossFadeAlpha(0.0f, fadeOutMsec / 1000.0f, true);
					yield return WaitForSeconds( fadeOutMsec / 1000.0f, null );
				}
				if( onFinished != null )
				{
					onFinished();
				}
			}
		}

        /// <summary>
        /// ExecuteFlash yields this iterator, so the flash waits for it to finish. The new
        /// WaitForSeconds inside is Unity's class, not this method.
        /// </summary>
        private IEnumerator WaitForSeconds(float durationSec, System.Action action) {
            yield return new WaitForSeconds(durationSec);

            if (action != null) {
                action();
            }
        }

        // Use this for initialization
        void Start() {
            {
                ServerDataPool pool = ServerDataPool.Instance;
                // Takes the first entry of the user data list. A null entry, or one that isn't
                // UserData, makes the as-cast null, and the name falls back to a default.
                UserData userData = pool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

                if (userData == null) {
                    userName = "あなた";
                }
                else {
                    // userName stays null until Start has run. NotTag substitutes it for $name.
                    userName = userData.name;
                }
            }
        }

        // Update is called once per frame
        void Update() {

        }
    }
}
