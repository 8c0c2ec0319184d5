/*
 * Holds one unit's attack settings and attack state, and provides target search, lock-on, hit
 * testing and damage calculation for subclasses that implement Attack. The constructor copies
 * interval, delay, power and range data from the unit record, lets the unit argument override the
 * powers, the on-hit buff and the already-attacked list, and mirrors range offsets for units on
 * the negative side of the board. SearchTarget chooses m_targetUnit from the units of targetTeam,
 * and IsTargetAttackArea sets the lock flag once that target is inside the attack range. IsLockOn
 * and IsCancelAttack treat a lock as live only while both hold, and UnLock drops the target and
 * pushes the attack counter forward by the next-target cool time. The static helpers
 * CreateRangeCollision, isHitUnit and GetHitUnits build shapes from an AttackRangeRecord and test
 * units against them, reading their settings through owner.unitAttack.
 */
using Scramble.Game.Master;
using player = Scramble.InGame.Model.Player;
using PRIVAVO.Unity.FixedPoint;
using F32 = PRIVAVO.Unity.FixedPoint;
using UnityEngine;
using Scramble.InGame.Controller;
using System.Linq;
using Scramble.InGame.Collision;
using Scramble.Stub.MasterAccessor;
using System.Collections.Generic;
using Board = Scramble.InGame.Model.Board;
using Scramble.Stub.MasterDataModel;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// Subclasses supply Attack and may override SearchTarget, IsLockOn, IsTargetAttackArea and
    /// IsCancelAttack, which are virtual; every other member, including the static range helpers,
    /// is shared as written.
    /// </summary>
    public abstract class UnitAttackBase
    {
        //----------------------------
        // private_パラメータ
        //----------------------------
        private Board.Side m_targetTeam;                //ターゲットになれる陣営

        private int m_waitBeforeAttack;                 // 攻撃開始から、ダメージ判定までの待機時間ms

        /// <summary>
        /// Filled by InitializeAttackAnimation, not by the constructor, so it stays zero until that
        /// method has run for the owner.
        /// </summary>
        private int m_waitAnimationTime;                // 攻撃開始から、アニメーションのダメージ判定時点までの待機時間ms

        /// <summary>
        /// Protected so subclasses can change the base values directly; GetAttackPower and
        /// GetBreakPower add the buff terms on top at hit time and never write these fields back.
        /// </summary>
        protected int m_attackPower;                    // ユニットの攻撃力
        protected int m_breakPower;                     // ユニットの拠点攻撃力
        /// <summary>
        /// The constructor fills this from the record. InitializeAttackAnimation overwrites it with
        /// the animation wait when the owner's attack object is a UnitAttackNone.
        /// </summary>
        private int m_attackTime;                       // ユニットの攻撃間隔時間ms
        private F32.FFloat32 m_attackSpeed;             // ユニットの攻撃速度。基本値=1 

        /// <summary>
        /// Added to m_attackTimeCount each time UnLock runs, rather than being counted down
        /// separately.
        /// </summary>
        private int m_nextTargetCoolTime;               // 倒した後の次のターゲットを狙うクールタイムms
        private int m_spawnUnitId;                      // 召喚ユニットのID
        /// <summary>
        /// Because UnLock adds the next-target cool time to it, this counter can run ahead of the
        /// time that has really passed since the attack started.
        /// </summary>
        private int m_attackTimeCount;                  // アタック開始後から時間計測するためのカウンター
        private bool m_isCoolTime;                      //クールタイム状態かのフラグ
        /// <summary>
        /// Set true only by IsTargetAttackArea on a range hit, or through the public setter, and
        /// cleared by UnLock. IsLockOn needs this flag and a still-eligible stored target.
        /// </summary>
        private bool m_isLockOn;                        //ロックオンの有無フラグ
        /// <summary>
        /// Chosen by SearchTarget and cleared by UnLock; IsLockOn, and through it IsCancelAttack,
        /// treat null as having no lock.
        /// </summary>
        private Unit m_targetUnit;                      //現在ロックしているターゲットユニット

        protected AttackTargetSelect m_targetSelecter;  //攻撃ターゲットの判別クラス

        /// <summary>
        /// The constructor sets this to zero, and no member of this class writes it afterward.
        /// </summary>
        private int m_delayTime;                        //追加ディレイ時間ms(ロックオンしてから攻撃判定までの時間の調整用)
        private bool m_rotateFace;                      //移動攻撃時の顔だけロックオンモーションを行うか（主にBossサーキュレーター用）
        private bool m_rotateArea;                      //アタックエリアを回転させるか

        private UnitBuff.BuffData m_addBuffData;        //攻撃時に付与したいバフ情報
        private int m_damage;                           //与えたダメージ
        private Unit m_damageTargetUnit;                //ダメージ対象ユニットのUnit

        /// <summary>
        /// The record radius plus the owner's body range, worked out once in the constructor;
        /// values above 5 also switch on m_isDetourTrack there.
        /// </summary>
        private F32.FFloat32 m_searchRadius;            //索敵範囲
        /// <summary>
        /// Built once from m_searchRadius. IsLockonTarget places it at the owner's position for
        /// each check and tests it against the target's be-searched collision.
        /// </summary>
        private UnitCollisionCircle m_searchCollision;  //索敵判定

        /// <summary>
        /// The constructor does not create this one; it is assigned only through
        /// swimSearchCollision, and IsLockonTarget reads it in place of m_searchCollision while the
        /// owner swims.
        /// </summary>
        private UnitCollisionCircle m_swimSearchCollision;  //川
        private AttackRangeRecord m_attackRange;        //攻撃範囲
        /// <summary>
        /// Used in place of m_attackRange whenever the owner is swimming; the constructor leaves it
        /// unassigned, and only the swimAttackRange setter fills it.
        /// </summary>
        private AttackRangeRecord m_swimAttackRange;        //攻撃範囲

        private bool m_isContinuationAttack;            //連続攻撃フラグ
        private int m_continuationMinTime;              //連続攻撃の直前のアタック時間がこの時間より短いとターゲット交代。既にロックオン中のターゲットがいる場合はキャンセルしない。

        public const int CONTINUATION_DAMAGE_RATE_NUM = 6; //連続攻撃の設定数（固定値 増やすなら後ろに追加する）
        /// <summary>
        /// Six multipliers indexed by whole seconds of m_continuationTime in GetDamage; all start
        /// at zero, and a zero first entry disables the scaling entirely.
        /// </summary>
        private FFloat32[] m_continuationDamageRate;    //連続攻撃時の与えるダメージの倍率

        /// <summary>
        /// GetDamage reads this as milliseconds; nothing in this class advances it, so callers must
        /// keep it current.
        /// </summary>
        private int m_continuationTime;                 //連続攻撃を継続している時間
        private bool m_isNotAttackSameTarget;    //ターゲットにした敵を一度ターゲットにしたら次に同じ敵を攻撃しない

        /// <summary>
        /// Creation ids that IsLockonTarget and isHitUnit refuse while the skip-same-target flag is
        /// on; no member of this class adds ids to it.
        /// </summary>
        private List<int> m_attackedUnitCreateId;    // 攻撃リスト

        private int m_attackVoiceCount;                         // アタックボイスをならす頻度変更

        /// <summary>
        /// Checked first by IsCancelAttack, where true stops any cancellation regardless of the
        /// lock state.
        /// </summary>
        private bool m_isImpossibleAttackCancel;                // 攻撃終了まで遷移するか

        private bool m_isTargetWarp;                              //ターゲットに対して攻撃範囲 on
        private bool m_isAttackSwimOnly;                        //川にいるユニットにしか攻撃しない
        /// <summary>
        /// Set only by the constructor. When true, IsLockonTarget keeps using the search circle
        /// even when IsCanTarck reports the target unreachable.
        /// </summary>
        private bool m_isDetourTrack;        //迂回攻撃
        private bool m_isAssault;        //突撃
        private int m_assaultAttackDamageTime;

        //----------------------------
        // メソッド
        //----------------------------

        /// <summary>
        /// ●攻撃
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="controller"></param>
        public abstract void Attack(Unit owner, InGameController controller);

        //----------------------------
        // コンストラクタ
        //----------------------------

        /// <summary>
        /// ●UnitAttackのParameter取得コンストラクタ
        /// </summary>
        /// <param name="unitRecord"></param>
        /// <param name="unitArg"></param>
        public UnitAttackBase(UnitRecord unitRecord, UnitArgBase unitArg, Unit owner) //毎回値を取らないようメンバ変数に設定
        {
            //Standby-Attack-Cooltimeの値を取得し設定
            m_attackTime = unitRecord.GetAttackInterVal();

            //ダメージ判定までの待機時間を取得
            m_waitBeforeAttack = unitRecord.GetDamageDelayTime();

            //Next-Target-Cool-Time
            m_nextTargetCoolTime = unitRecord.GetNextTargetCoolTime();

            m_delayTime = 0;

            // Search reach is measured from the owner's body edge: a record radius of 3 with a
            // body range of 0.5 gives a stored radius of 3.5.
            m_searchRadius = new F32.FFloat32(unitRecord.GetSearchRadius()) + owner.unitBody.bodyRange;
            // Fixed-point comparison with 5: a record radius of 4.8 plus a body range of 0.5 gives
            // 5.3 and turns detour tracking on, while 4.5 plus 0.5 gives exactly 5 and leaves it
            // off.
            if (this.m_searchRadius > 5)
            {
                this.m_isDetourTrack = true;
            }

            // Per-kind priorities and the ground, sky, river and swim flags go into one selector;
            // every later GetPriority call in this class treats a result of 0 as not attackable.
            m_targetSelecter = new AttackTargetSelect(
                unitRecord.GetAttackServantPriority(),
                unitRecord.GetAttackFortPriority(),
                unitRecord.GetAttackCampPriority(),
                unitRecord.GetAttackTowerPriority(),
                unitRecord.IsAttackGround(),
                unitRecord.IsAttackSky(),
                unitRecord.IsAttackInRiver(),
                unitRecord.IsAttackSwim()
                );

            m_rotateFace = unitRecord.IsAttackRotateFace();
            m_rotateArea = unitRecord.IsAttackRotateArea();
            m_isNotAttackSameTarget = unitRecord.IsNotAttackSameTarget();
            m_isLockOn = false;
            // With a base speed of 1, GetAttackSpeed returns only the buff multiplier and the
            // river penalty until attackSpeed is changed.
            m_attackSpeed = new F32.FFloat32(1f);

            m_isContinuationAttack = false;
            // Every entry is set to zero below, which leaves the continuation scaling in GetDamage
            // off until some caller writes the array.
            m_continuationDamageRate = new FFloat32[CONTINUATION_DAMAGE_RATE_NUM];
            m_continuationTime = 0;

            m_attackedUnitCreateId = new List<int>();

            for (int i = 0; i < CONTINUATION_DAMAGE_RATE_NUM; i++)
            {
                m_continuationDamageRate[i] = F32.FFloat32.kZero;
            }

            // A list supplied in the unit argument forces the skip-same-target rule on even when
            // the record turned it off, and takes the place of the empty list created just above.
            if (unitArg.attackedUnitCreateId != null)
            {
                this.m_isNotAttackSameTarget = true;
                m_attackedUnitCreateId = unitArg.attackedUnitCreateId;
            }

            // The on-hit buff comes only from the unit argument; the record supplies none, so
            // without an argument buff the field is null.
            if (unitArg.attackBuff != null)
            {
                this.addBuffData = unitArg.attackBuff;
            }
            else
            {
                this.addBuffData = null;
            }

            //ユニットの攻撃力を取得し設定
            if (unitArg.isUseAttackPower)
            {
                // The unit argument value is used when its flag is set, and the master record
                // value otherwise; break power below follows the same rule with its own flag.
                this.m_attackPower = unitArg.attackPower;
            }
            else
            {
                this.m_attackPower = unitRecord.GetAttackPower();
            }

            if (unitArg.isUseBreakPower)
            {
                this.m_breakPower = unitArg.breakPower;
            }
            else
            {
                this.m_breakPower = unitRecord.GetBreakPower();
            }

			int index = unitRecord.GetAttackAreaId();

			// A fresh range is created from the record's area id, and ReverseAttackRange below may
			// then change this same instance in place.
			attackRange = AttackRangeRecord.Create( index );

            //攻撃者が陣営状態で画面が西側の場合設定範囲を反転(*-1)する
            if ( Utility.GetBoardAbsoluteLocation(owner.unitCreateInfo.ownerType) == Board.AbsoluteLocation.NEGATIVE && !this.m_rotateArea)
            {
                // For negative-side owners with a non-rotating area, every offset is negated, so
                // (0, 2) becomes (0, -2). Rotating areas skip this and are oriented by
                // CreateRangeCollision from the move direction.
                ReverseAttackRange(this.attackRange);
            }

            //攻撃対象ユニットの 指定陣営(陣営の反転or陣営固定)をセット
            if (unitRecord.GetTargetTeam() == UnitRecord.TargetTeam.REVERSE)
            {
                // REVERSE uses the side derived from the owner's own connection type; any other
                // setting uses the rival team stored in the create info.
                m_targetTeam = Utility.GetBoardSide(owner.unitCreateInfo.ownerType);
            }
            else
            {
                m_targetTeam = owner.unitCreateInfo.rivalTeam;
            }

            // Created after m_searchRadius is final, body range included, so the circle matches
            // the radius used in the detour check above.
            m_searchCollision = new UnitCollisionCircle(m_searchRadius);
            m_targetUnit = null;

        }

        /// <summary>
        /// ●ターゲットになれる陣営の取得
        /// </summary>
        /// <returns></returns>
        public Board.Side targetTeam
        {

            get
            {
                return (m_targetTeam);
            }

        }

        /// <summary>
        /// ●攻撃開始から、ダメージ判定までの待機時間ms
        /// </summary>
        /// <returns></returns>
        public int waitBeforeAttack
        {
            get { return (m_waitBeforeAttack); }
            set { m_waitBeforeAttack = value; }
        }

        /// <summary>
        /// ●攻撃開始から、アニメーションのダメージ判定までの待機時間ms
        /// </summary>
        /// <returns></returns>
        public int waitAnimationTime
        {
            get { return (m_waitAnimationTime); }
            set { m_waitAnimationTime = value; }
        }

        /// <summary>
        /// ●攻撃力
        /// </summary>
        /// <returns></returns>
        public int attackPower
        {
            get { return (m_attackPower); }
            set { m_attackPower = value; }
        }

        /// <summary>
        /// ●拠点攻撃力
        /// </summary>
        /// <returns></returns>
        public int breakPower
        {
            get { return (m_breakPower); }
            set { m_breakPower = value; }
        }

        /// <summary>
        /// ●攻撃間隔時間ms
        /// </summary>
        /// <returns></returns>
        public int attackTime
        {
            get { return m_attackTime; }
            set { m_attackTime = value; }
        }

        /// <summary>
        /// ●攻撃速度
        /// </summary>
        /// <returns></returns>
        public F32.FFloat32 attackSpeed
        {
            get { return m_attackSpeed; }
            set { m_attackSpeed = value; }
        }


        /// <summary>
        /// ●クールタイム時間
        /// </summary>
        /// <returns></returns>
        public int nextTargetCoolTime
        {
            get { return m_nextTargetCoolTime; }
        }

        /// <summary>
        /// ●召喚ユニットのID
        /// </summary>
        /// <returns></returns>
        public int spawnUnitId
        {
            get { return m_spawnUnitId; }
            set { m_spawnUnitId = value; }
        }

        /// <summary>
        /// ●アタック開始後の経過時間
        /// </summary>
        /// <returns></returns>
        public int attackTimeCount
        {
            // UnLock also writes this counter, adding the next-target cool time to whatever value
            // it holds.
            get { return m_attackTimeCount; }
            set { m_attackTimeCount = value; }
        }

        /// <summary>
        /// ●クールタイム中かどうか
        /// </summary>
        /// <returns></returns>
        public bool isCoolTime
        {
            get { return (m_isCoolTime); }
            set { m_isCoolTime = value; }
        }

        /// <summary>
        /// ●ロックオン判定
        /// </summary>
        /// <returns></returns>
        public bool isLockOn
        {
            get { return (m_isLockOn); }
            set { m_isLockOn = value; }
        }

        /// <summary>
        /// ●ロックオンしているターゲットの保存
        /// </summary>
        /// <returns></returns>
        public Unit targetUnit
        {
            get { return (m_targetUnit); }
            set { m_targetUnit = value; }
        }

        /// <summary>
        /// ●ターゲットの判別
        /// </summary>
        /// <returns></returns>
        public AttackTargetSelect targetSelecter
        {
            get { return (m_targetSelecter); }
        }

        /// <summary>
        /// ●追加ディレイ
        /// </summary>
        /// <returns></returns>
        public int delayTime
        {
            // Always 0 in the shown code, because only the constructor assigns the backing field.
            get { return (m_delayTime); }
        }

        /// <summary>
        /// ●移動攻撃時の顔だけロックオンモーション
        /// </summary>
        /// <returns></returns>
        public bool rotateFace
        {
            get { return (m_rotateFace); }
        }

        /// <summary>
        /// ●アタックエリアを回転
        /// </summary>
        /// <returns></returns>
        public bool rotateArea
        {
            get { return (m_rotateArea); }
        }

        /// <summary>
        /// ●攻撃時にかけたいバフ情報
        /// </summary>
        /// <returns></returns>
        public UnitBuff.BuffData addBuffData
        {
            get { return (m_addBuffData); }
            set { m_addBuffData = value; }
        }

        /// <summary>
        /// ●与えたダメージ
        /// </summary>
        /// <returns></returns>
        public int damage
        {
            get { return (m_damage); }
            set { m_damage = value; }
        }

        /// <summary>
        /// ●ダメージ対象ユニットのUnit
        /// </summary>
        /// <returns></returns>
        public Unit damageTargetUnit
        {
            get { return (m_damageTargetUnit); }
            set { m_damageTargetUnit = value; }
        }

        /// <summary>
        /// ●索敵範囲
        /// </summary>
        public FFloat32 searchRadius
        {
            get { return m_searchRadius; }
            // Only the stored number changes here; m_searchCollision keeps the radius it was given
            // in the constructor.
            set { m_searchRadius = value; }
        }

        /// <summary>
        /// The only way the swimming search circle gets set; IsLockonTarget uses it in place of the
        /// normal circle while the owner swims.
        /// </summary>
        public UnitCollisionCircle swimSearchCollision
        {
            get { return m_swimSearchCollision; }
            set { this.m_swimSearchCollision = value; }
        }

        /// <summary>
        /// ●攻撃範囲
        /// </summary>
        public AttackRangeRecord attackRange
        {
            get { return m_attackRange; }
            set { m_attackRange = value; }
        }

        /// <summary>
        /// Swimming owners test against this range instead of attackRange in IsLockonTarget and
        /// IsTargetAttackArea.
        /// </summary>
        public AttackRangeRecord swimAttackRange
        {
            get { return m_swimAttackRange; }
            set { m_swimAttackRange = value; }
        }

        /// <summary>
        /// ●連続攻撃
        /// </summary>
        public bool isContinuationAttack
        {
            get { return m_isContinuationAttack; }
            set { m_isContinuationAttack = value; }
        }

        /// <summary>
        /// ●連続攻撃の直前のアタック時間がこの時間より短いとターゲット交代。既にロックオン中のターゲットがいる場合はキャンセルしない。
        /// </summary>
        public int continuationMinTime 
        {
            get { return m_continuationMinTime; }
            set { m_continuationMinTime = value; }
        }

        /// <summary>
        /// ●連続攻撃時の与えるダメージの倍率
        /// </summary>
        public FFloat32[] continuationDamageRate
        {
            // A replacement array needs at least CONTINUATION_DAMAGE_RATE_NUM entries, because
            // GetDamage can index up to the last of them.
            get { return m_continuationDamageRate; }
            set { m_continuationDamageRate = value; }
        }

        /// <summary>
        /// ●連続攻撃を継続している時間
        /// </summary>
        public int continuationTime
        {
            get { return m_continuationTime; }
            set { m_continuationTime = value; }
        }

        /// <summary>
        /// ●ターゲットにした敵を一度ターゲットにしたら次に同じ敵を攻撃しない
        /// </summary>
        public bool isNotAttackSameTarget
        {
            get { return m_isNotAttackSameTarget; }
        }

        //流用できないので、スキルで使ったユニットに使用不許可
        public void SetNotAttackSameTarget(bool flag)
        {
            // Lets a caller switch the skip-same-target rule off again after the constructor
            // forced it on for a supplied list; the list itself is left as it is.
            this.m_isNotAttackSameTarget = flag;
        }
        /// <summary>
        ///　攻撃リスト用の変数
        /// </summary>
        public List<int> attackedUnitCreateId
        {
            // Replacing the list here leaves isNotAttackSameTarget unchanged, so the new ids are
            // consulted only when that flag is already on.
            get { return m_attackedUnitCreateId; }
            set { m_attackedUnitCreateId = value; }
        }
        /// <summary>
        /// アタックボイス用のカウント用
        /// </summary>
        public int attackVoiceCount
        {
            get { return m_attackVoiceCount; }
            set { m_attackVoiceCount = value; }
        }
        /// <summary>
        /// 同攻撃終了まで遷移するか
        /// </summary>
        public bool isImpossibleAttackCancel
        {
            get { return m_isImpossibleAttackCancel; }
            set { m_isImpossibleAttackCancel = value; }
        }

        /// <summary>
        /// ●ターゲットに対して攻撃範囲 on
        /// </summary>
        public bool isTargetWarp
        {
            get { return m_isTargetWarp; }
            set { m_isTargetWarp = value; }
        }

        /// <summary>
        /// Combined with the owner's swimming state in each GetPriority call here, so it can affect
        /// priorities only while the owner is actually swimming.
        /// </summary>
        public bool isAttackSwimOnly
        {
            get { return m_isAttackSwimOnly; }
            set { m_isAttackSwimOnly = value; }
        }

        /// <summary>
        /// ●迂回するかどうか
        /// </summary>
        public bool isDetourTrack
        {
            get { return m_isDetourTrack; }
        }

        /// <summary>
        /// 突撃
        /// </summary>
        public bool isAssault
        {
            get { return m_isAssault; }
            set { m_isAssault = value; }
        }

        /// <summary>
        /// 突撃の耐久時間
        /// </summary>
        public int assaultAttackDamageTime
        {
            get { return m_assaultAttackDamageTime; }
            set { m_assaultAttackDamageTime = value; }
        }

        /// <summary>
        /// 攻撃開始から、アニメーションのダメージ判定までの経過時間を算出し設定
        /// </summary>
        /// <param name="owner"></param>
        public void InitializeAttackAnimation(Unit owner)
        {
            // Soldiers and towers take the wait from their view's attack animation, camps and
            // forts use a fixed 300 ms, and every other unit type waits 0 ms.
            if (owner.unitCreateInfo.unitType == UnitMasterData.UnitType.SOLDIER
                || owner.unitCreateInfo.unitType == UnitMasterData.UnitType.TOWER)
            {
                m_waitAnimationTime = owner.unitViewInfo.view.GetAttackAnimationTime();
            }
            else if (owner.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP || owner.unitCreateInfo.unitType == UnitMasterData.UnitType.FORT)
            {
                m_waitAnimationTime = 300;
            }
            else
            {
                m_waitAnimationTime = 0;
            }

            // This checks the owner's attack object, not this instance. For a UnitAttackNone, the
            // attack interval is set equal to the animation wait and no clamp is applied.
            if (owner.unitAttack is UnitAttackNone)
            {
                m_attackTime = m_waitAnimationTime;
            }
            else if (m_waitAnimationTime >= m_attackTime - 50)
            {
                // Keeps the damage moment at least 50 ms before the next attack starts: an
                // interval of 1000 with an animation wait of 980 gives 950, while a wait of 900 is
                // left unchanged.
                m_waitAnimationTime = m_attackTime - 50;
            }
        }

        /// <summary>
        /// ロックオン相手の取得
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public virtual bool SearchTarget(InGameController controller, Unit owner)
        {
            UnitMasterData.AttackOrderType attackOrderType = owner.master.GetAttackOrderType();

            //ロックオンターゲット
            List<Unit> targetUnits = controller.board.GetUnits(targetTeam);

            // Holds the highest priority seen among lockable units; it stays 0 when nothing
            // qualifies, which is the no-target signal checked below.
            int targetPriority = 0;
            List<Unit> lockonedTargets = new List<Unit>();
            for (int i = 0, max = targetUnits.Count; i < max; i++)
            {
                // The swim-only flag counts only while the owner is swimming; otherwise
                // GetPriority gets false.
                int tempPri = this.m_targetSelecter.GetPriority(targetUnits[i],owner.unitBody.isSwiming && this.isAttackSwimOnly);
                // The >= test lets a lower-priority unit be added before a higher one appears
                // later in the list, so the list can mix priorities until the second pass. With
                // priorities 1, 3, 3 in that order, all three are added and two remain after
                // filtering.
                if (tempPri >= targetPriority)
                {
                    // IsLockonTarget rejects priority 0, dying units, already attacked ids, and
                    // units outside the search circle or, when the path is blocked, the attack
                    // range.
                    if (IsLockonTarget(owner, targetUnits[i], controller))
                    {
                        if (tempPri > targetPriority)
                        {
                            targetPriority = tempPri;
                        }
                        lockonedTargets.Add(targetUnits[i]);
                    }
                }
            }

            // Every unit accepted above had a priority above 0, so 0 here means no candidate
            // passed at all.
            if (targetPriority == 0)
            {
                //ターゲットなし
                return false;
            }

            List<Unit> hightLockonedTargets = new List<Unit>();
            // Second pass: keep only the units whose priority equals the maximum, recomputing it
            // with the same swim flag as the first pass.
            for (int i = 0, max = lockonedTargets.Count; i < max; i++)
            {
                int tempPri = this.m_targetSelecter.GetPriority(lockonedTargets[i], owner.unitBody.isSwiming && this.isAttackSwimOnly);
                if ( tempPri != targetPriority )
                {
                    continue;
                }
                hightLockonedTargets.Add(lockonedTargets[i]);
            }

            // GetHighOrderTarget returns null for attack order types other than NEAR_DISTANCE and
            // DAMAGE_BIG; the method still returns true then, with no target stored.
            m_targetUnit =  GetHighOrderTarget(owner,hightLockonedTargets);

            return(true);
        }

        /// <summary>
        /// Picks one unit from equally ranked candidates according to the owner's attack order
        /// type. Comparisons are strict, so on a tie the candidate earlier in the list is kept.
        /// </summary>
        private Unit GetHighOrderTarget(Unit owner,List<Unit> targetUnits)
        {
            UnitMasterData.AttackOrderType attackOrderType = owner.master.GetAttackOrderType();
            Unit target = null;

            //攻撃オーダーの取得
            if (attackOrderType == UnitMasterData.AttackOrderType.NEAR_DISTANCE)
            {
                // Starts above the 30000 default given to unmeasured camps, so a camp in another
                // lane can still win when nothing nearer is found.
                FFloat32 nearDistance = new FFloat32(32000);

                for (int i = 0, max = targetUnits.Count; i < max; i++)
                {
                    FFloat32 distance = new FFloat32(30000);

                    // Camps and camp walls are measured only along y, and only in the owner's
                    // lane: owner y 10, camp y 4 and body ranges 1 and 0.5 give 6 − 1 − 0.5 = 4.5.
                    // Other lanes keep 30000.
                    if (targetUnits[i].unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP_WALL || targetUnits[i].unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP)
                    {
                        if (owner.nowLane == targetUnits[i].nowLane)
                        {
                            distance = F32.Math.Abs(owner.unitBody.position.y - targetUnits[i].unitBody.position.y) - targetUnits[i].unitBody.bodyRange - owner.unitBody.bodyRange;
                        }
                    }
                    else
                    {
                        // Other targets use the centre-to-centre distance minus both body ranges,
                        // so the value is the gap between bodies and goes negative when they
                        // overlap.
                        distance = owner.unitBody.GetDistanceSquare(targetUnits[i].unitBody);
                        distance = distance.GetSqrt();           //半径下から引く
                        distance -= owner.unitBody.bodyRange + targetUnits[i].unitBody.bodyRange;
                    }

                    if (nearDistance > distance)
                    { 
                        target = targetUnits[i];
                        nearDistance = distance;
                    }

                }
            }
            else if (attackOrderType == UnitMasterData.AttackOrderType.DAMAGE_BIG)
            {
                // Only units that have already taken more than 0 damage can win this loop; the
                // largest total damage is chosen.
                int damage = 0;
                for (int i = 0, max = targetUnits.Count; i < max; i++)
                {
                    int totalDamage = targetUnits[i].unitHelth.GetMyDamage(targetUnits[i]);

                    if (totalDamage > damage)
                    {
                        target = targetUnits[i];
                        damage = totalDamage;
                    }
                }
                // When no candidate has taken damage, the unit with the largest max HP including
                // buffs is chosen; all values at or below 0 still leave null.
                if (target == null)
                {
                    int maxLifePoint = 0;
                    for (int i = 0, max = targetUnits.Count; i < max; i++)
                    {
                        int lifePoint = targetUnits[i].unitHelth.GetTotalMaxHpWithBuff(targetUnits[i]);

                        if (lifePoint > maxLifePoint)
                        {
                            target = targetUnits[i];
                            maxLifePoint = lifePoint;
                        }
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// Lockable means a non-zero priority, not dying soon, not in the already-attacked list,
        /// and inside the search circle or, when blocked without detour, the attack range. isPrev
        /// does not change the result here.
        /// </summary>
        public bool IsLockonTarget(Unit owner,Unit target,InGameController controller,bool isPrev = false)
        {

            int targetPriority = this.m_targetSelecter.GetPriority(target, owner.unitBody.isSwiming && this.isAttackSwimOnly);
            if (targetPriority == 0)
            {

                return false;
            }

            if ( target.unitHelth.IsDieSoon(target) )
            {
                return false;
            }

            // The flag and id list are read from owner.unitAttack, not from this instance.
            if ( owner.unitAttack.isNotAttackSameTarget )
            {
                for ( int i = 0 ; i < owner.unitAttack.attackedUnitCreateId.Count ; i++ )
                {
                    if ( owner.unitAttack.attackedUnitCreateId[i] == target.unitCreateInfo.createId )
                    {
                        return false;
                    }
                }
            }

            bool isBridge = false;
            // The lane and river checks apply to ground units and to swimming units; a sky unit
            // that is not swimming skips them, leaving isBridge false.
            if (!owner.unitBody.isMoveSky || owner.unitBody.isSwiming)
            {
                UnitAttackBase.LockOnLaneType ownerLockOnLaneType = controller.board.river.GetLockOnLaneType(owner.unitBody.position);
                UnitAttackBase.LockOnLaneType targetLockOnLaneType = controller.board.river.GetLockOnLaneType(target.unitBody.position);
                River.Area ownerRiverArea = owner.unitBody.inRiverArea;
                River.Area targetRiverArea = target.unitBody.inRiverArea;
                // isBridge is true when IsCanTarck finds the target unreachable from the owner's
                // lane and river area.
                isBridge = !IsCanTarck(owner, ownerLockOnLaneType, ownerRiverArea, targetLockOnLaneType, targetRiverArea, controller);
            }

            bool isLockOn = false;
            // With a blocked path and no detour tracking, only a target already inside the attack
            // range can be locked. Otherwise the owner's search circle is tested against the
            // target's be-searched collision, which reaches farther when the radius is larger.
            if (isBridge && !this.isDetourTrack )
            {
                if (owner.unitBody.isSwiming)
                {
                    isLockOn = isHitUnit(owner, swimAttackRange, target, target.unitBody.GetCollision(),controller, false);
                }
                else
                {
                    isLockOn = isHitUnit(owner, attackRange, target, target.unitBody.GetCollision(), controller, false);
                }
            }
            else
            {
                if (owner.unitBody.isSwiming)
                {
                    isLockOn = (m_swimSearchCollision.GetCollision( owner.unitBody.position)).IsHit(target.unitBody.GetBeSearchedCollision());
                }
                else
                {
                    isLockOn = (m_searchCollision.GetCollision(owner.unitBody.position)).IsHit(target.unitBody.GetBeSearchedCollision());
                }
            }

            return (isLockOn);
        }

        /// <summary>
        /// Reachability by lane type and river area. Matching lane types with matching areas return
        /// true; different lane types return true only when the areas match.
        /// </summary>
        public static bool IsCanTarck(Unit owner, UnitAttackBase.LockOnLaneType ownerLockOnLaneType, River.Area ownerRiverArea, UnitAttackBase.LockOnLaneType targetLockOnLaneType, River.Area targetRiverArea, InGameController controller)
        {
            if (ownerLockOnLaneType == targetLockOnLaneType)
            {
                if (ownerRiverArea != targetRiverArea)
                {
                    // 陣営橋ユニットが本拠地橋陣営ユニットをターゲットにしない
                    if ((ownerRiverArea == River.Area.HOME_LEFT_BRIDGE && targetRiverArea == River.Area.HOME_LEFT) || (ownerRiverArea == River.Area.HOME_LEFT && targetRiverArea == River.Area.HOME_LEFT_BRIDGE))
                    {
                        // Units on the left home bridge and in the left home area cannot reach
                        // each other in either direction; the right side follows the same rule.
                        return false;
                    }
                    if ((ownerRiverArea == River.Area.HOME_RIGHT_BRIDGE && targetRiverArea == River.Area.HOME_RIGHT) || (ownerRiverArea == River.Area.HOME_RIGHT && targetRiverArea == River.Area.HOME_RIGHT_BRIDGE))
                    {
                        return false;
                    }

                    //川に浮けるときはどこでもターゲットにする
                    if ( owner.unitBody.isAvoidRiver )
                    {
                        // The rules below apply only to owners that avoid the river. An owner in a
                        // home area or on a home bridge falls through to true.
                        bool isHomeArea = ownerRiverArea == River.Area.HOME_LEFT || ownerRiverArea == River.Area.HOME_CENTER || ownerRiverArea == River.Area.HOME_RIGHT;
                        if (!isHomeArea)
                        {
                            bool isHomeBridge = ownerRiverArea == River.Area.HOME_LEFT_BRIDGE || ownerRiverArea == River.Area.HOME_RIGHT_BRIDGE;
                            if (!isHomeBridge)
                            {
                                // Outside those areas, the owner can reach only a target on a home
                                // bridge, and only while its own x, taken at y zero, lies on a
                                // bridge; everything else returns false.
                                if (targetRiverArea == River.Area.HOME_LEFT_BRIDGE || targetRiverArea == River.Area.HOME_RIGHT_BRIDGE)
                                {
                                    F32.F32Vector2 posY = new F32.F32Vector2(owner.unitBody.position.x, F32.FFloat32.kZero);
                                    if (controller.board.river.IsOnBridge(posY))
                                    {
                                        return true;
                                    }
                                }

                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Different lane types are reachable only when both units are in the same river
                // area.
                if (ownerRiverArea != targetRiverArea)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 今ロックオン中のユニットがいるか
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="controller"></param>
        /// <returns></returns>
        public virtual bool IsLockOn(Unit owner, InGameController controller)
        {
            // True only when a target is stored, is not dying soon, still passes IsLockonTarget,
            // and the lock flag was set earlier by IsTargetAttackArea. Losing eligibility calls
            // UnLock; an eligible target with the flag still false returns false without
            // unlocking.
            if (m_targetUnit == null)
            {
                return false;
            }

            if (m_targetUnit.unitHelth.IsDieSoon(m_targetUnit))
            {
                UnLock();
                return false;
            }

            if (IsLockonTarget(owner, targetUnit, controller))
            {
                if (isLockOn)
                {
                    return true;
                }
            }
            else
            {
                UnLock();
                return false;
            }

            return false;
        }

        /// <summary>
        /// ターゲットしているユニットのターゲット解除.
        /// </summary>
        public void UnLock()
        {
            // Each call adds the cool time again: a counter of 200 with a cool time of 500 becomes
            // 700, and a further call would give 1200.
            m_targetUnit = null;
            isLockOn = false;

            //クールタイムセット（アタックカウンタに余分に時間加算）
            m_attackTimeCount += m_nextTargetCoolTime;
            m_isCoolTime = true;
        }

        /// <summary>
        /// ターゲットのアタックエリアに入っているかどうか
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public virtual bool IsTargetAttackArea(Unit owner, Unit target, InGameController controller)
        {
            // Tests the target against the swim or normal attack range; a hit sets the lock flag,
            // while a miss leaves any earlier flag as it was.
            if (target == null)
            {
                return false;
            }

            bool isLockOn = false;
            if (owner.unitBody.isSwiming)
            {
                isLockOn = isHitUnit(owner, swimAttackRange, target, target.unitBody.GetCollision(),controller);
            }
            else
            {
                isLockOn = isHitUnit(owner, attackRange, target, target.unitBody.GetCollision(), controller);
            }
            if (isLockOn)
            {
                this.isLockOn = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 攻撃力取得
        /// </summary>
        /// <param name="unit">追加加算の値を含めて取得するために、攻撃者のUnitを渡す</param>
        /// <returns></returns>
        public int GetAttackPower(Unit unit)
        {
            int actualPower = this.m_attackPower;

            FFloat64 addBuffQuantity = unit.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.ATTACK_POWER, Stub.MasterDataModel.BuffCalcOperator.ADDITION, false);
            FFloat64 integBuffQuantity = unit.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.ATTACK_POWER, Stub.MasterDataModel.BuffCalcOperator.INTEGRATION, false);

            // The additive buff is applied before the multiplier, then the result is rounded: base
            // 100, add 20 and multiplier 1.5 give (100 + 20) × 1.5 = 180.
            actualPower = ((actualPower + addBuffQuantity) * integBuffQuantity).Round();

            //全体加算計算
            return actualPower;
        }

        /// <summary>
        /// 拠点攻撃力取得
        /// </summary>
        /// <param name="unit">追加加算の値を含めて取得するために、攻撃者のUnitを渡す</param>
        /// <returns></returns>
        public int GetBreakPower(Unit unit)
        {
            int actualPower = this.m_breakPower;

            FFloat64 addBuffQuantity = unit.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.BREAK_POWER, Stub.MasterDataModel.BuffCalcOperator.ADDITION, false);
            FFloat64 integBuffQuantity = unit.unitBuff.GetBuffQuantity(Stub.MasterDataModel.BuffTargetStatus.BREAK_POWER, Stub.MasterDataModel.BuffCalcOperator.INTEGRATION, false);

            // Same formula as GetAttackPower, using the break-power buffs on the stored break
            // power.
            actualPower = ((actualPower + addBuffQuantity) * integBuffQuantity).Round();

            //全体加算計算
            return actualPower;
        }

        /// <summary>
        /// ダメージ算出
        /// </summary>
        /// <param name="owner">攻撃者</param>
        /// <param name="target">ターゲット</param>
        /// <param name="controller">インゲームの制御</param>
        /// <returns></returns>
        protected int GetDamage(Unit owner, Unit target, InGameController controller)
        {
            // The result and the target are stored in fields before anything else, so the ability
            // call below can read both through the public damage and damageTargetUnit properties.
            this.damage = 0;

            this.m_damageTargetUnit = target;

            // Units that IsBaseUnit reports take break power; every other unit takes attack power,
            // both with buffs applied.
            if (target.unitCreateInfo.IsBaseUnit())
            {
                damage = this.GetBreakPower(owner);
            }
            else
            {
                damage = this.GetAttackPower(owner);
            }

            //能力発動　アタックの時点で変動
            owner.abilityManager.SolveMatchAbility(Game.Master.UnitAbilityMasterData.AbilityTimming.GET_DAMAGE, owner, controller);

            // A zero first multiplier turns continuation scaling off. Otherwise the index is whole
            // seconds of continuationTime, capped at 5: 2500 ms uses entry 2 and 8000 ms uses
            // entry 5, and the product is rounded.
            if (this.m_continuationDamageRate[0] > F32.FFloat32.kZero)
            {
                F32.FFloat32 tempDamage = new F32.FFloat32(damage);
                int hitCount = m_continuationTime / 1000;
                if (hitCount >= CONTINUATION_DAMAGE_RATE_NUM)
                {
                    hitCount = CONTINUATION_DAMAGE_RATE_NUM - 1;
                }
                tempDamage *= m_continuationDamageRate[hitCount];
                damage = tempDamage.Round();
            }
            
            // The field is returned, so a change made to damage during the ability call is kept as
            // is when scaling is off, and is scaled when scaling is on.
            return damage;
        }
        /// <summary>
        /// 攻撃範囲取得
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="range"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static Area2DInterface CreateRangeCollision(Unit owner,AttackRangeRecord range,int index)
        {
            // Builds the shape for entry index of range around the owner, reading rotateArea from
            // owner.unitAttack. Circle radii grow by the owner's body range; rectangle sizes do
            // not.
            Area2DInterface collision;

            if (owner.unitAttack.rotateArea)
            {
                // ポジションからどれくらい方向が不可を取る
                FFloat64 direction = F32.FFloat64.Atan2(new F32.FFloat64(owner.unitMove.direction.y), new F32.FFloat64(owner.unitMove.direction.x));

                // The Atan2 result is scaled, turned into 450 minus that value with at most one
                // subtraction of 360, and then negated: a scaled value of 50 gives 400, then 40,
                // then -40.
                F32.FFloat64 deg = direction * 360 * 2;

                deg = 360 - deg + 90;
                if (deg.IntValue >= 360)
                {
                    deg -= 360;
                }

                deg = -deg;
                FFloat32 rotationAxisZ = (FFloat32)deg;

                //補正後の座標を取得
                if (range.GetRangeShapeType(index) == Stub.MasterDataModel.RangeShapeType.CIRCLE)
                {
                    // The circle's offset goes through a standard 2D rotation by deg before being
                    // added to the owner position; at a deg of 90, an offset of (0, 2) becomes
                    // (-2, 0).
                    F32.F32Vector3 localPosition = new F32.F32Vector3(
                        (FFloat32)range.GetOffsetX(index), new FFloat32(0), (FFloat32)range.GetOffsetY(index));

                    F32.F32Vector2 vec2 = F32.F32Vector2.kZero;
                    FFloat64 sin = (FFloat64)F32.FFloat32.SinDeg((FFloat32)deg);
                    FFloat64 cos = (FFloat64)F32.FFloat32.CosDeg((FFloat32)deg);
                    vec2.x = (FFloat32)(cos * localPosition.x - sin * localPosition.z);
                    vec2.y = (FFloat32)(sin * localPosition.x + cos * localPosition.z);

                    F32.F32Vector2 pos = owner.unitBody.position + vec2;

                    collision = new Circle2D(pos,
                        (FFloat32)(range.GetCircleRadiusMin(index) + owner.unitBody.bodyRange));
                }
                else
                {
                    // Rectangles start from the unrotated offset and are then rotated as a polygon
                    // about the owner position by rotationAxisZ, which holds the same negated
                    // angle.
                    F32.F32Vector2 pos = new F32.F32Vector2(
                        (FFloat32)(owner.unitBody.position.x + range.GetOffsetX(index)), (FFloat32)(owner.unitBody.position.y + range.GetOffsetY(index)));

                    Rect2D rect2D = new Rect2D(pos,
                        (FFloat32)range.GetRectangleWidth(index), (FFloat32)range.GetRectangleHeight(index));

                    PolyRect2D rect = new PolyRect2D(rect2D);

                    rect.Rotate(rotationAxisZ, owner.unitBody.position);

                    collision = rect;
                }
            }
            else
            {
                // 攻撃範囲（矩形もしくは円）を取得
                F32.F32Vector2 pos = new F32.F32Vector2(
                    (FFloat32)(owner.unitBody.position.x + range.GetOffsetX(index)), (FFloat32)(owner.unitBody.position.y + range.GetOffsetY(index)));

                // Without rotation the offset is added directly, so its direction changes only
                // through the mirroring done in the constructor.
                if (range.GetRangeShapeType(index) == Stub.MasterDataModel.RangeShapeType.CIRCLE)
                {
                    collision = new Circle2D(pos,
                        (FFloat32)(range.GetCircleRadiusMin(index) + owner.unitBody.bodyRange));
                }
                else
                {
                    collision = new Rect2D(pos,
                        (FFloat32)range.GetRectangleWidth(index),
                        (FFloat32)range.GetRectangleHeight(index));
                }
            }
            return (collision);
        }



        /// <summary>
        /// Rejects priority 0 and already attacked ids, then returns true as soon as any entry of
        /// the range overlaps enemyCollision; an empty range list gives false. All settings come
        /// from owner.unitAttack.
        /// </summary>
        public static bool isHitUnit(Unit owner, AttackRangeRecord range, Unit unit, Area2DInterface enemyCollision, InGameController controller, bool isPrev = false)
        {
            if (owner.unitAttack.targetSelecter.GetPriority(unit,owner.unitBody.isSwiming && owner.unitAttack.isAttackSwimOnly) == 0 )
            {
                return false;
            }

            if (owner.unitAttack.isNotAttackSameTarget)
            {
                for (int i = 0; i < owner.unitAttack.attackedUnitCreateId.Count; i++)
                {
                    if (owner.unitAttack.attackedUnitCreateId[i] == unit.unitCreateInfo.createId)
                    {
                        return false;
                    }
                }
            }

            // Each entry gets a fresh collision from CreateRangeCollision, so the owner's current
            // position and direction are used for every test.
            for (int i = 0; i < range.GetAttackRangeList().Count; i++)
            {
                if (CreateRangeCollision(owner, range, i).IsHit(enemyCollision))
                {
                    // Logging needs both debug switches on. With isPrev true the method returns
                    // before logging, so isPrev only decides whether a log line is written and
                    // never changes the result.
                    if (InGameDebugLog.enable)
                    {
                        if (isPrev)
                        {
                            return true;
                        }

                        if (InGameDebugLog.isUnitSerachTargetLog)
                        {
                            // Tab-separated fields: a label, board time in ms, the owner's id and
                            // name, the owner's side, the owner's position, and then the range
                            // index and a shape description.
                            string mes = "目標発見" + "\t\t";
                            mes += controller.time.boardTime.milliSec.ToString() + "\t";
                            mes += owner.unitCreateInfo.createId + "\t";
                            mes += owner.unitViewInfo.name + "\t";

                            if (owner.unitCreateInfo.ownerType == player.ConnectionType.HOME)
                            {
                                mes += "HOME" + "\t";
                            }
                            else if (owner.unitCreateInfo.ownerType == player.ConnectionType.VISITOR_1)
                            {
                                mes += "VISITOR_1" + "\t";
                            }
                            else if (owner.unitCreateInfo.ownerType == player.ConnectionType.VISITOR_2)
                            {
                                mes += "VISITOR_2" + "\t";
                            }
                            else if (owner.unitCreateInfo.ownerType == player.ConnectionType.VISITOR_3)
                            {
                                mes += "VISITOR_3" + "\t";
                            }
                            else
                            {
                                mes += "NEUTRAL" + "\t";
                            }

                            mes += owner.unitBody.position.x.ToString() + "," + owner.unitBody.position.y.ToString() + "\t";

                            mes += "索敵範囲" + "\t";

                            mes += "索敵範囲番号" + "\t";
                            mes += i.ToString() + "\t";

                            // This block prints the shape of enemyCollision: centre and radius for
                            // circles, centre, width and height for rectangles, and the corner
                            // points otherwise.
                            if (enemyCollision is Circle2D)
                            {
                                mes += "円" + "\t";
                                mes += "中心座標" + "\t";
                                mes += ((Circle2D)(enemyCollision)).center.x.ToString();
                                mes += ",";
                                mes += ((Circle2D)(enemyCollision)).center.y.ToString();
                                mes += "\t";
                                mes += "半径" + "\t";
                                mes += ((Circle2D)(enemyCollision)).radius.ToString();
                                mes += "\t";
                            }
                            else if (enemyCollision is Rect2D)
                            {
                                mes += "四角" + "\t";
                                mes += "中心座標" + "\t";
                                mes += ((Rect2D)(enemyCollision)).center.x.ToString();
                                mes += ",";
                                mes += ((Rect2D)(enemyCollision)).center.y.ToString();
                                mes += "\t";
                                mes += "幅" + "\t";
                                mes += ((Rect2D)(enemyCollision)).width.ToString();
                                mes += "高さ" + "\t";
                                mes += ((Rect2D)(enemyCollision)).height.ToString();
                            }
                            else
                            {
                                mes += "回転四角" + "\t";
                                mes += "頂点座標" + "\t";
                                foreach (UnityEngine.Vector2 value in ((PolyRect2D)(enemyCollision)).points)
                                {
                                    mes += value.x.ToString();
                                    mes += ",";
                                    mes += value.y.ToString();
                                    mes += "\t";
                                }
                            }

                            // Next come the owner's current state, then the target's id, its name
                            // when view info exists, its side, position and collision.
                            mes += owner.currentState.ToString();
                            mes += "\t";

                            mes += "目標情報" + "\t";
                            mes += unit.unitCreateInfo.createId + "\t";
                            if (unit.unitViewInfo != null)
                            {
                                mes += unit.unitViewInfo.name + "\t";
                            }

                            if (unit.unitCreateInfo.ownerType == player.ConnectionType.HOME)
                            {
                                mes += "HOME" + "\t";
                            }
                            else if (unit.unitCreateInfo.ownerType == player.ConnectionType.VISITOR_1)
                            {
                                mes += "VISITOR_1" + "\t";
                            }
                            else if (unit.unitCreateInfo.ownerType == player.ConnectionType.VISITOR_2)
                            {
                                mes += "VISITOR_2" + "\t";
                            }
                            else if (unit.unitCreateInfo.ownerType == player.ConnectionType.VISITOR_3)
                            {
                                mes += "VISITOR_3" + "\t";
                            }
                            else
                            {
                                mes += "NEUTRAL" + "\t";
                            }
                            mes += unit.unitBody.position.x.ToString() + "," + unit.unitBody.position.y.ToString() + "\t";

                            mes += "あたり判定" + "\t";
                            if (enemyCollision is Circle2D)
                            {
                                mes += "円" + "\t";
                                mes += "中心座標" + "\t";
                                mes += ((Circle2D)(enemyCollision)).center.x.ToString();
                                mes += ",";
                                mes += ((Circle2D)(enemyCollision)).center.y.ToString();
                                mes += "\t";
                                mes += "半径" + "\t";
                                mes += ((Circle2D)(enemyCollision)).radius.ToString();
                                mes += "\t";
                            }
                            else if (enemyCollision is Rect2D)
                            {
                                mes += "四角" + "\t";
                                mes += "中心座標" + "\t";
                                mes += ((Rect2D)(enemyCollision)).center.x.ToString();
                                mes += ",";
                                mes += ((Rect2D)(enemyCollision)).center.y.ToString();
                                mes += "\t";
                                mes += "幅" + "\t";
                                mes += ((Rect2D)(enemyCollision)).width.ToString();
                                mes += "高さ" + "\t";
                                mes += ((Rect2D)(enemyCollision)).height.ToString();
                            }
                            else
                            {
                                mes += "回転四角" + "\t";
                                mes += "頂点座標" + "\t";
                                foreach (UnityEngine.Vector2 value in ((PolyRect2D)(enemyCollision)).points)
                                {
                                    mes += value.x.ToString();
                                    mes += ",";
                                    mes += value.y.ToString();
                                    mes += "\t";
                                }
                            }

                            mes += "\n";

                            //決めた間隔でログ出力
                            InGameDebugLog.PutLog(mes);
                        }
                    }
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 攻撃相手のリストを取得
        /// </summary>
        /// <param name="units"></param>
        /// <param name="owner"></param>
        /// <param name="range"></param>
        /// <returns>Unit</returns>
        public static List<Unit> GetHitUnits(IEnumerable<Unit> units, Unit owner, AttackRangeRecord range, InGameController controller,bool isPrev = false)
        {
            // Returns every unit that isHitUnit accepts, but collapses each linked group (linked
            // units and the unit they link to) into the one member nearest the owner.
            List<Unit> result = new List<Unit>(units.Count());
            // Remembers the link targets of linked units seen so far, so a later unlinked unit can
            // be recognised as one of them.
            List<Unit> linkUnitBeforePut = new List<Unit>(4);

            //ループ
            foreach (Unit unit in units)
            {
                //衝突判定
                if (isHitUnit(owner, range, unit, unit.unitBody.GetCollision(),controller,isPrev) == false)
                {
                    continue;
                }

                if (unit.unitHelth.isLink)
                {
                    // Finds a stored unit sharing this unit's link target, or the link target
                    // itself, so the group keeps a single entry.
                    if (!linkUnitBeforePut.Contains(unit.unitHelth.linkUnit))
                    {
                        linkUnitBeforePut.Add(unit.unitHelth.linkUnit);
                    }
                    //解放済みのターゲットにリンク先が居ないか確認
                    int index = result.FindIndex(p => (p.unitHelth.isLink && p.unitHelth.linkUnit == unit.unitHelth.linkUnit) || p == unit.unitHelth.linkUnit);

                    //リンク先が居る場合
                    if (index >= 0)
                    {
                        Unit searchedUnit = result[index];

                        // Squared distances keep the same order as real distances, so no square
                        // root is needed; on equal distances the stored unit stays.
                        FFloat32 searchedUnitDis = (searchedUnit.unitBody.position - owner.unitBody.position).GetSqrMagnitude();
                        FFloat32 availableUnitDis = (unit.unitBody.position - owner.unitBody.position).GetSqrMagnitude();

                        //距離が短い方を採用する
                        if (availableUnitDis < searchedUnitDis)
                        {
                            result[index] = unit;
                        }
                    }
                    else
                    {
                        //現在リストにないので登録する
                        result.Add(unit);
                    }
                }
                else
                {
                    // An unlinked unit that is a known link target competes with the linked unit
                    // stored for it. For example, with linked A at distance 5 met before its
                    // target B at distance 3, B replaces A.
                    if (linkUnitBeforePut.Contains(unit))
                    {
                        int index = result.FindIndex(p => p.unitHelth.isLink && p.unitHelth.linkUnit == unit);

                        if (index >= 0)
                        {
                            Unit searchedUnit = result[index];

                            FFloat32 searchedUnitDis = (searchedUnit.unitBody.position - owner.unitBody.position).GetSqrMagnitude();
                            FFloat32 availableUnitDis = (unit.unitBody.position - owner.unitBody.position).GetSqrMagnitude();

                            //距離が短い方を採用する
                            if (availableUnitDis < searchedUnitDis)
                            {
                                result[index] = unit;
                            }
                        }
                    }
                    else
                    {
                        // Units that are neither linked nor a seen link target are added directly;
                        // a link target met before its linked units is added here and competes
                        // later.
                        result.Add(unit);
                    }
                }
            }

            return result;
        }

        public FFloat32 GetAttackSpeed(Unit owner)
        {
            // Only the multiplier kind of attack-speed buff is applied, with no additive term: a
            // base of 1 with a multiplier of 1.2 gives 1.2.
            FFloat64 buffQuantity = owner.unitBuff.GetBuffQuantity(BuffTargetStatus.ATTACK_SPEED, BuffCalcOperator.INTEGRATION,false );

            //自身の攻撃速度と、バフによる修正値の乗算
            FFloat32 returnAttackSpeed = (FFloat32)(m_attackSpeed * buffQuantity);

            if (owner.unitBody.isInRiver && !owner.unitBody.isSwiming)
            {
                // Standing in the river without swimming then multiplies the result by
                // River.attackSpeedDownRate.
                returnAttackSpeed *= River.attackSpeedDownRate;
            }

            return returnAttackSpeed;
        }

        public virtual bool IsCancelAttack(Unit owner,InGameController controller)
        {
            // Attacks marked as non-cancellable are never cancelled; otherwise an attack is
            // cancelled whenever IsLockOn is false, and that call may UnLock and add cool time.
            if (isImpossibleAttackCancel)
            {
                return(false);
            }

            if (IsLockOn(owner, controller))
            {
                return false;

            }

            return true;
        }

        /// <summary>
        /// 攻撃範囲を全体反転する（CreatePoCamera用の対応）
        /// </summary>
        /// <param name="range"></param>
        public static void ReverseAttackRange(AttackRangeRecord range)
        {
            // Negates both offsets of every entry in place, so anything holding this record sees
            // the change, and a second call restores the first values.
            for (int i = 0; i < range.GetAttackRangeList().Count; i++)
            {
                range.GetAttackRangeList()[i].m_offsetX *= -1;
                range.GetAttackRangeList()[i].m_offsetY *= -1;
            }
        }

        /// <summary>
        /// ターゲットの攻撃対象への当たり判定 (呼び出しはTargetPositionに意味があるので、IsTargetAttackArea内で使用してActive()内で利用しない)
        /// </summary>
        /// <returns></returns>
        public F32.F32Vector3 GetTargetPosition(Unit owner, Unit target)
        {
            // x and z come from the target's board position and y from its view height, so the
            // point sits in 3D display space.
            F32.F32Vector3 targetPosition = new F32.F32Vector3(target.unitBody.position.x, target.unitBody.viewPositionY, target.unitBody.position.y);
            //座標のオフセットで、アタック判定が得られるようにしたい。
            //・この位置は、相手の表示位置をエフェクトから見れるようにするためのもので、アタック判定を目的にしない数値である。
            //→エフェクトと座標のオフセットを取る必要が発生した場合は、名称を修正するなど、別の用途の準備を設計から行う。

            F32.F32Vector2 dirction = target.unitBody.position - owner.unitBody.position;
            // Points from the target back toward the owner, scaled to the target's body range, to
            // reach the body edge that faces the owner.
            F32.F32Vector2 normDir = -dirction;
            normDir = normDir.Normalize();
            normDir *= target.unitBody.bodyRange;


            //Rangeのオフセット調整
            F32.F32Vector2 end = new F32.F32Vector2((UnityEngine.Vector2)normDir);
            end = end.Normalize();
            // The edge point is pulled back toward the target centre by TARGET_OFFSET_CORRECTION:
            // an owner at (0,0), a target at (10,0), body range 2 and correction c give x = 8 + c.
            end *= MissileUnit.TARGET_OFFSET_CORRECTION;
            FFloat32 scaleRatio = target.master.GetScaleRatio();

            normDir -= end;
            targetPosition.x += normDir.x;
            // The height offset is scaled by the target's scale ratio.
            targetPosition.y += MissileUnit.TARGET_OFFSET_Y * scaleRatio;
            targetPosition.z += normDir.y;

            return targetPosition;
        }

        /// <summary>
        /// Lane categories the river returns for a board position; IsCanTarck compares the owner's
        /// and the target's values.
        /// </summary>
        public enum LockOnLaneType
        {
            HomeLeft,   //Homeの橋左側のレーン
            HomeCenter, //Homeの橋中央のレーン
            HomeRight,  //Homeの橋右側のレーン
        }
    }
}
