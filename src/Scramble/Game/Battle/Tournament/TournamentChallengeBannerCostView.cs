/*
 * Fills the entry cost part of a tournament banner from an EventBattleData: the stone cost, the
 * key count, and the icon of the ticket the event accepts.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Battle.Tournament
{
	/// <summary>
	/// TournamentCostPopupの参加費部分のクラス
	/// </summary>
	public class TournamentChallengeBannerCostView : MonoBehaviour
	{
		[SerializeField] private Text m_stoneCostText;
		[SerializeField] private Text m_keyCostText;
		[SerializeField] private ScrambleImage m_keyImage;

		public void Setup(EventBattleData data)
		{
			var assetMng = AssetManager.Instance;

			m_stoneCostText.text = data.cost.ToString();
			// 大会参加に必要なスクランブル鍵は、全部共通で1つ
			m_keyCostText.text = "1";

			//クエストチケットのIDによって、使えるチケットが変わるので、2種類用意する
			string imageKey = string.Empty;
			switch (data.ticket_id)
			{
				// 大会参加チケット
				case 4000:
					imageKey = "icon_item_0101";
					break;
				// アイテムガチャチケット
				case 4001:
					imageKey = "icon_item_0102";
					break;
			}

			// A ticket id outside the two cases leaves imageKey empty, so the image keeps its
			// current sprite.
			if (imageKey != string.Empty)
			{
				var spr = assetMng.GetAsset("spritepackingassets/" + imageKey, typeof(Sprite)) as Sprite;
				m_keyImage.SetSprite(spr);
			}
		}
	}
}
