/*
 * Back-key listener that runs the base onTapBack handling and then plays m_SE (CANCEL by default)
 * only when that handling ran and m_isPlaySE is set.
 */
using Scramble.Game.Sound;
using UnityEngine;
using Norberex.BaseSystem.Sound;

namespace Scramble.Game.Common
{
    /// <summary>
    /// ObjectBackEventOption
    /// BackEventを受け取ってBackEventListenerComponentのGameObjectに対してaddListenerで登録している処理を行わせる
    /// </summary>
    public class ObjectBackEventOption : BackEventListenerComponent
	{
		public SoundNameList.SE m_SE = SoundNameList.SE.CANCEL;
		public bool m_isPlaySE = true;

		public override bool OnTapBackKey()
		{
			bool result = base.OnTapBackKey();
			if (result && m_isPlaySE)
			{
				SoundSystem.instance.Play(SoundNameList.GetResource(m_SE));
			}
			return result;
		}
	}
}
