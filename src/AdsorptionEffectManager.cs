/*
 * Spawns batches of particle objects that fly from a given local position to a per-type target for
 * the EXP, GEM and GOLD rewards. PlayEffect activates this object and picks that type's settings.
 * It turns pointNum into a small, medium or large particle count. For each particle, CreateEffect
 * instantiates the prefab and plays the type's sound effect. AddEffectParam then parents the
 * particle here, jitters its start and attaches an initialised AdsorptionEffectParam, which is
 * played at once. Every spawned object is kept in m_effectList, so DeleteEffects, also run from
 * OnDisable, can destroy any that have not yet destroyed themselves.
 */
using System;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine;

/// <summary>
/// 吸入エフェクトマネージャー
/// </summary>
public class AdsorptionEffectManager : MonoBehaviour {
	/// <summary>
	/// エフェクトタイプ
	/// </summary>
	public enum EffectType {
		EXP,
		GEM,
		GOLD
	}

	/// <summary>
	/// 目的地設定 ※UIのRectTransform
	/// </summary>
	[Serializable]
	public class ToPositionParam {
		/// <summary>
		/// 目的地のRectTransform
		/// </summary>
		public RectTransform toRect;

		/// <summary>
		/// 目的地の座標
		/// </summary>
		public Vector3 toVector;

		/// <summary>
		/// 小画面時の目的地
		/// </summary>
		public Vector3 toMiniVector;

		/// <summary>
		/// パーティクルのPrefab
		/// </summary>
		public GameObject particlePrefab;

		/// <summary>
		/// 小
		/// </summary>
		public CreateNum smallNum;

		/// <summary>
		/// 中
		/// </summary>
		public CreateNum midiumNum;

		/// <summary>
		/// 大
		/// </summary>
		public CreateNum largeNum;
	}

	/// <summary>
	/// 生成数 ※値によって切り替える
	/// </summary>
	[Serializable]
	public class CreateNum {
		/// <summary>
		/// エフェクトポイント
		/// </summary>
		public int pointNum;

		/// <summary>
		/// エフェクト生成数
		/// </summary>
		public int createNum;
	}

	/// <summary>
	/// 持続時間
	/// </summary>
	[Serializable]
	public class Duration {
		/// <summary>
		/// 最小
		/// </summary>
		public float min;

		/// <summary>
		/// 最大
		/// </summary>
		public float max;	
	}

	/// <summary>
	/// Per-type settings; PlayEffectIE reads them for the count thresholds and CreateEffect reads
	/// them for the prefab and target, both keyed on the same EffectType.
	/// </summary>
	[SerializeField] private ToPositionParam m_expParam;
	[SerializeField] private ToPositionParam m_gemParam;
	[SerializeField] private ToPositionParam m_goldParam;
	/// <summary>
	/// The same curve instances are handed to every particle, which evaluates them with its
	/// normalized move progress to scale the start-to-target vector per axis.
	/// </summary>
	[SerializeField] private AnimationCurve m_cuveX;
	[SerializeField] private AnimationCurve m_cuveY;
	/// <summary>
	/// Start delay before a particle begins moving, drawn uniformly from [min, max] per particle so
	/// a batch spreads out instead of leaving together.
	/// </summary>
	[SerializeField] private Duration m_duration;
	/// <summary>
	/// Half-width of the uniform jitter added to each particle's start x and y, so 0.5 moves the
	/// start by up to ±0.5 local units.
	/// </summary>
	[SerializeField] private float m_randamArea = 0.5f;
	/// <summary>
	/// Added to the caller's start position before jitter; its y part is stretched by the
	/// aspect-ratio factor when UseYOffsetAdjust is set.
	/// </summary>
	[SerializeField] private UnityEngine.Vector3 m_offsetPosition;

	/// <summary>
	/// Range for the random sideways swing each particle draws per axis, with
	/// XYMoveMaxOffsetMinRadius as the minimum magnitude; for example an x of 40 is pushed out to
	/// 100.
	/// </summary>
	[HideInNormalInspector] public Vector2 XYMoveMaxOffsetMin = new Vector2(-150,-150);
	[HideInNormalInspector] public Vector2 XYMoveMaxOffsetMax = new Vector2(150,0);
	[HideInNormalInspector] public Vector2 XYMoveMaxOffsetMinRadius = new Vector2(100,100);
	/// <summary>
	/// Chooses which path formula AdsorptionEffectParam uses each frame.
	/// </summary>
	[HideInNormalInspector] public AdsorptionEffectMoveType moveType = AdsorptionEffectMoveType.Force_Stable;
	/// <summary>
	/// Seconds for a particle's normalized progress to go from 0 to 1 once its start delay is over.
	/// </summary>
	[SerializeField] private float m_moveTime = 3f;
	/// <summary>
	/// Seconds from Play until each particle destroys itself; this timer runs alongside the start
	/// delay and the movement, not after them.
	/// </summary>
	[SerializeField] private float m_deleteTime = 2f;
	/// <summary>
	/// When true, AddEffectParam scales the y part of m_offsetPosition by how much taller the
	/// screen is than the dialog canvas reference resolution.
	/// </summary>
	public bool UseYOffsetAdjust { get; set; }

	/// <summary>
	/// These debug fields only feed the OnGUI button, which calls PlayEffect with them.
	/// </summary>
	[SerializeField] private bool m_isOpenEffectDebug;
	[SerializeField] private EffectType m_debugEffectType;
	[SerializeField] private Vector3 m_debugToPosition;
	[SerializeField] private int m_debugPointNum;
	[SerializeField] private bool m_isDebugHeaderType;

	/// <summary>
	/// Holds every spawned particle; entries become destroyed objects once their own delete timer
	/// fires, which is why the loops below test against null.
	/// </summary>
	List<GameObject> m_effectList = new List<GameObject>();

	[SerializeField] private Rect m_debugButtonRect = new Rect(10,100,200,40);

	// ----------- ライブラリ側の実装 -------------

	/// <summary>
	/// 無効時処理
	/// </summary>
	private void OnDisable() {
		// Destroying leftovers on disable keeps particles from outliving a hidden manager.
		DeleteEffects();
	}

	private void OnGUI() {
		if(! m_isOpenEffectDebug) {
			return;
		}

		if(GUI.Button(m_debugButtonRect , "Effect")) {
			PlayEffect(m_debugEffectType , m_debugToPosition , m_debugPointNum , m_isDebugHeaderType);
		}
	}

	/// <summary>
	/// エフェクト再生
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="fromPosition">開始位置</param>
	/// <param name="pointNum">ポイント</param>
	/// <param name="isHeaderType">ヘッダー表示かどうか</param>
	public void PlayEffect(EffectType type , Vector3 fromPosition , int pointNum , bool isHeaderType) {
		// Particles are parented under this object and start coroutines in Play, which Unity
		// refuses on inactive objects, so the object is activated first.
		gameObject.SetActive(true);
		PlayEffectIE(type , fromPosition , pointNum,  isHeaderType);
	}

	/// <summary>
	/// エフェクト再生の実処理
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="fromPosition">開始位置</param>
	/// <param name="pointNum">ポイント</param>
	/// <param name="isHeaderType">ヘッダー表示かどうか</param>
	private void PlayEffectIE(EffectType type , Vector3 fromPosition , int pointNum , bool isHeaderType) {
		ToPositionParam param = new ToPositionParam();

		switch(type) {
			case EffectType.EXP: {
				param = m_expParam;
				break;
			}

			case EffectType.GEM: {
				param = m_gemParam;
				break;
			}

			case EffectType.GOLD: {
				param = m_goldParam;
				break;
			}
		}

		// Example with small=10, medium=50: pointNum 5 gives the small count, 30 the medium, and
		// 80 the large; a negative pointNum fails both tests and also gets the large count.
		if(pointNum >= 0 && pointNum <= param.smallNum.pointNum) {
			// エフェクト小生成
			for(int i = 0; i < param.smallNum.createNum; i ++) {
				// Each particle is played right away; its own random start delay provides the
				// staggering.
				GameObject effectObj = CreateEffect(type , fromPosition , isHeaderType);
				effectObj.GetComponent<AdsorptionEffectParam>().Play();

				m_effectList.Add(effectObj);
			}
		}else if(pointNum > param.smallNum.pointNum && pointNum <= param.midiumNum.pointNum) {
			// エフェクト中生成
			for(int i = 0; i < param.midiumNum.createNum; i ++) {
				GameObject effectObj = CreateEffect(type , fromPosition , isHeaderType);
				effectObj.GetComponent<AdsorptionEffectParam>().Play();

				m_effectList.Add(effectObj);
			}
		}else {
			// エフェクト大生成
			for(int i = 0; i < param.largeNum.createNum; i ++) {
				GameObject effectObj = CreateEffect(type , fromPosition , isHeaderType);
				effectObj.GetComponent<AdsorptionEffectParam>().Play();

				m_effectList.Add(effectObj);
			}
		}
	}

	/// <summary>
	/// エフェクトの生成
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="fromPosition">生成するポジション</param>
	/// <param name="isHeaderType">ヘッダーのタイプ</param>
	/// <returns>エフェクト</returns>
	private GameObject CreateEffect(EffectType type , Vector3 fromPosition , bool isHeaderType) {
		switch(type) {
			// EXP
			case EffectType.EXP: {
				GameObject effectObj = Instantiate(m_expParam.particlePrefab);
				
				// isHeaderType picks toVector, otherwise toMiniVector; toRect is not read here.
				Vector3 toPosition = isHeaderType ? m_expParam.toVector : m_expParam.toMiniVector;
				AddEffectParam(effectObj , fromPosition , toPosition);

				// The sound plays once per created particle, so a batch of N particles starts it N
				// times.
				SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_EXP_EFFECT) , null , 0f);

				return effectObj;
			}

			// GEM
			case EffectType.GEM: {
				GameObject effectObj = Instantiate(m_gemParam.particlePrefab);
				
				Vector3 toPosition = isHeaderType ? m_gemParam.toVector : m_gemParam.toMiniVector;
				AddEffectParam(effectObj , fromPosition , toPosition);

				SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_STONE_EFFECT) , null , 0f);

				return effectObj;
			}

			// GOLD
			case EffectType.GOLD: {
				GameObject effectObj = Instantiate(m_goldParam.particlePrefab);
				
				Vector3 toPosition = isHeaderType ? m_goldParam.toVector : m_goldParam.toMiniVector;
				AddEffectParam(effectObj , fromPosition , toPosition);

				SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_GOLD_EFFECT) , null , 0f);

				return effectObj;
			}
		}

		// Reached only for a value outside the three enum members.
		return null;
	}

	/// <summary>
	/// エフェクトのパラメーターを作成・追加
	/// </summary>
	/// <param name="effectObj">エフェクトオブジェクト</param>
	/// <param name="fromPosition">生成元</param>
	/// <param name="toPosition">目的地</param>
	private void AddEffectParam(GameObject effectObj , Vector3 fromPosition , Vector3 toPosition) {
		var scaleFactor = 1f;

		// scaleFactor stays 1 unless the adjustment is on and the device is at least as tall,
		// relative to its width, as the reference resolution.
		if (UseYOffsetAdjust) {
			var resolution = CommonLib.UI.UGUILibrary.DialogManager.Instance.dialogUIRoot.canvasScaler
				.referenceResolution;

			// Example: a 1080x2340 screen gives 2.1667 and a 750x1334 reference gives 1.7787, so
			// scaleFactor is about 1.218 and an offset y of 100 becomes about 121.8.
			float deviceRatio = (Screen.height * 1f) / (Screen.width * 1f);

			float dialogUIRootRatio = ((resolution.y * 1f) / (resolution.x * 1f));
			if(deviceRatio >= dialogUIRootRatio) {
				scaleFactor = deviceRatio / dialogUIRootRatio;
			}
		}

		Vector3 offsetPosition = fromPosition + new Vector3(m_offsetPosition.x , m_offsetPosition.y * scaleFactor , m_offsetPosition.z);
		// Jitter is applied to x and y only; z keeps the offset value.
		offsetPosition.x += UnityEngine.Random.Range(m_randamArea * -1 , m_randamArea);
		offsetPosition.y += UnityEngine.Random.Range(m_randamArea * -1 , m_randamArea);

		// Positions are set as localPosition after parenting, so start and target are both in this
		// transform's local space, which the particle also moves in.
		effectObj.transform.SetParent(transform);
		effectObj.transform.localPosition = offsetPosition;
		// SetParent keeps world scale by default, which can change localScale, so it is reset to
		// one.
		effectObj.transform.localScale = Vector3.one;

		AdsorptionEffectParam param = effectObj.AddComponent<AdsorptionEffectParam>();
		// The random start delay is passed to Init as the duration argument.
		float duration = UnityEngine.Random.Range(m_duration.min , m_duration.max);
		// The jittered offsetPosition, not the caller's raw position, becomes the particle's path
		// start.
		param.Init(offsetPosition , toPosition , m_cuveX , m_cuveY , XYMoveMaxOffsetMin , XYMoveMaxOffsetMax , XYMoveMaxOffsetMinRadius , moveType , m_randamArea , duration , m_moveTime , m_deleteTime);
	}

	/// <summary>
	/// エフェクトを移動
	/// </summary>
	private void MoveEffect() {
		// Calls Play again on each surviving particle, which starts another movement coroutine and
		// another delete timer on it.
		foreach(GameObject effectObj in m_effectList) {
			if(effectObj != null) {
				effectObj.GetComponent<AdsorptionEffectParam>().Play();
			}
		}
	}
	
	/// <summary>
	/// 生成したエフェクトの削除
	/// </summary>
	public void DeleteEffects() {
		foreach(GameObject effectObj in m_effectList) {
			if(effectObj != null) {
				// The null test skips particles already destroyed by their own timer.
				Destroy(effectObj);
			}
		}
		
		// Clearing drops the destroyed references so the list does not keep growing across
		// batches.
		m_effectList.Clear();
	}
}
