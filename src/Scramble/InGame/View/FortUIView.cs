/*
 * Shows a fort's hit points as up to four digit sprites, on top of the base unit UI. SetHP clamps
 * the value to 9999 and walks from the thousands digit down. It hides leading zeros and fetches
 * each remaining digit's sprite from the view manager. The ones digit is always shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.InGame.Model;
using Scramble.InGame.View;

namespace Scramble.InGame.View
{
	public class FortUIView : UnitUIView
	{
		[SerializeField]
		private Image m_hp0001;
		[SerializeField]
		private Image m_hp0010;
		[SerializeField]
		private Image m_hp0100;
		[SerializeField]
		private Image m_hp1000;

		protected override void Awake()
		{
			animator = GetComponent<Animator>();
			rectTransform = GetComponent<RectTransform>();
		}

		public override void UpdataUI(Unit unit, Controller.InGameController controller)
		{
			base.UpdataUI(unit, controller);
		}

		public override void SetHP(Unit owner, ViewManager viewManager)
		{
			base.SetHP( owner, viewManager );

			// Worked example: hp 305 gives thousands 0 (hidden), hundreds 3 (shown, and isZero
			// turns false), tens 0 (shown as 0 because a higher digit was non-zero), ones 5. An hp
			// of 0 shows only the ones digit, 0.
			int val = owner.unitHelth.hp;

			if (val >= 10000)
			{
				val = 9999;
			}

			bool isZero = true;

			//1000
			int no = val/1000;
			if (no == 0 && isZero)
			{
				m_hp1000.gameObject.SetActive( false );
			}
			else
			{
				isZero = false;
				m_hp1000.gameObject.SetActive( true );
				m_hp1000.sprite = viewManager.GetUnitHpNumFont(no);
			}
			val = val%1000;

			//0100
			no = val/100;
			if (no == 0 && isZero)
			{
				m_hp0100.gameObject.SetActive( false );
			}
			else
			{
				isZero = false;
				m_hp0100.gameObject.SetActive( true );
				m_hp0100.sprite = viewManager.GetUnitHpNumFont(no);
			}
			val = val%100;

			//0010
			no = val/10;
			if (no == 0 && isZero)
			{
				m_hp0010.gameObject.SetActive( false );
			}
			else
			{
				isZero = false;
				m_hp0010.gameObject.SetActive( true );
				m_hp0010.sprite = viewManager.GetUnitHpNumFont(no);
			}
			val = val%10;

			//0001
			no = val;
			isZero =false;
			m_hp0001.gameObject.SetActive( true );
			m_hp0001.sprite = viewManager.GetUnitHpNumFont(no);

		}
	}
}
