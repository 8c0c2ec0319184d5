/*
 * Feeds TreasureBoxData into the recycling scroll list and, on Reload, fills each reused row with
 * its gift, both button callbacks and the current button enable state. SetEnableBtn updates that
 * state for rows that exist now and for rows reloaded later.
 */
using System;
using UnityEngine;
using CommonLib.UI.UGUILibrary;

using Scramble.Game.Master;

namespace Scramble.Game.Home.Gift
{
	public class MenuParts_GiftScrollView : InfinityScrollView
	{
		#region Private Fields

		private Action<int> m_receiveCB;
		private Action<int> m_treasureCB;
		private TreasureBoxData[] m_dataList;
		/// <summary>
		/// Starts true, and is kept so that rows built or reused after SetEnableBtn get the same
		/// state.
		/// </summary>
		private bool m_isEnableBtn = true;

		#endregion Private Fields

		#region Public Methods
		public void Setup(TreasureBoxData[] datas, Action<int> receiveCB, Action<int> treasureCB)
		{
			m_receiveCB = receiveCB;
			m_treasureCB = treasureCB;
			m_dataList = datas;
			totalNumberItem = datas.Length;
			Setup(true);
		}

		#endregion Public Methods

		#region Protected Methods

		protected override void Reload(GameObject obj, int indexReload) {
			base.Reload(obj, indexReload);
			
			// A null entry, or a reload before Setup, leaves the row with only the base reload.
			if (m_dataList == null || m_dataList[indexReload] == null) return;

			var gift = obj.GetComponent<MenuParts_GiftBox>();
			gift.Setup(m_dataList[indexReload]);
			gift.SetReceiveBtnCallback(m_receiveCB);
			gift.SetTreasureDetailBtnCallback( m_treasureCB );
			gift.isEnableBtn = m_isEnableBtn;
		}

		#endregion Protected Methods

		/// <summary>
		/// ボタンの有効化／無効化を切り替える処理
		/// </summary>
		/// <param name="isEnable">If set to <c>true</c> is enable.</param>
		public void SetEnableBtn(bool isEnable)
		{
			m_isEnableBtn = isEnable;
			foreach (var indexObj in listItem) {
				// ボタンの有効化を反映する
				indexObj.GetComponent<MenuParts_GiftBox>().isEnableBtn = isEnable;
			}
		}
	}
}
