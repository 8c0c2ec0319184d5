/*
 * Scene root for battles: on init it sets the footer's current button to MAX and starts the
 * formation BGM.
 */
using Norberex.BaseSystem;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using System.Collections;
using Scramble.Game.Sound;

namespace Scramble.Game.Photon
{
    public class SceneRoot_Battle : AbstractSceneRoot
    {
        protected override void OnInit()
        {
            Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.MAX);

            SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_03_SET_FORMATION, false);
            SoundResource resource = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_03_SET_FORMATION);
            SoundSystem.instance.Play(resource, null, 0f);
        }

        protected override IEnumerator OnTerm()
        {
            // Termination has nothing to release and finishes immediately.
            yield break;
        }
    }
}
