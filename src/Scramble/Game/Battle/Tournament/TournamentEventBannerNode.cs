/*
 * Shows one event battle banner with its image, a click handler and a countdown to its closing
 * time. When the time is up, it shows the time-up text and the filter image.
 */
using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.AB;

using Scramble.Game.Master;

namespace Scramble.Game.Battle.Tournament {
	public class TournamentEventBannerNode : MonoBehaviour {
		[SerializeField] private ScrambleImage	m_image;
		[SerializeField] private ScrambleImage	m_filterImage;
		[SerializeField] private Button			m_button;
		[SerializeField] private Text			m_timeLimitText;
		[SerializeField] private string			m_timeLimitString = "終了まで";
		[SerializeField] private string			m_timeUpString	  = "終了しました";

		private long	m_limitTime;	// UTC

		private bool	m_isSetup;
		private bool	m_isTimeup		= false;

		private void Update() {
			if(!m_isSetup || m_isTimeup) return;
			// Once the flag turns true, Update stops, so the time-up text set just below is the
			// last update.
			m_isTimeup	= RealTimeManager.LeftTimeBool((ulong)m_limitTime);
			this.UpdateTimeLimitUI();
		}

		public void Setup(EventBattleData data, System.Action<EventBattleData> onClick) {
			var assetManager	= AssetManager.Instance;

			Sprite imageSprite = assetManager.GetAsset("singleassets/" + data.image_url, typeof(Sprite)) as Sprite;
			m_image.SetSprite(imageSprite);
			m_filterImage.SetSprite(imageSprite);

			// The data is captured in the listener, so each click passes this banner's battle to
			// onClick.
			m_button.onClick.AddListener(()=> {
				onClick(data);
			});


			// closed_at is kept as a UTC value and cast to ulong when passed to RealTimeManager.
			m_limitTime	= data.closed_at;
			this.UpdateTimeLimitUI();

			m_isSetup	= true;
		}

		private void UpdateTimeLimitUI() {
			if(m_isTimeup) {
				m_timeLimitText.text			= m_timeUpString;
				m_filterImage.gameObject.SetActive(true);
			}
			else {
				string leftTime		= RealTimeManager.LeftTimeString((ulong)m_limitTime, isEndLine: false);
				m_timeLimitText.text= m_timeLimitString + leftTime;
			}
		}
	}
}
