/*
 * Marks a card's unit with two icons: one for its targeting pattern and one for what it can
 * attack. Each group is picked by an if-chain in which the first match wins.
 */
using UnityEngine;
using Scramble.Stub.MasterAccessor;
using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.InGame.View
{
	/// <summary>
	/// カード攻撃属性アイコン
	/// </summary>
	public class CardPropertyIcon : MonoBehaviour, ICardData
	{
		[SerializeField]
		private GameObject m_attackSingle;

		[SerializeField]
		private GameObject m_attackMulti;

		[SerializeField]
		private GameObject m_attackGround;

		[SerializeField]
		private GameObject m_attackGroundAndAir;

		[SerializeField]
		private GameObject m_fort;

		public void SetData(CardRecord cardRecord)
		{
			UnitMasterData.AttackKind attackType = cardRecord.GetUnitRecord().GetAttackType();
			UnitMasterData.UnitAttackTargetPuttern unitAttackTargetPuttern = cardRecord.GetUnitRecord().GetUnitAttackTargetPuttern();
			// Only the SINGLE and AREA patterns have an icon; any other pattern leaves both
			// hidden.
			if (unitAttackTargetPuttern == UnitMasterData.UnitAttackTargetPuttern.SINGLE)
			{
				m_attackSingle.SetActive(true);
			}
			else if (unitAttackTargetPuttern == UnitMasterData.UnitAttackTargetPuttern.AREA)
			{
				m_attackMulti.SetActive(true);
			}

			// A servant priority of 0 shows the fort icon, checked before sky attack. Otherwise
			// the unit shows the ground-and-air icon if it can hit the sky, or the ground icon if
			// not.
			if(cardRecord.GetUnitRecord().GetAttackServantPriority() == 0)
			{
				m_fort.SetActive(true);
			}
			else if (cardRecord.GetUnitRecord().IsAttackSky())
			{
				m_attackGroundAndAir.SetActive(true);
			}
			else
			{
				m_attackGround.SetActive(true);
			}
			
		}
	}
}
