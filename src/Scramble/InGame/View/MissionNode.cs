/*
 * Empty MonoBehaviour with no fields or methods; attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO.Unity;
using Norberex.BaseSystem.AB;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
	public class MissionNode : MonoBehaviour {


    }
}
