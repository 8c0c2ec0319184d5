/*
 * Multi-quest plate with no behaviour beyond the shared base plate.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SelectDeck
{
    public class MultiQuestPlate : AbstractQuestPlate
    {

    }
}
