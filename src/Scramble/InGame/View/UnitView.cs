/*
 * Presents one battle unit from its simulation model. UpdateView is the per-frame entry: it eases
 * the transform toward the model position and applies river sinking and rise-spawn height. It then
 * updates, in this order, facing, Animator parameters, buff and queued one-shot effects, barrier
 * requests, and the attack, damage, no-placement and debug collision overlays. Effects are taken
 * from and returned to an object pool. The static Initialize must run before buff effects are
 * cached or shown, and InitView must run before SpawnUnit and the overlays, since they read the
 * stored unit record and owner. Forced death is a tween applied in LateUpdate, after the Animator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using System.Linq;
using System;


using Scramble.InGame.Model;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
	/// <summary>
	/// InitView resets the per-unit flags and builds the overlays and spawn/dead effects. Terminate
	/// returns the overlays and those effects to the pool. The static dictionaries, the bit table
	/// and the damage-range scale are shared by every view.
	/// </summary>
	public class UnitView : MonoBehaviour
	{
		/// <summary>
		/// Turned to the unit's yaw in SetVector and, for rotating missiles, to the full flight
		/// direction; Awake also places the effect nodes relative to it.
		/// </summary>
		[SerializeField]
		private GameObject m_rotObject = null;
		//unit_root
		[SerializeField]
		private GameObject m_rootObject = null;

		/// <summary>
		/// Start point of the drawn line in SetLineEffectPosition.
		/// </summary>
		[SerializeField]
		private GameObject m_attackRootObject = null;
		public GameObject rotObject { get { return m_rotObject; } }
		public GameObject attackRootObject { get { return m_attackRootObject; } }

		[SerializeField]
		private GameObject m_hitEffectPrefab = null;
		public GameObject hitEffectPrefab { get { return m_hitEffectPrefab; } }

		[SerializeField]
		private GameObject m_spawnEffectPrefab = null;
		[SerializeField]
		private GameObject m_deadEffectPrefab = null;

		/// <summary>
		/// Parent for the spawn, dead, barrier, buff and immediate one-shot effects, so they turn
		/// with rotObject; Awake creates it under rotObject when it is not assigned.
		/// </summary>
		[SerializeField]
		private Transform m_spawnDeadEffectNode; //エフェクト生成位置
		/// <summary>
		/// Created by Awake as a sibling of rotObject with the same local position and scale as the
		/// spawn/dead node, so queued one-shot effects parented here follow the unit but not its
		/// yaw.
		/// </summary>
		private Transform m_notRotateEffectNode;

		[SerializeField]
		private Transform m_image = null;
		public Transform image { get { return m_image; } }

		/// <summary>
		/// Carries the display height as local Y (river sink, rise spawn, forced-death sink) and
		/// the record's scale ratio.
		/// </summary>
		[SerializeField]
		private Transform m_YAndScale = null;
		public Transform YAndScale { get { return m_YAndScale; } set { m_YAndScale = value; } }

		/// <summary>
		/// Optional, and every use checks it for null: it is offset in rivers, scaled with the
		/// unit, flattened during forced death and tilted for rotating missiles.
		/// </summary>
		[SerializeField]
		private Transform m_shadowPivot = null;
		public Transform shadowPivot { get { return m_shadowPivot; } set { m_shadowPivot = value; } }

		[SerializeField]
		private bool m_isRotateShot = false;			//ミサイルの角度を回転させるかフラグ falseにすると角度は固定
		public bool isRotateShot {   get { return m_isRotateShot;}   set { m_isRotateShot = value;}}

		/// <summary>
		/// Moved to the two ends of the line by SetLineEffectPosition, which only runs when
		/// m_lineRenderer is assigned.
		/// </summary>
		[SerializeField]
		private Transform m_lineStartEffectTransform = null;

		[SerializeField]
		private Transform m_lineHitTransform = null;

		[SerializeField]
		private LineRenderer m_lineRenderer = null;
		/// <summary>
		/// Cached by Awake from whether m_lineRenderer is assigned; SetLineEffectPosition returns
		/// at once while this is false.
		/// </summary>
		private bool m_isSetLineRenderer = false;

		/// <summary>
		/// Seconds left before SetVector may send a new facing to the Animator. It is set to 0.5
		/// when a facing is sent and counted down by UpdateView with Time.deltaTime.
		/// </summary>
		private float m_dontTurnFaceTime = 0f;

		#region Animator管理

		/// <summary>
		/// Animator on this object; receives the main unit parameters through the hashed constants
		/// below.
		/// </summary>
		protected Animator m_animator = null;
		public	   Animator animator { get { return m_animator; } }
		/// <summary>
		/// Animator on m_rootObject, used for the card-effect, targeting and team-colour markers.
		/// UpdateView writes to it only while that object is active in the hierarchy.
		/// </summary>
		protected Animator m_animatorSub = null;
		public	   Animator animatorSub { get { return m_animatorSub; } }
		private bool m_subAnimatorInitialized = false;

		#endregion Animator管理

		/// <summary>
		/// Set by InitView. CreateAttackRange, SpawnUnit, GetAttackAnimationTime,
		/// UpdateReserveEffect and CreateCollisionRangeView all read it, so they need InitView
		/// first.
		/// </summary>
		private Scramble.Stub.MasterAccessor.UnitRecord m_unitRecord;
		/// <summary>
		/// Owner side given to InitView. It decides the board side for the no-placement overlay,
		/// the flipping of quad range meshes and where queued one-shot effects are placed.
		/// </summary>
		private Scramble.InGame.Model.Player.ConnectionType m_ownerConnectionType;

		/// <summary>
		/// Debug collision shape built by CreateCollisionRangeView; UpdateView shows it only while
		/// the debug collision flag is on.
		/// </summary>
		private GameObject m_hitRangeObject;
		public GameObject hitRangeObject { get { return m_hitRangeObject; } }

		/// <summary>
		/// All three are created by CreateAttackRange. The damage and no-placement ones exist only
		/// for units that have a damage range or are FORT or TOWER, so each use checks for null.
		/// </summary>
		private AttackRangeViewManager m_attackRangeObject; //攻撃範囲表示オブジェクト
		private AttackRangeViewManager m_damageRangeObject; //ダメージ範囲表示オブジェクト
		private AttackRangeViewManager m_cannotPutRangeObject; //配置不可範囲表示オブジェクト

		/// <summary>
		/// Shared by all views. It starts at 1 and is replaced from master data by Initialize, then
		/// passed as the scale of each damage overlay built afterwards.
		/// </summary>
		private static float m_damageRangeViewScale = 1;		// ダメージ範囲表示の拡縮

		private bool m_showingDamageRange;			// ダメージ範囲表示フラグ
		/// <summary>
		/// Milliseconds left. SetShowDamageRange sets it to DAMAGE_RANGE_ACTIVE_TIME and UpdateView
		/// subtracts FrameTimer.FRAME_TIME_MS per call, so the overlay is hidden on the ceil(300 /
		/// FRAME_TIME_MS)-th update after it was set.
		/// </summary>
		private int  m_showingDamageRangeCount;		// ダメージ範囲表示時間
		private const int DAMAGE_RANGE_ACTIVE_TIME = 300; // ダメージ範囲表示時間
		private const int ATTACK_RANGE_ACTIVE_TIME = 2000; // 攻撃範囲表示時間

		/// <summary>
		/// World Y that in-river effects are pinned to: the ripple loop effect and the forced-death
		/// effect.
		/// </summary>
		private const float WATER_SURFACE_Y_POSITION = -0.1f; //水面のY座標


		/// <summary>
		/// Compared against the move direction in SetVector; the facing branch there runs whenever
		/// the two differ.
		/// </summary>
		private Vector2 m_prevVector = Vector3.zero;

		/// <summary>
		/// Set by UpDateAnimator once the model is dead and cleared by InitView. While set, buff
		/// updates are skipped and barrier requests turn into a disable.
		/// </summary>
		private bool m_isDeadState = false; //死亡状態か
		/// <summary>
		/// Cleared at the start of each UpdateView and set only in the update where the attack
		/// state is entered; isEndAttackAnimation is false whenever this is clear.
		/// </summary>
		private bool m_isAttack = false;  //攻撃状態かどうか
		/// <summary>
		/// Last swim state sent to the Animator, so the swim bool is written only when it changes.
		/// </summary>
		private bool m_prevSwiming = false;

		/// <summary>
		/// Facing in degrees after camera rotation, from SetVector; GetAnimationNumber uses it to
		/// pick the directional attack clip.
		/// </summary>
		private float m_rotAngle = 0.0f;			// 現在の回転角度

		#region エフェクトの参照

		/// <summary>
		/// Pooled instances made by CreateEffects and kept inactive until PlaySpawnAnimation or
		/// PlayDeadAnimation switches them on.
		/// </summary>
		private GameObject m_spawnEffect;
		private GameObject m_deadEffect;
		/// <summary>
		/// Kept so DisableForceDeadEffect can return it to the pool.
		/// </summary>
		private GameObject m_forceDeadEffect;
		private const string FORCE_DEAD_EFFECT = "fx_ing_sv_skill_lich";

		#endregion エフェクトの参照

		#region Animatorのパラメータ

		/// <summary>
		/// Precomputed Animator parameter hashes passed to SetBool, SetTrigger, SetInteger and
		/// SetFloat instead of parameter names; they have to match the parameters of the unit's
		/// Animator controllers.
		/// </summary>
		private const int ANIMATOR_HASH_MOVE = -281135240;
		private const int ANIMATOR_HASH_RESPAWN = -393299857;
		private const int ANIMATOR_HASH_DEAD = -316323548;
		private const int ANIMATOR_HASH_SPAWN = -1878077465;
		private const int ANIMATOR_HASH_PLAYER_SIDE = -2120529018;
		private const int ANIMATOR_HASH_VECTOR = 460212315;
		private const int ANIMATOR_HASH_ATK = 661093415;
		private const int ANIMATOR_HASH_LIFE = 432881406;
		private const int ANIMATOR_HASH_DMG = -1290118145;
		private const int ANIMATOR_HASH_SWIM = -1907596368;
		private const int ANIMATOR_HASH_BUFF = 1965507171;
		private const int ANIMATOR_HASH_ASSAULT = -857090548;
		private const int ANIMATOR_HASH_SHIELD = 513004264;

		#endregion Animatorのパラメータ

		#region Stateを表す定数

		private const string ANIMATION_DEAD = "dead";
		/// <summary>
		/// UpDateAnimator writes each state's Animator bools only when it enters that state, and
		/// returns early while the state stays the same.
		/// </summary>
		private enum AnimationState
		{
			NONE,
			DEAD,
			ATTACK,
			MOVE,
			IDLE
		};

		/// <summary>
		/// Reset to NONE by InitView, so the first state after set-up always writes its Animator
		/// values.
		/// </summary>
		private AnimationState prevAnimationState = AnimationState.NONE;

		#endregion Stateを表す定数

		/// <summary>
		/// Maps each loop effect type to the prefab name given to ViewManager.GetPrefab; filled by
		/// Initialize.
		/// </summary>
		private static Dictionary<LoopBuffEffectType, string> m_LoopBuffEffectPrefabNameL;
		/// <summary>
		/// One flag per LoopBuffEffectType, at the bit position equal to the type's value: for
		/// example FREEZE = 1 &lt;&lt; 2 = 4 and REGEN = 1 &lt;&lt; 6 = 64. A GetBuffEffectBits
		/// result can therefore hold any mix of them.
		/// </summary>
		[System.FlagsAttribute]
		public enum LoopBuffEffectBit
		{
			ASSAULT = 1 << (int)LoopBuffEffectType.ASSAULT,
			STAN = 1 << (int)LoopBuffEffectType.STUN,
			FREEZE = 1 << (int)LoopBuffEffectType.FREEZE,
			IN_RIVER = 1 << (int)LoopBuffEffectType.IN_RIVER,					// 川状態
			DAMAGE_CUT = 1 << (int)LoopBuffEffectType.DAMAGE_CUT,				// 防御アップ
			INVALID_DEBUFF = 1 << (int)LoopBuffEffectType.INVALID_DEBUFF,		// デバフ無効
			REGEN = 1 << (int)LoopBuffEffectType.REGEN,							// HP徐々に回復
		}


		/// <summary>
		/// Filled by Initialize in LoopBuffEffectType order. UpdateBuffEffect reads entry i for
		/// type i, so the array's order must match the enum.
		/// </summary>
		public static LoopBuffEffectBit[] LoopBuffEffectBits;



		/// <summary>
		/// BUFF_EFFECT_NUM is the count of real types (7); it sizes m_loopBuffEffect and bounds the
		/// caching and update loops.
		/// </summary>
		public enum LoopBuffEffectType	// BUFF_EFFECT_NUMの数でループに必要なので削除したり並び順を入れ替えてはいけません
		{
			ASSAULT,					// 敵 6暗黒突撃
			STUN,						// 11スタン
			FREEZE,						// 13シルクス
			IN_RIVER,					// 川状態
			DAMAGE_CUT,					// 防御アップ
			INVALID_DEBUFF,				// デバフ無効
			REGEN,						// HP徐々に回復
			BUFF_EFFECT_NUM,
		}

		/// <summary>
		/// NONE is -1 so that GENERAL_UP starts at 0. MakeCacheOnceBuffEffects walks 0 to
		/// BUFF_EFFECT_NUM - 1 (17 types) and needs a prefab name for each one.
		/// </summary>
		public enum OnceBuffEffectType
		{
			NONE = -1,

			GENERAL_UP,
			GENERAL_DOWN,
			HEAL,

			ATTACK_UP_CONTENT,
			ATTACK_DOWN_CONTENT,
			BREAK_UP_CONTENT,
			BREAK_DOWN_CONTENT,
			ATTACK_SPEED_UP_CONTENT,
			ATTACK_SPEED_DOWN_CONTENT,
			MOVE_SPEED_UP_CONTENT,
			MOVE_SPEED_DOWN_CONTENT,
			HEAL_CONTENT,
			PANIC,
			SUICIDE,
			STUN,
			DAMAGE_CUT,
			WAKE_UP,
			BUFF_EFFECT_NUM,
		}
		/// <summary>
		/// Prefab names for one-shot effects, filled by Initialize and looked up by
		/// SetOnceBuffEffect, ReserveOnceBuffEffect and the cache method.
		/// </summary>
		private static Dictionary<OnceBuffEffectType, string> m_OnceBuffEffectPrefabNameL;

		#region バフ系revolutionで行ったこと
		/// <summary>
		/// One slot per LoopBuffEffectType; a slot is null while that effect is not shown.
		/// </summary>
		private GameObject[] m_loopBuffEffect;
		/// <summary>
		/// General buff and debuff auras, chosen in UpdateBuffEffect from the total buff quantity;
		/// that method destroys one before creating the other.
		/// </summary>
		private GameObject m_generalUpEffect;
		private GameObject m_generalDownEffect;
		/// <summary>
		/// Prefabs queued by ReserveOnceBuffEffect and played oldest first by UpdateReserveEffect.
		/// </summary>
		private List<GameObject> m_reserveOnceEffect;
		/// <summary>
		/// Milliseconds until the next queued effect may play. It starts at 0, so the first queued
		/// effect plays on the next update, and is reset to ten frame times after each play.
		/// </summary>
		private int m_reserveEffectTimeCount;
		#endregion バフ系revolutionで行ったこと



		#region AttachBarrier
		/// <summary>
		/// Pooled barrier instance, kept only when it has an Animator, which is stored in
		/// m_barrierAnime.
		/// </summary>
		private GameObject m_barrierEffect;
		private Animator m_barrierAnime;
		/// <summary>
		/// Set through isDamaged; UpdateView fires the damage trigger once and then clears it.
		/// </summary>
		private bool m_isDamaged = false;
		private bool m_requestBarrierEnable = false;
		/// <summary>
		/// Random start delay in seconds, picked once in InitView; RequestBarrierEnable copies it
		/// into m_barrierDelayCount.
		/// </summary>
		private float m_barrierDelay = 0;
		private float m_barrierDelayCount = 0;
		private bool m_requestBarrierDisable = false;
		private bool m_requestBarrierGuard = false;
		private const string BARRIER_EFFECT = "fx_ing_sv_skill_shield";

		public bool isDamaged
		{
			set
			{
				m_isDamaged = value;
			}
		}
		/// <summary>
		/// Only records the request; UpdateBarrierEffect spawns the barrier once the copied delay
		/// has run out.
		/// </summary>
		public void RequestBarrierEnable()
		{
			m_requestBarrierEnable = true;
			m_barrierDelayCount = m_barrierDelay;
		}
		/// <summary>
		/// Handled on the next UpdateBarrierEffect; a pending disable or guard also cuts short any
		/// remaining enable delay.
		/// </summary>
		public void RequestBarrierDisable()
		{
			m_requestBarrierDisable = true;
		}
		/// <summary>
		/// Makes the barrier play its hit reaction and shows the HP gauge on the next update.
		/// </summary>
		public void RequestBarrierGuard()
		{
			m_requestBarrierGuard = true;
		}
		#endregion
		/// <summary>
		/// Returned to the pool by Terminate when set.
		/// </summary>
		private UnitDebugView m_debugView;

		//ライズスポーン関連
		private bool m_isRiseSpawn;
		/// <summary>
		/// Target display height and rise duration in milliseconds, both set by SetRiseSpawn and
		/// used by UpdateView while m_isRiseSpawn is true.
		/// </summary>
		private FFloat32 m_targetY;
		private FFloat32 m_riseSpawnTime;

		/// <summary>
		/// Tween progress from 0 to 1 during the forced-death sink; any negative value makes
		/// ForceDeadAnime do nothing.
		/// </summary>
		private float m_forceDeadAnimeRate = -1f;
		/// <summary>
		/// Sprite renderers and their colours, captured when forced death starts so ForceDeadAnime
		/// can fade from the original alpha; the two arrays share indices.
		/// </summary>
		private SpriteRenderer[] m_spriteRenderers;
		private Color[] m_forceDeadAnimeBaseColors;
		/// <summary>
		/// Negative distance, taken from the controller define, that the unit sinks over the tween.
		/// </summary>
		private float m_forceDeadAnimeSinkLength;
		private Vector3 m_forceDeadAnimeBasePosition;
		private Vector3 m_forceDeadAnimeBaseScale;

		/// <summary>
		/// Needs m_rootObject assigned, since it reads the sub-Animator from it. The effect nodes
		/// are created before any effect can be spawned. If no spawn/dead node is set, one is made
		/// under rotObject at its origin. The non-rotating node copies that node's local position
		/// and scale but sits beside rotObject, so yaw changes do not reach it.
		/// </summary>
		protected virtual void Awake()
		{
			m_animator = GetComponent<Animator>();
			m_animatorSub = m_rootObject.GetComponent<Animator>();

			#region エフェクト

			m_loopBuffEffect = new GameObject[(int)LoopBuffEffectType.BUFF_EFFECT_NUM];
			m_reserveOnceEffect = new List<GameObject>();
			if (m_spawnDeadEffectNode == null)
			{
				m_spawnDeadEffectNode = new GameObject("SpawnDeadEffectRoot").transform;

				m_spawnDeadEffectNode.parent = rotObject.transform;

				m_spawnDeadEffectNode.localPosition = Vector3.zero;
			}
			m_notRotateEffectNode = new GameObject("NotRotateEffectNode").transform;
			m_notRotateEffectNode.parent = rotObject.transform.parent;
			m_notRotateEffectNode.localScale = m_spawnDeadEffectNode.localScale;
			m_notRotateEffectNode.localPosition = m_spawnDeadEffectNode.localPosition;

			#endregion エフェクト

			#region LineRenderer

			if (m_lineRenderer != null)
			{
				m_isSetLineRenderer = true;
			}
			else
			{
				m_isSetLineRenderer = false;
			}

			#endregion LineRenderer
		}

		/// <summary>
		/// Static set-up shared by all views. It must run before MakeCache*BuffEffects,
		/// UpdateBuffEffect or SetOnceBuffEffect, which read the dictionaries and bit table. It
		/// must also run before CreateAttackRange for the master damage-range scale to apply. Each
		/// call builds new dictionaries, so running it again does not add duplicate keys.
		/// </summary>
		public static void Initialize()
		{
			#region バフ系revolutionで行ったこと
			InitializeLoopBuffEffect();
			InitializeOnceBuffEffect();
			#endregion バフ系revolutionで行ったこと

			// Order must follow LoopBuffEffectType, because UpdateBuffEffect reads entry i for
			// type i.
			LoopBuffEffectBits = new LoopBuffEffectBit[] { LoopBuffEffectBit.ASSAULT, LoopBuffEffectBit.STAN, LoopBuffEffectBit.FREEZE, LoopBuffEffectBit.IN_RIVER, LoopBuffEffectBit.DAMAGE_CUT, LoopBuffEffectBit.INVALID_DEBUFF, LoopBuffEffectBit.REGEN };

			m_damageRangeViewScale = Scramble.Game.Master.ConstantMasterData.GetFloat("ingame_damage_range_view_scale");
		}

		#region バフ系revolutionで行ったこと
		/// <summary>
		/// Needs one entry per LoopBuffEffectType below BUFF_EFFECT_NUM; the Dictionary indexer in
		/// UpdateBuffEffect and the cache loop throws for a missing key.
		/// </summary>
		private static void InitializeLoopBuffEffect()
		{
			m_LoopBuffEffectPrefabNameL = new Dictionary<LoopBuffEffectType, string>();
			m_LoopBuffEffectPrefabNameL.Add(LoopBuffEffectType.ASSAULT, "fx_ing_sv_skill_rush_L");
			m_LoopBuffEffectPrefabNameL.Add(LoopBuffEffectType.STUN, "fx_ing_sv_debuff_stun_L");
			m_LoopBuffEffectPrefabNameL.Add(LoopBuffEffectType.FREEZE, "fx_ing_sv_debuff_venus_frozen");
			m_LoopBuffEffectPrefabNameL.Add(LoopBuffEffectType.IN_RIVER, "fx_ing_sv_ripple_l");
			m_LoopBuffEffectPrefabNameL.Add(LoopBuffEffectType.DAMAGE_CUT, "fx_ing_sv_skill_damagecut_L");
			m_LoopBuffEffectPrefabNameL.Add(LoopBuffEffectType.INVALID_DEBUFF, "fx_ing_sv_skill_buff_invalid");
			m_LoopBuffEffectPrefabNameL.Add(LoopBuffEffectType.REGEN, "fx_ing_sv_buff_rejene");
		}

		/// <summary>
		/// Registers 15 pooled instances of each of the 7 loop effect prefabs ahead of use;
		/// requires Initialize first.
		/// </summary>
		public static void MakeCacheLoopBuffEffects(ViewManager vm)
		{
			for (int i = 0; i < (int)LoopBuffEffectType.BUFF_EFFECT_NUM; i++)
			{
				GameObject effck = vm.GetPrefab(m_LoopBuffEffectPrefabNameL[(LoopBuffEffectType)i], ViewManager.AssetPrefabFolder.EFFECT);
				vm.objectPool.RegistryPrefab(effck, 15);
			}
		}

		/// <summary>
		/// Every OnceBuffEffectType from GENERAL_UP to WAKE_UP gets an entry; some types share the
		/// same prefab name.
		/// </summary>
		private static void InitializeOnceBuffEffect()
		{
			m_OnceBuffEffectPrefabNameL = new Dictionary<OnceBuffEffectType, string>();
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.GENERAL_UP, "fx_ing_sv_buff_start_L");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.GENERAL_DOWN, "fx_ing_sv_debuff_start_L");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.HEAL, "fx_ing_sv_buff_Heal_L");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.ATTACK_UP_CONTENT, "fx_ing_sv_buff_text_AttackUp");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.ATTACK_DOWN_CONTENT, "fx_ing_sv_debuff_text_AttackDown");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.BREAK_UP_CONTENT, "fx_ing_sv_buff_text_AttackUp");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.BREAK_DOWN_CONTENT, "fx_ing_sv_debuff_text_AttackDown");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.ATTACK_SPEED_UP_CONTENT, "fx_ing_sv_buff_text_Haste");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.ATTACK_SPEED_DOWN_CONTENT, "fx_ing_sv_debuff_text_Slow");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.MOVE_SPEED_UP_CONTENT, "fx_ing_sv_buff_text_SpeedUp");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.MOVE_SPEED_DOWN_CONTENT, "fx_ing_sv_debuff_text_SpeedDown");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.HEAL_CONTENT, "fx_ing_sv_buff_text_Heal");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.PANIC, "fx_ing_sv_debuff_text_Panic");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.SUICIDE, "fx_ing_sv_skill_destruct_L");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.STUN, "fx_ing_sv_debuff_stun_start_L");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.DAMAGE_CUT, "fx_ing_sv_buff_text_DefenseUp");
			m_OnceBuffEffectPrefabNameL.Add(OnceBuffEffectType.WAKE_UP, "fx_ing_unit_wakeup");
		}

		/// <summary>
		/// Same pre-registration, 15 instances each, for all 17 one-shot types.
		/// </summary>
		public static void MakeCacheOnceBuffEffects(ViewManager vm)
		{
			for (int i = 0; i < (int)OnceBuffEffectType.BUFF_EFFECT_NUM; i++)
			{
				GameObject effck = vm.GetPrefab(m_OnceBuffEffectPrefabNameL[(OnceBuffEffectType)i], ViewManager.AssetPrefabFolder.EFFECT);
				vm.objectPool.RegistryPrefab(effck, 15);
			}
		}

		#endregion バフ系revolutionで行ったこと


		/// <summary>
		/// ビュー更新
		/// </summary>
		public void UpdateView(Unit owner, Scramble.InGame.Controller.InGameController controller)
		{
			// 攻撃直後しばらく攻撃方向への転換を止める。
			if (m_dontTurnFaceTime > 0f)
			{
				// Counted in seconds; SetVector sends a new facing only once this has reached 0.
				m_dontTurnFaceTime -= Time.deltaTime;
			}

			// Model position in the board plane; its y becomes world Z below.
			var position = (Vector2)owner.unitBody.position;

			// カードエフェクト
			if (m_animatorSub)
			{
				// The sub-Animator is written only while its object is active. The marks are
				// cleared with the Demark calls on every call either way, so a mark set by the
				// model lasts one update.
				if (m_rootObject != null && m_rootObject.activeInHierarchy)
				{
					m_animatorSub.SetBool("magic_range", owner.unitViewInfo.cardEffectMark);
				}

				owner.unitViewInfo.DemarkCardEffect();

				// サークルフレーム。条件対象ユニットのみ。
				// 侵攻テンプレートの条件対象ユニットは、刺されマークと操られマークに限られているっぽいので。
				// 効果も関連するものを含めて調整するのが面倒くさいので、とりあえずここは戦術カード効果を条件として
				// キャスト時見えるようにやっつける。
				// targeting_rangeマークを使ってるけど、悪い奴が侵攻カードに会った時にマーカー出す仕様になったら壊れる。その時はやりなおし。
				if (owner.unitViewInfo.targetingRangeMark)
				{
					if (m_rootObject != null && m_rootObject.activeInHierarchy)
					{
						m_animatorSub.SetBool("target_marker", true);
					}
					if (owner.unitViewInfo.uiView != null)
					{
						owner.unitViewInfo.uiView.ShowCaution();
					}
				}
				else
				{
					if (m_rootObject != null && m_rootObject.activeInHierarchy)
					{
						m_animatorSub.SetBool("target_marker", false);
					}
					if (owner.unitViewInfo.uiView != null)
					{
						owner.unitViewInfo.uiView.HideCaution();
					}
				}

				owner.unitViewInfo.DemarkCardTargeting();

				// チームカラー
				bool isPlayerTeam = owner.unitCreateInfo.IsPlayerTeam();
				if (m_rootObject != null && m_rootObject.activeInHierarchy)
				{
					m_animatorSub.SetBool("player_side", isPlayerTeam);
					m_animatorSub.SetBool("team_color", owner.unitViewInfo.teamColorShow);
				}

				owner.unitViewInfo.DemarkTeamColor();
			}

			if (owner is MissileUnit)    //ミサイルユニットなら
			{
				var missile = owner as MissileUnit;
				if (missile.isUseViewPosition)
				{
					// Curving missiles are drawn at their view position, whose x and z replace the
					// body position.
					position.x = missile.viewPosition.x.FloatValue; //カーブさせられるミサイルが代理する位置座標に変更
					position.y = missile.viewPosition.z.FloatValue;
				}
			}

			// Eases toward the target with t = deltaTime * 10, so at 60 fps about a sixth of the
			// remaining gap closes each frame. Vector3.Lerp clamps t to 1, so a frame of 0.1 s or
			// longer snaps straight to the target.
			this.transform.position = Vector3.Lerp(this.transform.position, new Vector3(position.x, 0f, position.y), Time.deltaTime * 10f);

			// Height handling runs only for records that allow a Y offset.
			if (owner.master.CanPrefabOffsetY())
			{
				float viewY = owner.unitBody.viewPositionY.FloatValue;
				UnitBody body = owner.unitBody;
				if (body.isInRiver)
				{
					// Sink depth scales with how far into the river the body is; for example
					// riverDownY 0.4 and inRiverRatio 0.5 lower the view by 0.2.
					float sinkLength = body.riverDownY.FloatValue * body.inRiverRatio.FloatValue;
					viewY -= sinkLength;

					if (m_shadowPivot != null)
					{
						if (owner.unitBody.isSwiming)
						{
							m_shadowPivot.transform.localPosition = new Vector3(0f, -0.05f, -0.3f);
						}
						else
						{
							m_shadowPivot.transform.localPosition = new Vector3(0f, -0.2f, 0f);
						}
					}
				}
				else if (m_shadowPivot != null)
				{
					m_shadowPivot.transform.localPosition = new Vector3(0f, 0f, 0f);
				}

				// ライズスポーンはここでやっとく。
				if (m_isRiseSpawn)
				{
					// Fixed-point ratio of time since spawn to the clip length, both in ms. For
					// example 250 / 500 = 0.5 puts the unit at half the target height; at 1 or
					// more the ratio is clamped to 1 and rising stops.
					FFloat32 ratio = owner.timeCount / m_riseSpawnTime;
					if (ratio >= 1)
					{
						ratio.IntValue = 1;
						m_isRiseSpawn = false;
					}
					// Writes back to the model's view height, so later reads see the risen value.
					owner.unitBody.viewPositionY = m_targetY * ratio;
					viewY = owner.unitBody.viewPositionY.FloatValue;
				}

				if (m_YAndScale != null)
				{
					m_YAndScale.transform.localPosition = new Vector3(0f, viewY, 0f);
				}
			}

			// Cleared before UpDateAnimator, which sets it again only when the attack state is
			// entered in this call.
			m_isAttack = false;


			#region 向きを更新
			// Facing comes first so that UpDateAnimator picks the attack clip from the updated
			// m_rotAngle.
			SetVector(owner);
			#endregion 向きを更新

			#region アニメーションの更新
			UpDateAnimator(owner, controller);
			#endregion アニメーションの更新

			#region バフエフェクトの更新
			// Buff effects and the barrier both depend on m_isDeadState, which UpDateAnimator has
			// just set.
			UpdateBuffEffect(owner, controller);
			#endregion バフエフェクトの更新


			#region バリア系revolutionで行ったこと
			UpdateBarrierEffect(owner, controller);
			#endregion バリア系revolutionで行ったこと

			#region ダメージアニメーション
			if (m_isDamaged)
			{
				// Consumes the flag set through isDamaged: fires the damage trigger and shows the
				// HP gauge once.
				m_animator.SetTrigger(ANIMATOR_HASH_DMG);
				if (owner.unitViewInfo.uiView != null)
				{
					owner.unitViewInfo.uiView.ShowHpGauge();
				}
				m_isDamaged = false;
			}
			#endregion ダメージアニメーション

			#region 攻撃範囲オブジェクトの表示更新
			// First matching rule wins. A dead unit hides the overlay; the model's showingRange or
			// a debug flag shows it; a UnitAttackCreateSoonBuff attack shows it while a card is
			// selected in the footer; otherwise it is hidden.
			if (owner.unitHelth.isDead)
				SetAttackRange(false);
			else if (owner.showingRange || IsShowDebugAttackRange(owner))
				SetAttackRange(true);
			else if (owner.unitAttack is UnitAttackCreateSoonBuff
				&& controller.footerView.IsSelectCard())
				SetAttackRange(true);
			else
				SetAttackRange(false);
			#endregion 攻撃範囲オブジェクトの表示更新

			UpdateCannotRange(owner, controller);

			#region 当たり判定範囲オブジェクトの表示更新
			if (m_hitRangeObject)
				m_hitRangeObject.SetActive(InGameDebug.Instance.showCollisionRange);
			#endregion 当たり判定範囲オブジェクトの表示更新

			#region ダメージ範囲オブジェクトの表示更新
			if (m_showingDamageRange)
			{
				// Counts down in ms per call. The damage overlay is hidden once the count reaches
				// 0, unless a debug flag keeps it on.
				m_showingDamageRangeCount -= Scramble.Lib.Util.FrameTimer.FRAME_TIME_MS;
				if (m_showingDamageRangeCount <= 0) m_showingDamageRange = false;
			}
			if (m_damageRangeObject)
			{
				if (m_showingDamageRange || IsShowDebugDamageRange(owner))
				{
					m_damageRangeObject.gameObject.SetActive(true);
				}
				else
				{
					m_damageRangeObject.gameObject.SetActive(false);
				}
			}
			#endregion ダメージ範囲オブジェクトの表示更新
		}

		/// <summary>
		/// Restarts the full 300 ms window even while one is already running.
		/// </summary>
		public void SetShowDamageRange()
		{
			m_showingDamageRange = true;
			m_showingDamageRangeCount = DAMAGE_RANGE_ACTIVE_TIME;
		}

		/// <summary>
		/// Shows a no-placement circle around an immobile, living FORT or TOWER while the selected
		/// preview unit reports IsCannnotMovable. Enemy FORTs are skipped, but enemy TOWERs are
		/// not. The radius is body range + TOWER_RANGE_BIAS. Every other case hides the circle with
		/// radius 0; with no footer view nothing changes.
		/// </summary>
		public void UpdateCannotRange(Unit owner, Scramble.InGame.Controller.InGameController controller)
		{
			if ( controller.footerView != null)
			{
				var selectUnit = controller.footerView.GetSelectPreviewUnit();
				var isPlayerTeam = Utility.GetBoardSide(m_ownerConnectionType) == Board.Side.PLAYER_TEAM;
				if (!owner.unitMove.isMovable && !owner.unitHelth.isDead && 
					(owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.FORT || 
					owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.TOWER))
				{
					if (isPlayerTeam || owner.unitCreateInfo.unitType != Scramble.Game.Master.UnitMasterData.UnitType.FORT)
					{
						if (selectUnit != null)
						{
							if (selectUnit.IsCannnotMovable())
							{
								// 視界範囲 + 遺跡の範囲 + ちょっとだけ広め
								SetCannnotRange(true, owner.unitBody.bodyRange.FloatValue + GameDefines.TOWER_RANGE_BIAS.FloatValue);
								return;
							}
						}
					}
				}
				SetCannnotRange(false, 0f);
			}
		}

		/// <summary>
		/// Updates the life float and the swim bool on every call, then picks a branch from death
		/// and the model state. Speeds are rewritten on every call, but bools and clip plays happen
		/// only when the state differs from prevAnimationState.
		/// </summary>
		private void UpDateAnimator(Unit owner, Scramble.InGame.Controller.InGameController controller)
		{
			var helth = owner.unitHelth;
			var currentState = owner.currentState;
			// Fraction of the buffed max HP; for example 30 / 120 gives 0.25.
			var lifeParamater = (float)helth.hp / (float)helth.GetMaxHpWithBuff(owner);
			m_animator.SetFloat(ANIMATOR_HASH_LIFE, lifeParamater);

			if (m_prevSwiming)
			{
				if (!owner.unitBody.isSwiming)
				{
					m_animator.SetBool(ANIMATOR_HASH_SWIM, false);
					m_prevSwiming = false;
				}

			}
			else
			{
				if (owner.unitBody.isSwiming)
				{
					m_animator.SetBool(ANIMATOR_HASH_SWIM, true);
					m_prevSwiming = true;
				}
			}

			if (helth.isDead)
			{
				m_isDeadState = true;

				// The death presentation starts only once; later calls return here.
				if (prevAnimationState == AnimationState.DEAD) { return; }

				if (helth.isForcedDead)
				{
					// Forced death runs a tween and sets the dead bool when it completes; normal
					// death sets the bool at once.
					PlayForceDeadAnimation(owner, controller.viewManager, owner.unitBody.isInRiver, controller);
				}
				else
				{
					PlayDeadAnimation(owner, controller.viewManager.objectPool);
				}
				prevAnimationState = AnimationState.DEAD;
				m_animator.speed = 1.0f;
			}
			else if (currentState is UnitStateAttack || currentState is UnitStateLaserAttack)
			{
				FFloat32 attackSpeed = owner.unitAttack.GetAttackSpeed(owner);
				// Animation speed follows attack speed times the global unit ratio, updated on
				// every call even while the unit stays in attack.
				m_animator.speed = attackSpeed.FloatValue * Utility.GetUnitAnimationSpeedRatio();

				if (prevAnimationState == AnimationState.ATTACK) { return; }
				m_isAttack = true;
				m_animator.SetBool(ANIMATOR_HASH_ATK, true);
				m_animator.SetBool(ANIMATOR_HASH_MOVE, false);
				prevAnimationState = AnimationState.ATTACK;

				if (owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.UNIT)
				{
					if (!owner.unitAttack.isContinuationAttack)
					{
						// Plays one of eight directional clips on layer 2; for example a facing of
						// 100 degrees gives 6 and plays atk_06. It is skipped for continuation
						// attacks, so a running clip is not restarted.
						int animationNumber = GetAnimationNumber(m_rotAngle);
						string aniname = "atk_0" + animationNumber.ToString();
						m_animator.Play(aniname, 2);
					}
				}
			}
			else if (currentState is UnitStateMove || currentState is UnitStateTrack || currentState is UnitStateForcedRemoval || currentState is UnitStateJump || currentState is UnitStateMissile)
			{
				FFloat32 speed = 1.0f;

				// ジャンプアニメーションはここで制御
				if (owner.currentState is UnitStateJump)
				{
					speed = 0.5f; // ジャンプの予備動作+出現+着地がちょうど1秒になるように速度調整
				}
				else
				{
					// Walk cycle speed tracks the current move speed.
					FFloat32 moveSpeed = owner.unitMove.GetMoveSpeed(owner);
					speed = moveSpeed;
				}

				m_animator.speed = speed.FloatValue * Utility.GetUnitAnimationSpeedRatio();

				if (prevAnimationState == AnimationState.MOVE) { return; }
				m_animator.SetBool(ANIMATOR_HASH_MOVE, true);
				m_animator.SetBool(ANIMATOR_HASH_ATK, false);
				prevAnimationState = AnimationState.MOVE;
			}
			else if (currentState is UnitStateIdle)
			{
				if (prevAnimationState == AnimationState.IDLE) { return; }

				m_animator.SetBool(ANIMATOR_HASH_MOVE, false);
				m_animator.SetBool(ANIMATOR_HASH_ATK, false);
				prevAnimationState = AnimationState.IDLE;
			}

            //巻き戻り時には演出を高速化する
            if (owner.timeCount < owner.spawnWaitTime)
            {
                // Reached only when no branch above returned early. While the unit is still inside
                // its spawn wait time, the spawn animation speed then overrides the speed set
                // above.
                m_animator.speed = owner.spawnAnimationSpeed.FloatValue;
            }
		}

		/// <summary>
		/// Splits the circle into eight 45-degree sectors centred on multiples of 45. Below 23, or
		/// 338 and above, gives 0, and the number falls as the angle grows: 45 gives 7, 90 gives 6,
		/// 180 gives 4, 270 gives 2. Angles below 0 or above 360 land in sector 0.
		/// </summary>
		private int GetAnimationNumber(float angle)
		{
			if (angle < 23f)
				return 0;
			else if (angle < 68f)
				return 7;
			else if (angle < 113f)
				return 6;
			else if (angle < 158f)
				return 5;
			else if (angle < 203f)
				return 4;
			else if (angle < 248f)
				return 3;
			else if (angle < 293f)
				return 2;
			else if (angle < 338f)
				return 1;
			else
				return 0;
		}

		public void SetBuffTrigger()
		{
			m_animator.SetBool(ANIMATOR_HASH_BUFF, true);
		}


		/// <summary>
		/// 出現アニメーションを再生
		/// </summary>
		public void PlaySpawnAnimation()
		{
			// The spawn effect exists only when CreateEffects had a spawn prefab to use.
			if (m_spawnEffect) m_spawnEffect.SetActive(true);
			m_animator.SetTrigger(ANIMATOR_HASH_SPAWN);

		}

        /// <summary>
        /// Shared by normal and forced death. It stops move and attack, returns the general aura
        /// and every loop buff effect to the pool, and for resurrecting units also the spawn
        /// effect. It does not set the dead bool; each caller does that at its own time.
        /// </summary>
        private void PlayDeadAnimationCore(Unit owner, ObjectPoolManager pool)
        {

            m_animator.SetBool(ANIMATOR_HASH_MOVE, false);
            m_animator.SetBool(ANIMATOR_HASH_ATK, false);

            if (m_generalUpEffect)
            {
                pool.DestroyObject(m_generalUpEffect);
                m_generalUpEffect = null;
            }

            if (m_generalDownEffect)
            {
                pool.DestroyObject(m_generalDownEffect);
                m_generalDownEffect = null;
            }

            for (int i = 0; i < (int)LoopBuffEffectType.BUFF_EFFECT_NUM; ++i)
            {
                if (m_loopBuffEffect[i] != null)
                {
                    pool.DestroyObject(m_loopBuffEffect[i]);
                    m_loopBuffEffect[i] = null;
                }
            }

            if (owner != null && owner.unitHelth.isResurrect && m_spawnEffect != null)
            {
                pool.DestroyObject(m_spawnEffect);
                m_spawnEffect = null;
            }
        }
		/// <summary>
		/// Saves the current view height as the target and drops the unit to 0. The rise duration
		/// comes from the clip named sv_&lt;unitId&gt;_spawn, in milliseconds; a 0.5 s clip gives
		/// 500. If no clip has that name the duration keeps its previous value. UpdateView performs
		/// the rise.
		/// </summary>
		public void SetRiseSpawn(Unit owner)
		{
			m_targetY = owner.unitBody.viewPositionY;
			owner.unitBody.viewPositionY = FFloat32.kZero;
			m_isRiseSpawn = true;
			int unitID = owner.unitId;
			string key = "sv_" + unitID.ToString() + "_spawn";
			RuntimeAnimatorController ac = animator.runtimeAnimatorController;
			foreach (AnimationClip clip in ac.animationClips)
			{
				if (clip.name.Equals(key))
				{
					m_riseSpawnTime = new FFloat32(clip.length * 1000.0f);
					break;
				}
			}
		}
		public void PlayDeadAnimation(Unit owner,ObjectPoolManager pool)
		{
			// Dead effect first, then the shared clean-up, then the dead bool.
			if (IsPlayDeadEffect(owner))
			{
				m_deadEffect.SetActive(true);
			}
            PlayDeadAnimationCore(owner, pool);

            m_animator.SetBool(ANIMATOR_HASH_DEAD, true);
		}

		private bool IsPlayDeadEffect(Unit owner)
		{
			// True when a dead effect exists and either no owner is given or the owner is not
			// swimming, so swimming units die without it.
			if (m_deadEffect)
			{
				if (owner == null) return true;
				if (!owner.unitBody.isSwiming) return true;
			}
			return false;
		}

		/// <summary>
		/// Spawns the forced-death effect, captures the sprites, colours, height and shadow scale,
		/// then tweens a value from 0 to 1 over the define's sink time. The tween only reports the
		/// value. ForceDeadAnime applies it in LateUpdate, and OnForceDeadAnimeComplete sets the
		/// dead bool when the tween finishes.
		/// </summary>
		public void PlayForceDeadAnimation(Unit owner, ViewManager viewManager, bool isInRiver, Scramble.InGame.Controller.InGameController igc)
		{
			// 強制死演出用エフェクトの生成
			var forceDeadEffect = viewManager.GetPrefabFromSingleAssets(FORCE_DEAD_EFFECT);
			var effectObject = viewManager.objectPool.InstantiatePrefab(forceDeadEffect, m_spawnDeadEffectNode);
			// Reparented to the view while keeping its world placement, so later turns of
			// rotObject do not carry the effect along.
			effectObject.transform.SetParent(this.transform, true); //親をUnitViewに付け替え
			effectObject.transform.rotation = Quaternion.identity; // リーパーへの強退演出で強退消えエフェクトの回転方向が互い違いになるのを防ぐ。
			m_forceDeadEffect = effectObject; //隠す時に必要

			// 川で死んだときはエフェクトを水面の高さに合わせる
			if (isInRiver)
			{
				effectObject.transform.position = new Vector3(effectObject.transform.position.x, WATER_SURFACE_Y_POSITION, effectObject.transform.position.z);
			}

			// 強制死演出に使用するデータの確保
			m_spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true) ?? Enumerable.Empty<SpriteRenderer>().ToArray();
			m_forceDeadAnimeBaseColors = m_spriteRenderers.Select(s => s.color).ToArray();
			m_forceDeadAnimeBasePosition = m_YAndScale.localPosition;
			if (m_shadowPivot != null) m_forceDeadAnimeBaseScale = m_shadowPivot.localScale;
			m_forceDeadAnimeSinkLength = -igc.define.forceDeadSinkLength;
			// 強制死演出の演出ヘルパー関数使用フラグをセット
			m_forceDeadAnimeRate = -1f;

			// ユニットを強制死ユニットの上端付近にiTweenで沈める
			iTween.ValueTo(gameObject,
				new Hashtable
				{
					{ "from", 0f },
					{ "to", 1f },
					{ "delay", 0.01f},
					{ "time", igc.define.forceDeadSinkTime },
					{ "easeType", igc.define.forceDeadSinkEaseType },
					{ "onupdate", "OnForceDeadAnimeUpdate" },
					{ "onupdatetarget", gameObject },
					{ "oncomplete", "OnForceDeadAnimeComplete" },
					{ "oncompletetarget", gameObject }
				}
				);

			// 強制死演出において専用以外の場合はうごかないし透過しないので省く処理を後付けでいれる。
			PlayDeadAnimationCore(owner, viewManager.objectPool);
		}

		//iTweenからコールバックを受ける関数(これだけじゃコンパイル時チェックが働かない……。)
		void OnForceDeadAnimeUpdate(float value)
		{
			// Receives the current tween value on each tween step.
			m_forceDeadAnimeRate = value;
		}
		void OnForceDeadAnimeComplete()
		{
			// A negative rate stops ForceDeadAnime from touching the unit again; the Animator then
			// takes over with the dead state.
			m_forceDeadAnimeRate = -1f;
			m_animator.SetBool(ANIMATOR_HASH_DEAD, true);
		}

		/// <summary>
		/// 専用の処理。ユニットを塗り替え値に応じた位置と透過度にセットする処理。
		/// </summary>
		void ForceDeadAnime()
		{
			// For example, rate 0.5 with a sink length of -1 lowers YAndScale by 0.5 from its
			// base, halves the shadow's z scale and halves each sprite's original alpha. At 1 the
			// unit is fully sunk and transparent.
			if (m_forceDeadAnimeRate < 0f) return;

			var position = new Vector3(0f, m_forceDeadAnimeSinkLength * m_forceDeadAnimeRate);
			m_YAndScale.localPosition = m_forceDeadAnimeBasePosition + position;
			if (m_shadowPivot != null)
			{
				var scale = new Vector3(m_forceDeadAnimeBaseScale.x, m_forceDeadAnimeBaseScale.y, m_forceDeadAnimeBaseScale.z * (1f - m_forceDeadAnimeRate));
				m_shadowPivot.localScale = scale;
			}
			// Skips renderers that were destroyed after they were captured.
			for (int i = 0; i < m_spriteRenderers.Length; i++)
			{
				var sprite = m_spriteRenderers[i];
				if (sprite != null)
				{
					var color = m_forceDeadAnimeBaseColors[i];
					sprite.color = new Color(color.r, color.g, color.b, color.a * (1f - m_forceDeadAnimeRate));
				}
			}
		}

		// 強制死演出でよく使われるみたいなので。
		public static void MakeCacheForceDeadEffects(ViewManager vm, int num)
		{
			// Registers num pooled copies of the forced-death effect.
			GameObject prefab = vm.GetPrefabFromSingleAssets(FORCE_DEAD_EFFECT);
			vm.objectPool.RegistryPrefab(prefab, num);
		}
		public void DisableForceDeadEffect(ViewManager vm)
		{
			if (m_forceDeadEffect != null)
			{
				vm.objectPool.DestroyObject(m_forceDeadEffect);
				m_forceDeadEffect = null;
			}
		}

		// 強制死演出においてiTweenの沈めアニメが塗り替えられないのでアニメのあとに演出する
		private void LateUpdate()
		{
			// Runs after the Animator has written this frame's pose, so the forced-death position
			// and alpha are not overwritten.
			ForceDeadAnime();
		}

		#region 向きの制御

		/// <summary>
		/// Recomputes facing when the move direction differs from m_prevVector. unityAngle, from
		/// the raw direction, yaws rotObject and, for rotating attack areas, the range overlays
		/// plus 180. gl2dAngle, from the direction turned by the camera, is kept in m_rotAngle and
		/// sent to the Animator at most every 0.5 s. Rotating missiles then aim rotObject along
		/// their full 3D direction.
		/// </summary>
		private void SetVector(Unit owner)
		{
			UnitMove nowScript = owner.unitMove;
			UnitViewInfo nowViewInfo = owner.unitViewInfo;

			Vector2 targetVector = (Vector2)nowScript.direction;

			if (!Mathf.Approximately(m_prevVector.x,targetVector.x)
				|| !Mathf.Approximately(m_prevVector.y,targetVector.y))
			{
				var rotatedTargetVector = targetVector * nowViewInfo.cameraDirection;
				float unityAngle = CalcVector.CalcVector2Angle(Vector2.down, (Vector2)nowScript.direction);
				float gl2dAngle = CalcVector.CalcVector2Angle(Vector2.down, rotatedTargetVector);
				// CalcVector2Angle results are multiplied by Rad2Deg here, and both angles are
				// truncated to int where they are applied.
				gl2dAngle = gl2dAngle * Mathf.Rad2Deg;
				unityAngle = unityAngle * Mathf.Rad2Deg;
				m_rotAngle = gl2dAngle;


				if (m_rotObject)
				{
					m_rotObject.transform.eulerAngles = new Vector3(0, (int)unityAngle, 0);
				}

				if (owner.unitAttack.rotateArea)
				{
					if (m_attackRangeObject)
					{
						m_attackRangeObject.transform.eulerAngles = new Vector3(0, (int)unityAngle + 180, 0);
					}
					if (m_damageRangeObject)
					{
						m_damageRangeObject.transform.eulerAngles = new Vector3(0, (int)unityAngle + 180, 0);
					}
				}

				// Hold-off so the facing parameter does not change on every frame.
				if (m_dontTurnFaceTime <= 0f)
				{
					m_dontTurnFaceTime = 0.5f;

					m_animator.SetInteger(ANIMATOR_HASH_VECTOR, (int)gl2dAngle);
				}



			}

			if (m_isRotateShot && owner is MissileUnit)
			{
				// A zero direction skips LookRotation and falls back to identity; the shadow tilts
				// only by the horizontal part of the direction.
				Vector3 direction = (Vector3)(owner as MissileUnit).direction;
				if (direction != Vector3.zero)
					m_rotObject.transform.rotation = Quaternion.LookRotation(-direction);
				else
					m_rotObject.transform.rotation = Quaternion.identity;

				Vector3 leanDir = new Vector3(direction.x, 0, direction.z);
				if (m_shadowPivot != null)
				{
					if (leanDir != Vector3.zero)
						m_shadowPivot.transform.localRotation = Quaternion.LookRotation(-leanDir);
					else
						m_shadowPivot.transform.localRotation = Quaternion.identity;
				}
			}
		}

		#endregion 向きの制御

		#region バリア系revolutionで行ったこと
		/// <summary>
		/// Runs only for UNIT-type units with effects visible. Death cancels pending enable and
		/// guard requests and turns them into a disable when a barrier exists. Enable counts
		/// m_barrierDelayCount down and returns early until it drops below 0, unless a disable or
		/// guard is waiting, which skips the rest of the delay. After that come spawn, disable
		/// (shield off, pooled after 1 s) and guard (hit bool on), in that order.
		/// </summary>
		private void UpdateBarrierEffect(Unit owner, Scramble.InGame.Controller.InGameController igc)
		{
			var viewManager = igc.viewManager;
			var pool = viewManager.objectPool;
			if (InGameDebug.Instance.isVisibleEffect && owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.UNIT)
			{
				if (m_isDeadState)
				{
					m_requestBarrierEnable = false;
					m_requestBarrierGuard = false;
					if (m_barrierEffect != null && m_barrierAnime != null)
					{
						m_requestBarrierDisable = true;
					}
				}

				if (m_requestBarrierEnable)
				{
					m_barrierDelayCount -= Time.deltaTime;
					// For example, a 0.25 s delay at 0.1 s frames counts 0.15, 0.05, -0.05, so the
					// barrier spawns on the third call.
					if (m_barrierDelayCount >= 0f)
					{
						if (m_requestBarrierDisable || m_requestBarrierGuard)
						{
							m_barrierDelayCount = 0;
						}
						else
						{
							return;
						}
					}
					var effect = viewManager.GetPrefabFromSingleAssets(BARRIER_EFFECT);
					var effectObject = pool.InstantiatePrefab(effect, m_spawnDeadEffectNode);
					// The instance is kept only when it has an Animator; without one, disable and
					// guard have nothing to act on.
					m_barrierAnime = effectObject.GetComponent<Animator>();

					if (m_barrierAnime != null)
					{
						m_barrierEffect = effectObject;
					}
					m_requestBarrierEnable = false;
				}
				if (m_requestBarrierDisable)
				{
					if (m_barrierEffect != null && m_barrierAnime != null)
					{
						m_barrierAnime.SetBool(ANIMATOR_HASH_SHIELD, false);

						// Waits 1 s so the shield-off animation can play before the instance
						// returns to the pool. The references are dropped at once, so a new
						// barrier can be created in the meantime.
						StartCoroutine(WaitForBarrierFinish(pool, m_barrierEffect, 1));

						m_barrierEffect = null;
						m_barrierAnime = null;
					}

					if (owner.unitViewInfo.uiView != null)
					{
						owner.unitViewInfo.uiView.ShowHpGauge();
					}
					m_requestBarrierDisable = false;
				}
				if (m_requestBarrierGuard)
				{
					if (m_barrierEffect != null && m_barrierAnime != null)
					{
						m_barrierAnime.SetBool(ANIMATOR_HASH_DMG, true);
					}
					if (owner.unitViewInfo.uiView != null)
					{
						owner.unitViewInfo.uiView.ShowHpGauge();
					}
					m_requestBarrierGuard = false;
				}
			}


		}

		/// <summary>
		/// Returns the given barrier to the pool after time seconds. It runs as a coroutine on this
		/// MonoBehaviour, so it stops if this object is deactivated first.
		/// </summary>
		private IEnumerator WaitForBarrierFinish(ObjectPoolManager opm, GameObject barrierEffect, float time = 1.0f)
		{
			yield return new WaitForSeconds(time);
			opm.DestroyObject(barrierEffect);
		}
		#endregion バリア系revolutionで行ったこと
		private void UpdateBuffEffect(Unit owner, Scramble.InGame.Controller.InGameController igc)
		{
			var pool = igc.viewManager.objectPool;
			var viewManager = igc.viewManager;
			// The whole method is skipped when effects are hidden or the unit is dead, which also
			// stops queued one-shot effects from playing.
			if (!InGameDebug.Instance.isVisibleEffect)
			{
				return;
			}
			if (m_isDeadState)
			{
				return;
			}

			#region 継続ステータスエフェクト
			FFloat64 totalBuffQuantity = owner.unitBuff.GetTotalBuffQuantity();
			// A total above 1 shows the buff aura, below 1 the debuff aura, and exactly 1 neither;
			// for example 1.2 shows the buff aura and 0.8 the debuff aura.
			if (totalBuffQuantity > 1)
			{
				if (m_generalDownEffect != null)
				{
					pool.DestroyObject(m_generalDownEffect);
					m_generalDownEffect = null;
				}

				if (m_generalUpEffect == null)
				{
					var prefab = viewManager.GetPrefab("fx_ing_sv_buff_L", ViewManager.AssetPrefabFolder.EFFECT);
					m_generalUpEffect = pool.InstantiatePrefab(prefab);
					// Parented to the spawn/dead node with its local transform reset, so it sits
					// on the unit and turns with it.
					m_generalUpEffect.transform.SetParent(m_spawnDeadEffectNode.transform);
					m_generalUpEffect.transform.localEulerAngles = Vector3.zero;
					m_generalUpEffect.transform.localPosition = Vector3.zero;
					m_generalUpEffect.transform.localScale = Vector3.one;
				}
			}
			else if (totalBuffQuantity < 1)
			{
				if (m_generalUpEffect != null)
				{
					pool.DestroyObject(m_generalUpEffect);
					m_generalUpEffect = null;
				}

				if (m_generalDownEffect == null)
				{
					var prefab = viewManager.GetPrefab("fx_ing_sv_debuff_L", ViewManager.AssetPrefabFolder.EFFECT);
					m_generalDownEffect = pool.InstantiatePrefab(prefab);
					m_generalDownEffect.transform.SetParent(m_spawnDeadEffectNode.transform);
					m_generalDownEffect.transform.localEulerAngles = Vector3.zero;
					m_generalDownEffect.transform.localPosition = Vector3.zero;
					m_generalDownEffect.transform.localScale = Vector3.one;
				}
			}
			else
			{
				if (m_generalUpEffect != null)
				{
					pool.DestroyObject(m_generalUpEffect);
					m_generalUpEffect = null;
				}
				if (m_generalDownEffect != null)
				{
					pool.DestroyObject(m_generalDownEffect);
					m_generalDownEffect = null;
				}
			}
			#endregion 継続ステータスエフェクト

			#region BuffEffectBitのエフェクト
			LoopBuffEffectBit effects = owner.unitBuff.GetBuffEffectBits();
			// The river ripple comes from the body state rather than the buff bits, for bodies in
			// the river that are not swimming.
			if (owner.unitBody.isInRiver && !owner.unitBody.isSwiming)
			{
				effects |= LoopBuffEffectBit.IN_RIVER;
			}
			for (int i = 0; i < (int)LoopBuffEffectType.BUFF_EFFECT_NUM; i++)
			{
				if ((effects & LoopBuffEffectBits[i]) != 0)
				{
					// Index 0 is ASSAULT; assault units also switch their assault Animator bool
					// together with it.
					if (owner.isAssaultUnit && i == 0)
					{
						animator.SetBool(ANIMATOR_HASH_ASSAULT, true);
					}

					if (m_loopBuffEffect[i] == null)
					{
						GameObject prefab = null;

						prefab = viewManager.GetPrefab(m_LoopBuffEffectPrefabNameL[(LoopBuffEffectType)i], ViewManager.AssetPrefabFolder.EFFECT);

						m_loopBuffEffect[i] = pool.InstantiatePrefab(prefab);
						// If the pool gives no instance, the slot stays null and creation is tried
						// again on the next update.
						if (m_loopBuffEffect[i] == null)
						{
							continue;
						}

						m_loopBuffEffect[i].transform.SetParent(m_spawnDeadEffectNode.transform);
						m_loopBuffEffect[i].transform.localEulerAngles = Vector3.zero;
						m_loopBuffEffect[i].transform.localPosition = Vector3.zero;
						m_loopBuffEffect[i].transform.localScale = Vector3.one;
					}
					else
					{
						// An already shown ripple is pinned to the water surface on each update;
						// in the update where it is created it stays at the node.
						if (i == (int)LoopBuffEffectType.IN_RIVER)
						{
							var position = m_loopBuffEffect[i].transform.position;
							m_loopBuffEffect[i].transform.position = new Vector3(position.x, WATER_SURFACE_Y_POSITION, position.z);
						}
					}
				}
				else
				{
					if (owner.isAssaultUnit && i == 0)
					{
						animator.SetBool(ANIMATOR_HASH_ASSAULT, false);
					}

					if (m_loopBuffEffect[i] != null)
					{
						pool.DestroyObject(m_loopBuffEffect[i]);
						m_loopBuffEffect[i] = null;
					}
				}
			}
			#endregion BuffEffectBitのエフェクト

			UpdateReserveEffect(pool);
		}
		/// <summary>
		/// 表示初期化スタート時のセッティングを行う
		/// </summary>
		public void InitView(Scramble.Stub.MasterAccessor.UnitRecord record, ViewManager viewManager, Player.ConnectionType connectionType, UnitArgBase unitArg, Scramble.InGame.Controller.InGameController igc)
		{
			// Owner and record are stored first because CreateAttackRange below reads both. The
			// flags are reset so that a view set up again does not keep death, attack, swim,
			// damage or animation state.
			m_ownerConnectionType = connectionType;
			m_unitRecord = record;
			m_isDeadState = false;
			m_isAttack = false;
			m_prevSwiming = false;
			m_isDamaged = false;
			m_subAnimatorInitialized = false;

			if (m_shadowPivot != null)
			{
				m_shadowPivot.transform.localPosition = new Vector3(0f, 0f, 0f);
			}

			prevAnimationState = AnimationState.NONE;
			// Random in [0, barrierDelayRandomMax]; each barrier started by RequestBarrierEnable
			// waits this long.
			m_barrierDelay = UnityEngine.Random.Range(0f, igc.define.barrierDelayRandomMax);

			CreateAttackRange(viewManager, connectionType, record.IsAttackRotateArea());
			#region 表示上のスケール変更
			if (record.CanPrefabScaling())
			{
				// Uniform scale from the record; for example 1.5 scales YAndScale to 1.5 on every
				// axis, and the shadow too, but only when YAndScale exists.
				float ratio = record.GetScaleRatio().FloatValue;
				if (m_YAndScale != null)
				{
					m_YAndScale.localScale = new Vector3(ratio, ratio, ratio);
					if (m_shadowPivot != null)
					{
						m_shadowPivot.localScale = new Vector3(ratio, ratio, ratio);
					}
				}
			}
			#endregion 表示上のスケール変更

			//影オブジェクトとかは切りたいので、
			//子を再探索しに行く
			m_image = null;
			// Looked up again by hierarchy path on each set-up and switched on when found; the
			// serialized value is replaced.
			m_image = this.transform.Find("unit_root/main_pos_xz/y_and_scale/image_pivot/image_offset/image");
			if (m_image != null)
			{
				m_image.gameObject.SetActive(true);
			}

			if (!InGameDebug.Instance.isVisibleEffect)
			{
				// Stops emission on every particle system under this object while effects are
				// hidden.
				ChangeVisibleEffect(gameObject, false);
			}

			GameObject respawnPrefab = null;
			//復活用エフェクト差し替え
			if (unitArg.isSetResurrectHpRate)
			{
				// Units with a resurrect HP rate use this spawn effect prefab in place of the
				// serialized one.
				respawnPrefab = viewManager.GetPrefab("fx_ing_unit_spawn_90040", ViewManager.AssetPrefabFolder.EFFECT);
			}

			CreateEffects(viewManager.objectPool, respawnPrefab);
			
		}

		public void CreateDebugView(Unit owner, ViewManager viewMan)
		{
		}

		#region 表示切替
		/// <summary>
		/// Needs the spawn/dead node. A spawn effect is created only when the view has its own
		/// spawn prefab, and the passed prefab, if any, is used instead of it. Both effects start
		/// inactive.
		/// </summary>
		public void CreateEffects(ObjectPoolManager pool, GameObject spawnEffectPrefab)
		{
			//エフェクト再生オブジェクトを生成
			if (m_spawnDeadEffectNode != null)
			{
				if (m_spawnEffectPrefab != null)
				{
					if (spawnEffectPrefab != null)
					{
						m_spawnEffect = pool.InstantiatePrefab(spawnEffectPrefab, m_spawnDeadEffectNode);
					}
					else
					{
						m_spawnEffect = pool.InstantiatePrefab(m_spawnEffectPrefab, m_spawnDeadEffectNode);
					}
					m_spawnEffect.SetActive(false);
				}

				if (m_deadEffectPrefab != null)
				{
					m_deadEffect = pool.InstantiatePrefab(m_deadEffectPrefab, m_spawnDeadEffectNode);
					m_deadEffect.SetActive(false);
				}
			}
		}

		/// <summary>
		/// 使用するエフェクトを生成しキャッシュしておく
		/// </summary>
		public void MakeCacheUnitEffect(ViewManager vm, int cacheCount)
		{
			// Registers cacheCount pooled copies of each assigned prefab.
			if (m_spawnEffectPrefab)
			{
				vm.objectPool.RegistryPrefab(m_spawnEffectPrefab, cacheCount);
			}
			if (m_deadEffectPrefab)
			{
				vm.objectPool.RegistryPrefab(m_deadEffectPrefab, cacheCount);
			}
			if (m_hitEffectPrefab)
			{
				vm.objectPool.RegistryPrefab(m_hitEffectPrefab, cacheCount);
			}
		}

		public static void MakeCacheBarrierEffects(ViewManager vm, int num)
		{
			GameObject prefab = vm.GetPrefabFromSingleAssets(BARRIER_EFFECT);
			vm.objectPool.RegistryPrefab(prefab, num);
		}

		/// <summary>
		/// Home用の毎回プリフェブ変更が走るので名付けておく
		/// </summary>

		public void HomeViewMode()
		{
			// Resets m_rootObject to no local rotation; VisitorViewMode turns it 180 degrees about
			// Y.
			this.m_rootObject.transform.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// Visit用の毎回プリフェブ変更が走るので名付けておく
		/// </summary>
		public void VisitorViewMode()
		{
			this.m_rootObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
		}

		/// <summary>
		/// 召喚時の表示プレハブページ更新動作
		/// </summary>
		public void SpawnUnit(bool isAttackRangeActive, bool is_player_team)
		{
			// Needs InitView first because it reads m_unitRecord. For every type except CAMP, the
			// root is turned to match the board location, and units with rotating attack areas get
			// their attack overlay reset to the matching yaw. Then the spawn effect and trigger
			// play, and the attack overlay is shown or hidden.
			m_animator.SetBool(ANIMATOR_HASH_PLAYER_SIDE, is_player_team);


			var unitType = m_unitRecord.GetUnitType();
			if (unitType != Scramble.Game.Master.UnitMasterData.UnitType.CAMP)
			{
				if (Utility.GetBoardAbsoluteLocation() == Board.AbsoluteLocation.NEGATIVE)
				{
					VisitorViewMode();
					if (m_unitRecord.IsAttackRotateArea())
					{
						 m_attackRangeObject.transform.eulerAngles = new Vector3(0, 180, 0);
					}
				}
				else
				{
					HomeViewMode();
					if (m_unitRecord.IsAttackRotateArea())
					{
						 m_attackRangeObject.transform.eulerAngles = new Vector3(0, 0, 0);
					}
				}
			}

			PlaySpawnAnimation();
			SetAttackRange(isAttackRangeActive);
		}

		/// <summary>
		/// 死亡アニメーション再生終了
		/// </summary>
		/// <returns></returns>
		public bool isEndDeadAnimation()
		{

			// True only after death has been recorded and the current state of layer 0 has played
			// through at least once.
			if (!m_isDeadState)
				return false;
			if (isEndAnimation())
				return true;
			return false;
		}

		/// <summary>
		/// 攻撃アニメーション再生中か
		/// </summary>
		/// <returns></returns>
		public bool isEndAttackAnimation()
		{
			// False unless m_isAttack is set, which holds only during the update where the attack
			// state began.
			if (!m_isAttack)
				return false;
			if (isEndAnimation())
				return true;
			return false;
		}

		/// <summary>
		/// 再生中のアニメーションが終わるとtrue
		/// </summary>
		public bool isEndAnimation()
		{
			// normalizedTime counts completed loops, so a looping state also reads 1 or more after
			// its first loop; only the current state of layer 0 is checked.
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				return true;
			}
			return false;
		}
		#endregion 表示切替

		#region 攻撃範囲とか
		/// <summary>
		/// 攻撃範囲表示を行う。
		/// </summary>
		/// <param name="flg"></param>
		public void SetAttackRange(bool flg)
		{
			if (m_attackRangeObject != null)
			{
				m_attackRangeObject.gameObject.SetActive(flg);
			}
		}


		public void SetCannnotRange(bool flg, float range = 0f)
		{
			if (m_cannotPutRangeObject != null)
			{
				// The circle is resized to range around the unit centre each time, including when
				// hiding with 0.
				m_cannotPutRangeObject.gameObject.SetActive(flg);
				m_cannotPutRangeObject.ResetCircleRange(Vector2.zero, range);
			}
		}
		/// <summary>
		/// 攻撃範囲表示オブジェクトを生成
		/// </summary>
		/// <param name="viewManager"></param>
		/// <param name="connectionType"></param>
		/// <param name="isRotateArea"></param>
		public void CreateAttackRange(ViewManager viewManager, Player.ConnectionType connectionType, bool isRotateArea)
		{
			// Builds up to three overlays under this object, each 0.04 above the ground: the
			// attack or search range (always), the damage range (when the record has one) and the
			// no-placement circle (FORT and TOWER). Circle and quad meshes get friend or enemy
			// materials by board side. The attack overlay is left hidden at the end.
			var unitType = m_unitRecord.GetUnitType();
			Scramble.Stub.MasterAccessor.AttackRangeRecord range = m_unitRecord.GetAttackAreaRecord();
			bool isPlayerTeam = Utility.GetBoardSide(connectionType) == Board.Side.PLAYER_TEAM;

			if (m_unitRecord.IsShowAreaSearch())
			{
				// Search-range units show a circle of the search radius and skip the side
				// reversal.
				range = Scramble.Stub.MasterAccessor.AttackRangeRecord.CreateSearchRange(m_unitRecord.GetSearchRadius().FloatValue);
			}
			else
			{
				range = m_unitRecord.GetAttackAreaRecord();

				if (Utility.GetBoardAbsoluteLocation(connectionType) == Board.AbsoluteLocation.NEGATIVE)
				{
					if (!isRotateArea)
					{
						// Areas that do not rotate have ReverseAttackRange applied for the
						// negative board side; rotating ones are turned by SetVector instead.
						UnitAttackBase.ReverseAttackRange(range);
					}
				}
			}


			m_attackRangeObject = viewManager.CreateAttackRange(base.gameObject.transform);
			m_attackRangeObject.SetAttackRange(range, m_unitRecord.GetCollisionWidth().FloatValue, viewManager.objectPool, 1f);
			m_attackRangeObject.transform.localPosition = new Vector3(0f, 0.04f, 0f);

			foreach (Transform item in m_attackRangeObject.transform)
			{
				if (item.name == "sk_area_mesh_circle")
				{
					Renderer renderer = item.GetComponent<Renderer>();
					if (renderer != null)
					{
						if (isPlayerTeam)
						{
							renderer.material = viewManager.attackRangeFriendMaterialCircle;
						}
						else
						{
							renderer.material = viewManager.attackRangeEnemyMaterialCircle;
						}
					}
				}
				else if (item.name == "sk_area_mesh_quad")
				{
					// The quad's renderer is on a nested child that has the same name.
					Transform quad = item.transform.Find("sk_area_mesh_quad");
					Renderer renderer = quad.gameObject.GetComponent<Renderer>();
					if (renderer != null)
					{
						if (isPlayerTeam)
						{
							renderer.material = viewManager.attackRangeFrinedMaterialRect;
						}
						else
						{
							renderer.material = viewManager.attackRangeEnemyMaterialRect;
						}
					}
				}
			}

			if(!m_unitRecord.IsAttackRotateArea())
			{
				// Uses the stored owner type, so InitView must have set it before this runs.
				if (Utility.GetBoardAbsoluteLocation(m_ownerConnectionType) == Board.AbsoluteLocation.NEGATIVE)
				{
					foreach (Transform child in m_attackRangeObject.transform)
					{
						if (child.name == "sk_area_mesh_quad")
						{
							child.transform.eulerAngles = new Vector3(0, 180, 0);
						}
					}
				}
			}

			range = null;

			if(m_unitRecord.HasDamageRange())
			{
				range = m_unitRecord.GetDamageAreaRecord();
			}	


			if (range != null)
			{
				
				m_damageRangeObject = viewManager.CreateAttackRange(base.gameObject.transform);
				// Built with width 0 and the master damage-range view scale, and hidden until
				// SetShowDamageRange or a debug flag shows it.
				m_damageRangeObject.SetAttackRange(range, 0, viewManager.objectPool, m_damageRangeViewScale);
				m_damageRangeObject.transform.localPosition = new Vector3(0f, 0.04f, 0f);
				m_damageRangeObject.gameObject.SetActive(false);

				foreach (Transform item in m_damageRangeObject.transform)
				{
					if (item.name == "sk_area_mesh_circle")
					{
						Renderer renderer = item.GetComponent<Renderer>();
						if (renderer != null)
						{
							if (isPlayerTeam)
							{
								renderer.material = viewManager.attackRangeFriendMaterialCircle;
							}
							else
							{
								renderer.material = viewManager.attackRangeEnemyMaterialCircle;
							}
						}
					}
					else if (item.name == "sk_area_mesh_quad")
					{
						Transform quad = item.transform.Find("sk_area_mesh_quad");
						Renderer renderer = quad.gameObject.GetComponent<Renderer>();
						if (renderer != null)
						{
							if (isPlayerTeam)
							{
								renderer.material = viewManager.attackRangeFrinedMaterialRect;
							}
							else
							{
								renderer.material = viewManager.attackRangeEnemyMaterialRect;
							}
						}
					}
				}
			}

			//配置不可オブジェクト ユニット毎に持ってるのが効率的には良くないので、架空の物見遺跡を未配置状態で用意しておいて、それを下に持ってくる方式はどうだろう。
			if (unitType == Scramble.Game.Master.UnitMasterData.UnitType.FORT || unitType == Scramble.Game.Master.UnitMasterData.UnitType.TOWER)
			{
				m_cannotPutRangeObject = viewManager.CreateAttackRange(gameObject.transform);
				// Starts with radius 0; UpdateCannotRange sets the real radius when the circle is
				// shown.
				m_cannotPutRangeObject.SetCircleRange(Vector2.zero, 0, viewManager.objectPool);
				m_cannotPutRangeObject.transform.localPosition = new Vector3(0f, 0.04f, 0f);
				m_cannotPutRangeObject.gameObject.SetActive(false);

				foreach (Transform item in m_cannotPutRangeObject.transform)
				{
					if (item.name == "sk_area_mesh_circle")
					{
						Renderer renderer = item.GetComponent<Renderer>();
						if (renderer != null)
						{
								renderer.material = viewManager.cannnotPutRangeMaterialCircle;
						}
					}
				}
			}

			SetAttackRange(false);
		}
		#endregion 攻撃範囲とか

		#region デバッグ

		/// <summary>
		/// デバック用、判定範囲を可視化
		/// </summary>
		public void CreateCollisionRangeView()
		{
			// For circle collisions, a sphere with diameter twice the collision width, flattened
			// to 0.1 high. Other collisions use a plane, whose built-in mesh is 10 units across,
			// so width and height are divided by 10: 3 by 2 gives scale 0.3 by 0.2 and a 3-by-2
			// plane. It is parented in local space and left off until the debug flag turns it on.
			var record = m_unitRecord;
			GameObject ImageObj = null;
			if (record.GetCollisionType() == Scramble.Game.Master.UnitMasterData.CollisionShapeType.CIRCLE)
			{
				ImageObj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				FFloat32 diameter = record.GetCollisionWidth() * 2;
				ImageObj.transform.localScale = new Vector3(diameter.FloatValue, 0.1f, diameter.FloatValue);
			}
			else
			{
				ImageObj = GameObject.CreatePrimitive(PrimitiveType.Plane);
				ImageObj.transform.localScale = new Vector3((record.GetCollisionWidth() / 10).FloatValue, 0.1f, (record.GetCollisionHeight() / 10).FloatValue);
				ImageObj.transform.localPosition = new Vector3(0f, 0.2f, 0f);
			}
			ImageObj.name = "CollisionRange";

			ImageObj.transform.SetParent(base.gameObject.transform, false);
			m_hitRangeObject = ImageObj;
			m_hitRangeObject.SetActive(false);
		}
		#endregion デバッグ

		#region バフ系revolutionで行ったこと
		/// <summary>
		/// The instance needs a OnceEffect component to run its timed lifetime; without one it goes
		/// straight back to the pool.
		/// </summary>
		public void AttachOnceEffectPrefab(GameObject prefab, ViewManager viewManager)
		{
			var onceEffect = viewManager.objectPool.InstantiatePrefab(prefab, m_spawnDeadEffectNode);
			var effect = onceEffect.GetComponent<OnceEffect>();
			if (effect != null)
			{
				effect.SetupAndStartCount(viewManager.objectPool);
			}
			else
			{
				viewManager.objectPool.DestroyObject(onceEffect);
			}
		}

		/// <summary>
		/// Plays at once on the rotating node, whereas ReserveOnceBuffEffect queues effects for the
		/// non-rotating node.
		/// </summary>
		public void SetOnceBuffEffect(OnceBuffEffectType type, ViewManager viewManager)
		{
			if (!InGameDebug.Instance.isVisibleEffect)
			{
				return;
			}

			GameObject prefab = viewManager.GetPrefab(m_OnceBuffEffectPrefabNameL[type], ViewManager.AssetPrefabFolder.EFFECT);
			AttachOnceEffectPrefab(prefab, viewManager);
		}

		public int GetAttackAnimationTime()
		{
			// Tries clip sv_<id>_atk_00, then sv_<id>2_atk_00, and returns the clip length in ms
			// plus 50; a 0.8 s clip gives 850. With neither clip present, it falls back to the
			// record's attack interval minus 100.
			int unitID = this.m_unitRecord.GetUnitId();
			string key = "sv_" + unitID.ToString() + "_atk_00";
			RuntimeAnimatorController ac = animator.runtimeAnimatorController;
			foreach (AnimationClip clip in ac.animationClips)
			{
				if (clip.name.Equals(key))
				{
					return (int)(clip.length * 1000) + 50; //浮動小数点の誤差を考慮して50ms加算
				}
			}
			key = "sv_" + unitID.ToString() + "2_atk_00";
			ac = animator.runtimeAnimatorController;
			foreach (AnimationClip clip in ac.animationClips)
			{
				if (clip.name.Equals(key))
				{
					return (int)(clip.length * 1000) + 50; //浮動小数点の誤差を考慮して50ms加算
				}
			}
			return this.m_unitRecord.GetAttackInterVal() - 100;
		}

		public void ReserveOnceBuffEffect(OnceBuffEffectType type, Scramble.Game.Master.UnitMasterData.UnitSize size, ViewManager viewManager)
		{
			if (!InGameDebug.Instance.isVisibleEffect)
			{
				return;
			}

			GameObject prefab = null;

			// The same type can be queued more than once, and each entry plays separately in
			// UpdateReserveEffect.
			prefab = viewManager.GetPrefab(m_OnceBuffEffectPrefabNameL[type], ViewManager.AssetPrefabFolder.EFFECT);

			m_reserveOnceEffect.Add(prefab);
		}

		/// <summary>
		/// Plays one queued effect per ten frame times, oldest first; three effects queued together
		/// play now, after 10 updates and after 20. FORT and CAMP effects move to a fixed offset
		/// chosen by the viewer's board location and the owner's board location. Other types keep
		/// the node's origin.
		/// </summary>
		private void UpdateReserveEffect(ObjectPoolManager pool)
		{
			if (!InGameDebug.Instance.isVisibleEffect)
			{
				return;
			}
			if (m_reserveOnceEffect.Count <= 0)
			{
				return;
			}

			m_reserveEffectTimeCount -= Scramble.Lib.Util.FrameTimer.FRAME_TIME_MS;
			if (m_reserveEffectTimeCount <= 0)
			{
				GameObject prefab = m_reserveOnceEffect[0];


				// Expects every queued prefab to carry a OnceEffect component.
				OnceEffect effect = pool.InstantiatePrefab(prefab, m_notRotateEffectNode).GetComponent<OnceEffect>();
				effect.SetupAndStartCount(pool);

				var absoluteLocation = Utility.GetBoardAbsoluteLocation();
				var boardAbsoluteLocation = Utility.GetBoardAbsoluteLocation(m_ownerConnectionType);

				if (m_unitRecord.GetUnitType() == Scramble.Game.Master.UnitMasterData.UnitType.FORT)
				{

					if (absoluteLocation == Board.AbsoluteLocation.POSITIVE)
					{
						if (boardAbsoluteLocation == Board.AbsoluteLocation.POSITIVE)
						{
							effect.transform.localPosition = new Vector3(0.1f, 1f, -0.75f);
						}
						else
						{
							effect.transform.localPosition = new Vector3(0.01f, 1.2f, -1);
						}
					}
					else
					{

						if (boardAbsoluteLocation == Board.AbsoluteLocation.POSITIVE)
						{
							effect.transform.localPosition = new Vector3(0f, 0.8f, 0.6f);
						}
						else
						{
							effect.transform.localPosition = new Vector3(-0.1f, 1f, 0.75f);
						}
					}
				}
				else if (m_unitRecord.GetUnitType() == Scramble.Game.Master.UnitMasterData.UnitType.CAMP)
				{
					if (absoluteLocation == Board.AbsoluteLocation.POSITIVE)
					{
						if (boardAbsoluteLocation == Board.AbsoluteLocation.POSITIVE)
						{
							effect.transform.localPosition = new Vector3(0.7f, 3.5f, -0.15f);
						}
						else
						{
							effect.transform.localPosition = new Vector3(0f, 0.2f, 0.2f);
						}
					}
					else
					{


						if (boardAbsoluteLocation == Board.AbsoluteLocation.POSITIVE)
						{
							effect.transform.localPosition = new Vector3(0f, 1.15f, 1.5f);
						}
						else
						{
							effect.transform.localPosition = new Vector3(0.7f, 3.5f, -0.15f);
						}
					}
				}

				// Remove takes the first matching entry, which is index 0 here even when the same
				// prefab is queued twice.
				m_reserveOnceEffect.Remove(prefab);
				m_reserveEffectTimeCount = Scramble.Lib.Util.FrameTimer.FRAME_TIME_MS * 10;
			}
		}

		#endregion バフ系revolutionで行ったこと





		//ユニット召還後、死亡しそれを戻した
		public void Respawn()
		{
			// Fires the respawn trigger and clears the dead bool, undoing the death state that
			// PlayDeadAnimation left in the Animator.
			m_animator.SetTrigger(ANIMATOR_HASH_RESPAWN);
			m_animator.SetBool(ANIMATOR_HASH_DEAD, false);
		}




		/// <summary>
		/// Each range manager cleans up its own pooled parts before its object goes back to the
		/// pool. Fields are set to null, so a second call does nothing. Buff effects are not
		/// handled here; PlayDeadAnimationCore returns those.
		/// </summary>
		public void Terminate(ObjectPoolManager pool)
		{
			if (m_damageRangeObject)
			{
				m_damageRangeObject.Terminate(pool);
				pool.DestroyObject(m_damageRangeObject.gameObject);
				m_damageRangeObject = null;
			}

			if (m_cannotPutRangeObject)
			{
				m_cannotPutRangeObject.Terminate(pool);
				pool.DestroyObject(m_cannotPutRangeObject.gameObject);
				m_cannotPutRangeObject = null;
			}

			if (m_deadEffect)
			{
				pool.DestroyObject(m_deadEffect);
				m_deadEffect = null;
			}

			if (m_spawnEffect)
			{
				pool.DestroyObject(m_spawnEffect);
				m_spawnEffect = null;
			}

			if (m_debugView)
			{
				pool.DestroyObject(m_debugView.gameObject);
				m_debugView = null;
			}

			if (m_attackRangeObject)
			{
				m_attackRangeObject.Terminate(pool);
				pool.DestroyObject(m_attackRangeObject.gameObject);
				m_attackRangeObject = null;
			}

		}

		public void SetLineEffectPosition(Vector3 targetPos)
		{
			// Draws a straight two-point line from the attack root to targetPos and moves the
			// start and hit effects to the same two ends.
			if (!m_isSetLineRenderer)
			{
				return;
			}
			Vector3[] positions = new Vector3[2];
			positions[0] = attackRootObject.transform.position;
			positions[1] = targetPos;
			m_lineRenderer.SetPositions(positions);
			m_lineStartEffectTransform.position = attackRootObject.transform.position;
			m_lineHitTransform.position = targetPos;
		}

		private void ChangeVisibleEffect(GameObject obj, bool flag)
		{
			// Recurses through every child, depth first, switching emission on each ParticleSystem
			// it finds.
			ParticleSystem ps = obj.GetComponent<ParticleSystem>();
			if (ps != null)
			{
				ps.enableEmission = flag;
			}
			foreach(Transform tra in obj.transform)
			{
				ChangeVisibleEffect(tra.gameObject, flag);
			}
		}

		/// <summary>
		/// デバッグメニューから表示を切り替えられる攻撃範囲を表示判定するか。
		/// デバッグメニューの設定は、ゲーム起動中は保持されるので、ユニット生成時に
		/// 参照しても遅れて変更になることがある。
		/// </summary>
		private bool IsShowDebugAttackRange(Unit owner)
		{
			// ユニットが死んでいたら出さない。
			if (owner.unitHelth.isDead) { return false; }

			// The player team and other non-neutral owners use separate flags, each split into
			// CAMP/FORT and all other types; neutral units never show the overlay.
			if (owner.unitCreateInfo.IsPlayerTeam())
			{
				// 自軍キャンプ、自軍物見。
				if (owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.CAMP || owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.FORT)
				{
					if (InGameDebug.Instance.showAttackRangeFriendFortCamp) { return true; }
				}
				else
				{
					if (InGameDebug.Instance.showAttackRangeFriend) { return true; }
				}
			}
			else if (owner.unitCreateInfo.ownerType != Player.ConnectionType.NEUTRAL)
			{
				// 相手のキャンプ、相手の物見。
				if (owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.CAMP || owner.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.FORT)
				{
					if (InGameDebug.Instance.showAttackRangeEnemyFortCamp) { return true; }
				}
				else
				{
					if (InGameDebug.Instance.showAttackRangeEnemy) { return true; }
				}
			}

			// すべての対象ではないので、非表示。
			return false;
		}

		private bool IsShowDebugDamageRange(Unit unit)
		{
			// ユニットが死んでいたら出さない。
			if (unit.unitHelth.isDead) { return false; }

			// Same rules as IsShowDebugAttackRange, using the damage-range debug flags.
			if (unit.unitCreateInfo.IsPlayerTeam())
			{
				// 自軍キャンプ、自軍物見。
				if (unit.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.CAMP || unit.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.FORT)
				{
					if (InGameDebug.Instance.showDamageRangeFriendFortCamp) { return true; }
				}
				else
				{
					if (InGameDebug.Instance.showDamageRangeFriend) { return true; }
				}
			}
			else if (unit.unitCreateInfo.ownerType != Player.ConnectionType.NEUTRAL)
			{
				// 相手のキャンプ、相手の物見。
				if (unit.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.CAMP || unit.unitCreateInfo.unitType == Scramble.Game.Master.UnitMasterData.UnitType.FORT)
				{
					if (InGameDebug.Instance.showDamageRangeEnemyFortCamp) { return true; }
				}
				else
				{
					if (InGameDebug.Instance.showDamageRangeEnemy) { return true; }
				}
			}

			// すべての対象ではないので、非表示。
			return false;
		}

		public void SetChargeValue(int value)
		{
			// Passes the charge value straight to the Animator integer parameter.
			m_animator.SetInteger("Charge_value", value);
		}

		public void SetWakeUp(ViewManager viewManager)
		{
			// Sets the wake bool and plays the wake-up one-shot effect, which is skipped while
			// effects are hidden.
			m_animator.SetBool("wake", true);
			SetOnceBuffEffect(OnceBuffEffectType.WAKE_UP, viewManager);
		}
	}
}
