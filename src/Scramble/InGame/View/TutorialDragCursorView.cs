/*
 * Plays a drag hint: a cursor taps at a start point, slides to an end point and releases, with
 * fading trail copies following it, once or in a loop. TutorialDragCursorView runs a per-frame
 * state machine (Tap, Drag, Release, Wait) driven by animator state names and its position tween.
 * Each TutorialDragCursorPart is one trail copy that hides itself when its own delayed tween ends.
 * SetMove computes both endpoints through the base class placement and restarts at Tap, and with a
 * game controller set the cursor hides while a card is being selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using HutongGames.PlayMaker;
using Scramble.InGame.Model;
using Scramble.InGame.Controller;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
	public class TutorialDragCursorPart : MonoBehaviour
	{
		[SerializeField]
		private YTweenPosition m_tweenPos;

		[SerializeField]
		private Image m_cursorImage;

		private void Awake()
		{
			// Each trail copy hides itself when its tween ends, which is how the drag view tells
			// that the whole trail has finished.
			m_tweenPos.FinishEvent.AddListener(()=> {
				SetDisp(false);
			});
		}

		/// <summary>
		/// Sets the alpha.
		/// </summary>
		/// <param name="alpha">Alpha.</param>
		public void SetAlpha(float alpha) {
			var col = m_cursorImage.color;
			col.a = alpha;
			m_cursorImage.color = col;
		}

		/// <summary>
		/// カーソルのスケール調整
		/// </summary>
		/// <param name="scale">Scale.</param>
		public void SetScale(Vector3 scale) {
			m_cursorImage.transform.localScale = scale;
		}

		/// <summary>
		/// 移動設定
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="delay">Delay.</param>
		public void SetMove(Vector3 from, Vector3 to, float duration, float delay) {
			m_tweenPos.From = from;
			m_tweenPos.To = to;
			m_tweenPos.duration = duration;
			m_tweenPos.delay = delay;
			// This only configures the tween; SetDisp(true) enables and resets it.
			m_tweenPos.enabled = false;
		}

		/// <summary>
		/// 表示設定
		/// </summary>
		/// <param name="sw">If set to <c>true</c> sw.</param>
		public void SetDisp(bool sw) {
			gameObject.SetActive(sw);
			if(sw) {	
				m_tweenPos.enabled = true;
				m_tweenPos.ResetTween();
			}
			else {
				m_tweenPos.enabled = false;
			}
		}

	}


	/// <summary>
	/// Tutorial drag cursor view.
	/// ドラッグカーソルビュー
	/// ＜該当箇所が画面外にある場合のみ使用すること＞
	/// </summary>
	public class TutorialDragCursorView : TutorialCursorView
	{
		private enum State {
			Tap,
			Drag,
			Release,
			Wait,
		}


		// 移動トゥイーン
		[SerializeField]
		private YTweenPosition m_tweenPos;

		// カーソルイメージ
		[SerializeField]
		private Image m_cursorImage;

		// タップ時間
		[SerializeField]
		private float m_tapDuration = 0.5f;

		// リリース（手放した時）の時間
		[SerializeField]
		private float m_releaseDuration = 0.5f;

		// カーソルエフェクトオブジェクト（前オブジェクトも含む）
		[SerializeField]
		private GameObject m_cursorEffect;

		// カーソルエフェクトオブジェクト数（前オブジェクトを除く）
		[SerializeField]
		private int m_cursorEffectNum = 4;

		// カーソルエフェクトの基本透明度（前オブジェクトを除く）
		[SerializeField]
		private float m_cursorEffectAlphaBase = 1.0f;

		private State m_state = State.Tap;

		// ループフラグ
		private bool m_loop = false;

		// ループの際のウエイト
		private float m_loopWait = 0.0f;

		// タイマー
		private float m_timer = 0.0f;

		// トゥイーン終了フラグ
		private bool m_finishTween = false;

		// 終了時のコールバック
		private Action m_finishCallback = null;

		// ゲーム本体
		private InGameController m_igc = null;

		// 隠しフラグ
		private bool m_hide = false;

		private void SetEffect(bool sw)
		{
			for(int i = 0; i < m_cursorEffectArray.Length; ++i) {
				var c = m_cursorEffectArray[i];
				c.transform.localRotation = m_baseTransform.localRotation;
				c.SetScale(m_cursorImage.transform.localScale);
				c.SetDisp(sw);
			}
		}

		private void SetEffectMove() {
			// Trail delays are spread over the release time: 0.5 seconds and 4 copies give a step
			// of 0.1, so the copies start 0.1, 0.2, 0.3 and 0.4 seconds late along the main
			// tween's path and duration.
			float deltaDuration = m_releaseDuration / (m_cursorEffectNum + 1);
			for ( int i = 0; i < m_cursorEffectArray.Length; ++i) {
				m_cursorEffectArray[i].SetMove(m_tweenPos.From, m_tweenPos.To, m_tweenPos.duration, deltaDuration * (i + 1));
			}
		}

		// このクラスで管理しているカーソルエフェクト
		private TutorialDragCursorPart[] m_cursorEffectArray;

		protected override void Awake()
		{
			base.Awake();
			m_tweenPos.FinishEvent.AddListener(()=>{
				m_finishTween = true;
			});

			// カーソルエフェクトを生成
			m_cursorEffectArray = new TutorialDragCursorPart[m_cursorEffectNum];
			// Alpha falls linearly per copy, so base 1.0 with 4 copies gives 0.8, 0.6, 0.4 and
			// 0.2. Each copy is moved to first sibling, leaving the faintest furthest back and all
			// of them behind the main cursor.
			float effectAlphaDelta = m_cursorEffectAlphaBase / (m_cursorEffectNum+1);
			for(int i = 0; i < m_cursorEffectArray.Length; ++i) {
				m_cursorEffectArray[i] = GameObject.Instantiate(m_cursorEffect, transform).GetComponent<TutorialDragCursorPart>();
				m_cursorEffectArray[i].transform.SetAsFirstSibling();
				m_cursorEffectArray[i].SetAlpha(m_cursorEffectAlphaBase - ( effectAlphaDelta * (i + 1)));
			}
		}

		private bool IsEffectOn() {
			for ( int i = 0; i < m_cursorEffectArray.Length; ++i) {
				if(m_cursorEffectArray[i].gameObject.activeSelf) {
					return true;
				}
			}
			return false;
		}

		private void Update() {
			switch(m_state) {
			case State.Tap:
				// アニメーションを待って移動開始
				AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
				// After the tap animation completes, a further 0.2 seconds pass before the slide
				// and the trail start.
				if (info.IsName("cursor_drag_on") && info.normalizedTime >= 1) {
					m_timer += Time.deltaTime;

					if (0.2f <= m_timer) {
						ChangeState(State.Drag);
						m_tweenPos.enabled = true;
						m_tweenPos.ResetTween();
						m_finishTween = false;
						SetEffect(true);
					}
				}
				break;

			// Drag ends only when the main tween has finished and every trail copy has hidden
			// itself.
			case State.Drag:
				// 移動が終わったらリリース開始
				if (m_finishTween && !IsEffectOn()) {
					m_finishTween = false;
					ChangeState(State.Release);
					// エフェクトオブジェクトが全て消失するまでは移動完了とはしない。
					m_tweenPos.enabled = false;
				}
				break;
			case State.Release:
				AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
				if (!stateInfo.IsName("cursor_drag_on")) {
					m_animator.SetBool("drag", false);
				}

				//アニメーションを待って終了
				if (stateInfo.IsName("cursor_drag_off") && stateInfo.normalizedTime >= 1) {
					if(m_loop) {
						// ループ設定してたらアニメーションを最初に戻す
						if(m_loopWait > 0) {
							ChangeState(State.Wait);
						}
						else {
							ChangeState(State.Tap);
						}
						// Looping snaps the cursor back to the start, and entering Tap replays the
						// animator from cursor_root.
						this.m_baseTransform.anchoredPosition3D = m_tweenPos.From;
					}
					else {
						// ループでないなら終了
						if(m_finishCallback != null) {
							// The callback runs before hiding, and only on a non-looping finish.
							m_finishCallback();
						}
						SetDisp(false);
					}
				}
				break;

			case State.Wait:
				m_timer += Time.deltaTime;
				if (m_timer >= m_loopWait) {
					ChangeState(State.Tap);
				}
				break;
			}

			// ゲームとの連動チェック
			if(m_igc != null) {
				// This is polled every frame, but SetHide acts only when the selecting state
				// changes.
				SetHide(m_igc.footerView.IsCardSelecting(), false);
			}
		}

		/// <summary>
		/// Hiding only zeroes alpha while the state machine keeps running. Showing again restarts
		/// from Tap at the start point with the trail off.
		/// </summary>
		private void SetHide(bool sw, bool force = false) {
			if(sw != m_hide || force) {
				if(sw) {
					m_canvasGroup.alpha = 0;
				}
				else {
					m_canvasGroup.alpha = 1.0f;
					m_tweenPos.enabled = false;
					m_finishTween = false;
					m_baseTransform.anchoredPosition3D = m_tweenPos.From;
					ChangeState(State.Tap);
					SetEffect(false);
				}
				m_hide = sw;
			}
		}

		/// <summary>
		/// Every transition resets the shared timer, which Tap uses for its 0.2-second delay and
		/// Wait for the loop wait. Drag has no setup here; the caller enables the tween.
		/// </summary>
		private void ChangeState(State state) {
			switch(state) {
			case State.Tap:
				m_cursorImage.color = Color.white;
				m_cursorImage.transform.localScale = Vector3.one;
				m_cursorImage.gameObject.SetActive(true);
				m_animator.enabled = true;
				m_animator.Play("cursor_root", 0, 0f);
				m_animator.SetBool("drag", true);
				m_animator.SetBool("drag_end", false);
				break;
			case State.Release:
				m_animator.SetBool("drag", false);
				break;
			case State.Wait:
				// The animator stays disabled and the image hidden until the next Tap re-enables
				// them.
				m_animator.enabled = false;
				m_cursorImage.color = Color.white;
				m_cursorImage.gameObject.SetActive(false);
				m_animator.SetBool("drag_end", true);
				break;
			}
			m_timer = 0.0f;
			m_state = state;
		}

		/// <summary>
		/// ドラッグ動作の設定
		/// </summary>
		/// <param name="duration">Duration.</param>
		/// <param name="isLoop">If set to <c>true</c> is loop.</param>
		/// <param name="loopWait">Loop wait.</param>
		/// <param name="finishCallback">Finish callback.</param>
		public void SetMove(
			FsmString startObject, FsmVector3 startPos3D, FsmVector2 startPos2D, FsmVector2 startOffset,
			FsmString endObject, FsmVector3 endPos3D, FsmVector2 endPos2D, FsmVector2 endOffset,
			float duration, bool isLoop, float loopWait, Action finishCallback) 
		{
			// The endpoints are computed without moving the cursor; the SetPosition call at the
			// end then places it at the start.
			m_tweenPos.From = CalcAnchoredPos3D(startObject, startPos3D, startPos2D, startOffset);
			m_tweenPos.To = CalcAnchoredPos3D(endObject, endPos3D, endPos2D, endOffset);
			m_tweenPos.duration = duration;
			m_tweenPos.enabled = false;
			m_loop = isLoop;
			m_loopWait = loopWait;
			m_finishCallback = finishCallback;
			m_finishTween = false;
			m_canvasGroup.alpha = 1;
			m_hide= false;
			// This must follow the assignments above, since SetEffectMove copies From, To and
			// duration from the main tween.
			SetEffectMove();
			SetEffect(false);
			ChangeState(State.Tap);
			SetPosition(startObject, startPos3D, startPos2D, startOffset);
		}

		/// <summary>
		/// Sets the disp.
		/// </summary>
		/// <param name="sw">If set to <c>true</c> sw.</param>
		public override void SetDisp (bool sw)
		{
			// Unlike the base version, showing does not re-apply the animator's initial flags.
			gameObject.SetActive(sw);
			if(!sw) {
				// 表示の際にデフォルト設定をし直してもらうため。
				m_igc = null;
			}
		}

		/// <summary>
		/// Sets the ingame controller.
		/// </summary>
		/// <param name="igc">Igc.</param>
		public void SetIngameController(InGameController igc) {
			m_igc = igc;
		}
	}
}
