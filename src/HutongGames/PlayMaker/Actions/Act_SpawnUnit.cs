/*
 * Spawns a unit on the board by playing a card record, looked up by ID, at a given position for
 * the chosen side. OnEnter performs the spawn and finishes immediately.
 */
using Scramble.InGame;
using Scramble.InGame.Controller;
using Norberex.BaseSystem.Scene;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // ユニット生成
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]ユニット生成")]
    public class Act_SpawnUnit : FsmStateAction
    {
        [Tooltip("生成ユニットが自軍ならHOME、敵軍ならVISITOR")]
        public Scramble.InGame.Model.Player.ConnectionType m_ownerType;
        [RequiredField]
        [Tooltip("生成ユニットのID")]
        public FsmInt m_id;
        [RequiredField]
        [Tooltip("生成座標")]
        public FsmVector3 m_pos;

        public override void Reset()
        {
            // Defaults to the first visitor side, which puts spawned units on the opposing side.
            m_ownerType = Scramble.InGame.Model.Player.ConnectionType.VISITOR_1;
            m_id        = 0;
            m_pos       = Vector3.zero;
        }

        public override void OnEnter()
        {
            SpawnUnit();

            Finish();
        }

        void SpawnUnit()
        {
            // A NEUTRAL owner spawns nothing, and the action still finishes.
            if (m_ownerType == Scramble.InGame.Model.Player.ConnectionType.NEUTRAL)
            {
                return;
            }

            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if (igc == null)
            {
                return;
            }

            // The master-data card record for the ID is what UseCard receives.
            var card = Scramble.Stub.MasterAccessor.MasterDataAccessor.GetCardRecord(m_id.Value);

            // Converts the Unity vector to the fixed-point F32Vector3 used by the battle model.
            var pos = new F32Vector3(m_pos.Value);
            igc.UseCard(pos, m_ownerType, card, 1, 0, false, 0, 0);
        }
    }
}
