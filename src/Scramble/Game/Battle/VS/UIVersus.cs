/*
 * Drives the versus intro: Setup takes the player and enemy from the pooled battle user data,
 * fills both plates and the deck confirmation window, then sends "NEXT" to the FSM. Complete
 * raises onComplete, which SceneRoot_VS listens to so it can move into the battle scene.
 */
using Norberex.BaseSystem;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scramble.Game.Battle.VS
{
	// ----------------------------------------------
	// UIVersus
	// ===============================================
	public class UIVersus : MonoBehaviour
	{
		// ----------------------------------------------
		// Setter/Getter
		public bool isAI { get; set; }

		// ----------------------
		// インスペクタ接続

		[SerializeField] private PlayerPlate m_mine;
		[SerializeField] private PlayerPlate m_enemy;
		[SerializeField] private ConfirmDeckWindow m_confirmDeckWindow;
		[SerializeField] private PlayMakerFSM m_fsm;

		// ----------------------------------------------

		public UnityEvent onComplete;

		// ----------------------
		// private メンバ変数

		// goToChildPath の変数宣言
		private GameObject m_cachedGameObject = null;
		private Transform m_cachedTransform = null;

		// ----------------------------------------------
		// プロパティ
		// ----------------------

		/// <summary>
		/// このスクリプトがアクセスしているゲームオブジェクトへの参照を返で読み取り専用
		/// パフォーマンスは低コストです
		/// </summary>
		public GameObject cachedGameObject {
			get {
				if (m_cachedGameObject == null) {
					m_cachedGameObject = this.gameObject;
				}
				return m_cachedGameObject;
			}
		}

		/// <summary>
		/// このスクリプトがアクセスしている Transform への参照を返で読み取り専用
		/// パフォーマンスは低コストです
		/// </summary>
		public Transform cachedTransform {
			get {
				if (m_cachedTransform == null) {
					m_cachedTransform = this.transform;
				}
				return m_cachedTransform;
			}
		}

		// ----------------------
		// コールバック関数

		/// <summary>Unityポイントメソッド：作成時に呼ばれる。</summary>
		void Awake()
		{
			// goToChildPath の初期化
			m_cachedGameObject = this.gameObject;
			m_cachedTransform = this.transform;
		}

		void Start()
		{
		}

		// ----------------------------------------------

		private void Complete()
		{
			onComplete.Invoke();
		}

		private void PlaySe(SoundNameList.SE se)
		{
			// Stops any playing instance of the same sound before playing it again.
			SoundSystem.instance.Stop(SoundNameList.GetResource(se), true, 0);
			SoundSystem.instance.Play(SoundNameList.GetResource(se));
		}

		public bool Setup(string battleMode, StaticDeckData selectedStaticDeck)
		{
			ServerDataPool sPool = ServerDataPool.Instance;

			BattleUserList bList = (sPool.GetList(ServerDataPool.eDataType.BattleUserData) as BattleUserList);

			BattleUserData player = bList.GetPlayer();
			BattleUserData enemy = bList.GetEnemy();

			// The player plate always gets isAI false through the default argument.
			m_mine.Setup(player, battleMode);
			m_enemy.Setup(enemy, battleMode, isAI);
			m_confirmDeckWindow.Setup(selectedStaticDeck);
			m_fsm.SendEvent("NEXT");

			// Always returns true.
			return true;
		}
	}
}
