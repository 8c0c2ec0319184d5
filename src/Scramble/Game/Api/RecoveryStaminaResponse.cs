/*
 * Runs base.Execute() and then stores the returned user record with the single-argument AddData
 * overload.
 */
using UnityEngine;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Norberex.UI;

namespace Scramble.Game.Api
{
    [System.Serializable]
    public class RecoveryStaminaResponse : AbstractApiResponse
    {
        [SerializeField] public UserData user;

        public override void Execute()
        {
            base.Execute();

            ServerDataPool.Instance.AddData(user);
        }
    }
}
//EOF
