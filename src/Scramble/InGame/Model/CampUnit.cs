/*
 * Camp unit whose Die override handles the loss of a side's camp. A boss built while a non-dummy
 * camp already exists on its side links to that camp and becomes a dummy, which gets no extra
 * death handling. A real camp's death records the finishing unit ID and marks the side's camp
 * broken. It also requests a cut-in, plays a random lord voice, destroys every unit on its side
 * and plays explosion sounds.
 */
using System;
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using PRIVAVO.Unity;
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
	/// 城ユニットです.
	/// </summary>
	[Il2CppSetOption( Option.NullChecks, false )]
	public class CampUnit : Unit
	{
		/// <summary>
		/// 使い魔の場合は、本物の城のインスタンスを保持する
		/// </summary>
		private CampUnit m_realCamp;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ownerType">オーナーのプレイヤー種別</param>
		/// <param name="pos">ユニットポジション</param>
		/// <param name="unitRecord">ユニットレコード</param>
		public CampUnit(Player.ConnectionType ownerType, F32Vector3 pos, UnitRecord unitRecord, UnitArgBase unitArg, InGameController controller)
			: base(ownerType, pos, unitRecord, controller, unitArg)
		{
			// The first CampUnit on the owner's side that is not itself a dummy becomes the real
			// camp. If none exists yet, the boss stays a real camp.
			if( unitArg != null && unitArg.isBoss )
			{
				List<Unit> camps = controller.board.GetUnits( ownerType );
				foreach( Unit camp in camps )
				{
					if( camp is CampUnit && !(camp as CampUnit).isDummyCamp )
					{
						m_realCamp = camp as CampUnit;
						break;
					}
				}
			}
		}


		/// <summary>
		/// 守護使い魔かどうか
		/// </summary>
		/// <value>true:守護使い魔 false:ダメージに反応しない使い魔</value>
		public bool isDummyCamp
		{
			get
			{
				return !(m_realCamp == null);
			}
		}

		/// <summary>
		/// 使い魔が守護モードの場合は、本物の城を返す
		/// </summary>
		public Unit realCamp
		{
			get
			{
				return m_realCamp;
			}
		}

		/// <summary>
		/// 死亡時の処理
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="attacker"></param>
		public override void Die( InGameController controller, Unit attacker)
		{
			// The shared death handling in base.Die runs for every camp, and a dummy stops right
			// after it.
			base.Die( controller, attacker );
			
			if ( isDummyCamp ) {
				return;
			}

			
			// The finisher ID is recorded before the isCallDie check below, so it is set even when
			// the rest of this handling is skipped.
			if ( attacker != null )
			{
				Int32 finisherUnitID = attacker.master.GetFinishUnitID();
				Player.ConnectionType type = attacker.unitCreateInfo.ownerType;
				Player player = controller.board.GetPlayer( type );
				player.SetFinisherUnitID( finisherUnitID );

				// 奈落へ落としたユニットIDを記録しておく
				if( unitCreateInfo.IsPlayerTeam() )
				{
					// 自分の城の場合は、オンライン時にのみ設定する
					if( Utility.IsOnlineBattleMode() )
					{
						controller.SetFallenCastleUnitID( finisherUnitID );
					}
				}
				else
				{
					// 相手の城の場合は、設定する
					controller.SetFallenCastleUnitID( finisherUnitID );
				}
			}

			if( !isCallDie ) return;
			controller.board.GetEncampmentInfo( unitCreateInfo.ownerType ).isCampBroken = true;
			controller.viewManager.ShakeMainCamera( 1 );

			CutinManager cutinMgr = controller.cutinManager;
			if( unitCreateInfo.IsPlayerTeam() )
			{
				// isFinisher stays true until the finish state is already a fallen castle. The own
				// team gets RequestRakujyou and the other side gets RequestCampBrokenFriend.
				bool isFinisher = !controller.IsFinishStateFallenCastle();

				cutinMgr.RequestRakujyou( isFinisher );
			}
			else
			{
				bool isFinisher = !controller.IsFinishStateFallenCastle();

				cutinMgr.RequestCampBrokenFriend( isFinisher );
			}

			// ボイス 相手・自分　どちらかの兵 50%
			Player[] players = controller.board.GetPlayers( Utility.GetBoardSide( unitCreateInfo.ownerType ) );
			// Random.Range with int bounds excludes the maximum, so the index runs from 0 to
			// Length - 1 and rand is 0 or 1 with even odds.
			Player voicePlayer = players[ UnityEngine.Random.Range( 0, players.Length ) ];
			int rand = UnityEngine.Random.Range( 0, 2 );
			if( rand == 0 ) 
			{
				if( voicePlayer.userData != null )
				{
					Utility.PlayVoice( voicePlayer.userData.deck.lordMaster.camp_break_voice_1 );
				}
			}
			else
			{
				if( voicePlayer.userData != null )
				{
					Utility.PlayVoice( voicePlayer.userData.deck.lordMaster.camp_break_voice_2 );
				}
			}
					
			
			// ユニットをなくす
			controller.board.DestroyAllUnit( Utility.GetBoardSide( unitCreateInfo.ownerType ), true, false, controller );
			
			// 爆発のSEを流す
			Utility.PlaySE( SoundNameList.SE.CAMP_BOMB, 0.1f );
			Utility.PlaySE( SoundNameList.SE.CAMP_BOMB, 0.5f );
			Utility.PlaySE( SoundNameList.SE.CAMP_BOMB, 0.6f );
			Utility.PlaySE( SoundNameList.SE.CAMP_BOMB, 0.9f );
		}
	}
}
