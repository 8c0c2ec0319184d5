using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.Api;


/// <summary>
/// Shows one entry of an item set: a name label plus a generated item icon placed at an anchor.
/// </summary>
public class ShopItemSetDetailNode : MonoBehaviour
{
		[SerializeField] private GameObject m_ItemBase;					// アイテム候補.
		[SerializeField] private Transform m_ItemAnchor;				// アイテム召喚位置.
		[SerializeField] private Text		m_ItemNameText;					// アイテム名.

		//
		///	@param title			アイテム名.
		///	@param itemType  アイテム種別.
		///	@param quantity アイテム数.
		///	@param itemMasterId	アイテムマスターID.
		//			
		public void SetItemData(string title, int itemType, int quantity, int itemMasterId)
		{
				
				
				// アイテム名.
				SetStringParameter(m_ItemNameText, title);
				// アイテム.
				MenuParts_ItemBase itemBase =	MenuParts_ItemBase.Generate(itemType, quantity, itemMasterId, m_ItemBase);
				// 生成場所、サイズ.
				itemBase.transform.SetParent(m_ItemAnchor);
				// The icon is centred on the anchor at unit scale, whatever its transform held
				// after SetParent.
				itemBase.transform.localPosition = Vector3.zero;
				itemBase.transform.localScale = Vector3.one;
		}

		/// <summary>
		// Text型に指定した文字列を設定する.
		/// </summary>
		/// <param name="text">指定するText型.</param>
		/// <param name="str">指定する文字列.</param>
		private void SetStringParameter(Text text, string str)
		{
				// NULLチェック.
				if (text == null)
				{
						// A missing label is skipped silently, so unwired fields do not throw.
						return;
				}

				// 指定文字列が空じゃなかったら
				if (!string.IsNullOrEmpty(str))
				{
						// 指定文字列を設定して有効化
						text.text = str;
						text.enabled = true;
				}
				else
				{
						// 空の文字列を設定して無効化
						text.text = string.Empty;
						// An empty or null string hides the label, so no blank text area is left
						// showing.
						text.enabled = false;
				}
		}

		/// <summary>
		/// Text型に指定した数値を設定する.
		/// </summary>
		/// <param name="text">指定するText型.</param>
		/// <param name="num">指定する数値.</param>
		/// <param name="digit">桁数.</param>
		private void SetNumParameter(Text text, int num, int digit)
		{
				// NULLチェック.
				if (text == null)
				{
						// Zero-pads num to digit places; for example, num 7 with digit 3 gives
						// "007".
						return;
				}

				// 表示桁数.
				var sNum = "{0:D" + digit.ToString() + "}";
				// 先頭に0を表示 digit桁分で.
				var str = string.Format(sNum, num);
				text.text = str;
				return;
		}
}
