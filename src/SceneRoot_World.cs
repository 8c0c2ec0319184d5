//--------------------------------------------------------------
//  Title      : SceneRoot_World
//  Description: WORLD
//--------------------------------------------------------------
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Scene;
using Scramble.Game;
using Scramble.Game.Common;
using Scramble.Game.Sound;
using Scramble.Lib;
using Scramble.Lib.UGUI;
using Scramble.Game.World;
using Scramble.Game.World.Common;
using Scramble.Lib.Api;

/// <summary>
/// シーンルート:WORLD
/// </summary>
public class SceneRoot_World : AbstractSceneRoot
{
    /// <summary>
    /// Sets nothing up here; the scene's loading work is done in the overrides below.
    /// </summary>
    public SceneRoot_World()
    {
    }

    /// <summary>
    /// Loads the home BGM and the decide, cancel and flick sound effects when the WORLD scene root
    /// initialises.
    /// </summary>
    protected override void OnInit()
    {
        // サウンド
		SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_02_HOME, false);
        // Each load passes false, the same flag as the BGM load above.
        SoundNameList.Load(SoundNameList.SE.DECIDE, false);
		SoundNameList.Load(SoundNameList.SE.CANCEL, false);
		SoundNameList.Load(SoundNameList.SE.FLICK, false);
    }

    /// <summary>
    /// Termination needs no cleanup, so the coroutine finishes at once.
    /// </summary>
    protected override IEnumerator OnTerm()
    {
        // Ends the coroutine without waiting a frame.
        yield break;
    }
}
