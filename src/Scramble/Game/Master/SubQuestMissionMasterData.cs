/*
 * Declares the sub-quest mission type, which adds only a public parameterless constructor to
 * MissionMasterData.
 */
using UnityEngine;
using System;

namespace Scramble.Game.Master
{
    [Serializable]
    public class SubQuestMissionMasterData : MissionMasterData
    {
        public SubQuestMissionMasterData()
        {

        }
    }
}
