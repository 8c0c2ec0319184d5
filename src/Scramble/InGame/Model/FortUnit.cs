/*
 * Fort unit whose Die override reports a destroyed fort. After the base handling, and only when
 * isCallDie holds, it adds a broken fort on nowLane and lets every player on the fort's board side
 * attack camps. It then requests a cut-in and plays a random lord voice. In online sudden death it
 * also records the attacker as the fallen-castle finisher and uses sudden-death cut-ins instead of
 * the normal ones.
 */
using System;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.InGame.View;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Unity.IL2CPP.CompilerServices;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// 砦クラスです.
    /// </summary>
	[Il2CppSetOption( Option.NullChecks, false )]
	public class FortUnit : Unit
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ownerType">オーナーのプレイヤー種別</param>
		/// <param name="pos">ユニットポジション</param>
		/// <param name="unitRecord">ユニットレコード</param>
		public FortUnit(Player.ConnectionType ownerType, F32Vector3 pos, UnitRecord unitRecord, UnitArgBase unitArg, InGameController controller)
			: base(ownerType, pos, unitRecord, controller, unitArg)
		{
		}

		/// <summary>
		/// 死亡時の処理
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="attacker"></param>
		public override void Die( InGameController controller, Unit attacker)
		{
			base.Die( controller, attacker );
			if( !isCallDie ) return;
			Player.ConnectionType type = this.unitCreateInfo.ownerType;            
			Player[] enemyPlayers = controller.board.GetPlayers( Utility.GetBoardSide( type ) );
			controller.board.GetEncampmentInfo( type ).AddBrokenMyFortCount( nowLane );
			
			// 各プレイヤーに、城を攻撃できるようにするフラグを設定
			foreach( Player enemyPlayer in enemyPlayers )
			{
				enemyPlayer.SetOnCanCampAttack();
			}

		    bool isSpecial = false;
		    if (attacker.IsSpecialRarity())
		    {
		        isSpecial = true;
		    }

		    // isEnemy is true when the fort's owner is on the PLAYER_TEAM side. Only the other
		    // branch plays FORT_BREAK.
		    bool isEnemy = Utility.GetBoardSide(type) == Board.Side.PLAYER_TEAM;
		    CutinManager cutinManager = controller.cutinManager;
			if( controller.rule.IsSuddenDeath() && Utility.IsOnlineBattleMode() )
			{
				// 砦落としたユニットがトップなので、一番目の奈落カットインを計算する為
				int finisherUnitID = attacker.master.GetFinishUnitID();
				controller.SetFallenCastleUnitID( finisherUnitID );

				// As in the camp, isFinisher stays true until the finish state is already a fallen
				// castle.
				bool isFinisher = !controller.IsFinishStateFallenCastle();
				if( isEnemy )
				{
					cutinManager.RequestSuddenDethFrontBrokenEnemy( isFinisher );
				}
				else
				{
					cutinManager.RequestSuddenDethFrontBrokenPlayer( isFinisher );
					Utility.PlaySE( SoundNameList.SE.FORT_BREAK );
				}
			}
			else
			{
				if( isEnemy )
				{
					// Outside online sudden death, the cut-in takes the attacker's unitId and
					// whether the attacker has special rarity.
					cutinManager.RequestFortBrokenEnemy( attacker.unitId, isSpecial );
				}
				else
				{
					cutinManager.RequestFortBrokenFriend( attacker.unitId, isSpecial );
					Utility.PlaySE( SoundNameList.SE.FORT_BREAK );
				}
			}

			// ボイス 相手・自分　どちらかの兵 50%
			Player player = enemyPlayers[ UnityEngine.Random.Range( 0, enemyPlayers.Length ) ];
			// Same pick as the camp: a random player on the side, then voice 1 or 2 with equal
			// odds.
			int rand = UnityEngine.Random.Range( 0, 2 );
			if( rand == 0 )
			{
				if( player.userData != null )
				{
					Utility.PlayVoice( player.userData.deck.lordMaster.fort_break_voice_1 );
				}
			}
			else
			{
				if( player.userData != null )
				{
					Utility.PlayVoice( player.userData.deck.lordMaster.fort_break_voice_2 );
				}
			}
		}
	}
}
