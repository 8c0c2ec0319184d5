/*
 * Serializable tutorial deck data: units as an id and a level (default 1), plus a magic-card
 * disable flag.
 */
using System;

namespace Scramble.InGame.Model
{
	[Serializable]
	public class TutorialUnitSetting
	{
		public int m_id;
		public int m_lv = 1;
	}

	[Serializable]
	public class TutorialDeckSetting
	{
		public TutorialUnitSetting[] m_unitData;
		public bool m_disableMagicCard;
	}
}
