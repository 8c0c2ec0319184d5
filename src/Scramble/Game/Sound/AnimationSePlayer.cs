/*
 * Maps each SE value to its resource through SoundNameList and plays or stops it on SoundSystem.
 */
using UnityEngine;

namespace Scramble.Game.Sound
{
	/// <summary>
	/// アニメーションでSEを鳴らせるようにする
	/// </summary>
	public class AnimationSePlayer : MonoBehaviour
	{
		void PlaySE(SoundNameList.SE se)
		{
			Norberex.BaseSystem.Sound.SoundResource res = SoundNameList.GetResource(se);
			Norberex.BaseSystem.Sound.SoundSystem.instance.Play(res);
		}

		void StopSE(SoundNameList.SE se)
		{
			Norberex.BaseSystem.Sound.SoundResource res = SoundNameList.GetResource(se);
			Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(res);
		}

		void StopAllSE()
		{
			// Stops every sound in the "se" group, not just one effect.
			Norberex.BaseSystem.Sound.SoundSystem.instance.StopGroup("se");
		}
	}
}
