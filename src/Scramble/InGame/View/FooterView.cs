/*
 * Turns footer and field touches into card selection, preview placement and card-use reservations
 * for the local player. Each frame Update refreshes the mana and deck views, derives a touch phase
 * from the mouse button state, and sends it through CheckInput to OnTapStart, OnTap or OnTapEnd.
 * The selected card view, its preview units and the spawn point worked out while dragging are
 * shared state: OnTap writes m_unitSpawnPoint, OnTapEnd reads it to choose between using the card
 * and releasing it, and DeselectCard clears the selection. FooterSetUp must run first, because
 * Update does nothing while the controller is unset.
 */
namespace Scramble.InGame.View
{
	using Scramble.Game.Sound;
	using Scramble.InGame.Collision;
	using Scramble.InGame.Controller;
	using Scramble.InGame.Model;
	using PRIVAVO.Unity.FixedPoint;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// フッターの表示全般を管理するクラスです。
	/// </summary>
	public class FooterView : MonoBehaviour
	{
		/// <summary>
		/// Per-frame touch state built by SetupTouchPhase from mouse button 0 and read by
		/// CheckInput to pick a handler.
		/// </summary>
		private enum InputPhase
		{
			NONE,
			/// <summary>
			/// タッチ開始
			/// </summary>
			TOUCH_BEGIN,
			/// <summary>
			/// タッチ中
			/// </summary>
			TOUCH_DRAG,
			/// <summary>
			/// タッチ終了
			/// </summary>
			TOUCH_END
		}

		/// <summary>
		/// Phase for the current frame; Update forces it to NONE whenever CanTapFooter refuses
		/// input.
		/// </summary>
		private InputPhase m_touchPhase;
		/// <summary>
		/// Phase of the previous frame, saved in Update only after CheckInput has run, so
		/// SetupTouchPhase can judge transitions such as a release straight after a press.
		/// </summary>
		private InputPhase m_prevTouchPhase;

		/// <summary>タッチしてからの経過時間</summary>
		private float m_dragTime;

		/// <summary>同じカード</summary>
		private bool m_sameCardTap = false;

		/// <summary> ドラッグ中に指がフィールド上にあるかどうか</summary>
		private bool m_dragOnField;

		[SerializeField]
		private Camera m_footerCamera;

		[SerializeField]
		private RectTransform m_canvasTransform;

		[SerializeField]
		private GameObject m_previewUnitRoot;

		[SerializeField]
		private UseCardCheckerView m_useCardChecker;

		[SerializeField]
		private Transform m_selectedCardTransform;

		[SerializeField]
		private Transform m_handCardTargetTrans;

		/// <summary>プレビュー用のユニット</summary>
		private PreviewUnits m_previewUnits = null;

		/// <summary>選択中のカードのView</summary>
		private FooterCardViewBase m_selectCardView = null;

		/// <summary>カード設置場所</summary>
		private PRIVAVO.Unity.FixedPoint.F32Vector3 m_unitSpawnPoint;

		[SerializeField]
		private CardCannotUseMessageView m_cannotUseMessageObj;

		/// <summary>　今選択してるユニット</summary>
		private Unit m_tapSelectUnit = null;

		/// <summary>　選択してから経過した時間</summary>
		private float m_deselectTime = 0f;

		[SerializeField]
		private GameObject m_tutorialSummonSignCollider;

		public GameObject tutorialSummonSignCollider
		{
			get
			{
				return m_tutorialSummonSignCollider;
			}
		}

		private FieldChecker m_fieldChecker = new FieldChecker();
		private FieldUnitStatus m_fieldUnitStatus = new FieldUnitStatus();

		private InGameController m_controller;
		private Player m_myPlayer;

		/// <summary>カードを選択してたらtrue</summary>
		public bool IsCardSelecting()
		{
			return (m_selectCardView != null);
		}

		[SerializeField]
		private ManaGaugeView m_manaView;
		public ManaGaugeView manaView{ get{ return m_manaView; } }

		[SerializeField]
		private DeckView m_deckView;
		public DeckView deckView{ get{ return m_deckView; } }

		/// <summary>
		/// Stores the player and controller that Update depends on and prepares the footer size,
		/// the guide plane and InputChecker's cameras; until this runs, Update returns at once.
		/// </summary>
		public void FooterSetUp(Camera main, Board board, InGameController igc, Player myPlayer)
		{
			m_fieldChecker.SetupFooterSize();
			m_useCardChecker.SetPlane();
			m_myPlayer = myPlayer;
			m_controller = igc;

			InputChecker.Init(m_footerCamera, main, m_canvasTransform);
		}

		public void ResetWave()
		{
			// Clears pending reservations before dropping the held card, so the deck view no
			// longer subtracts their cost from the mana.
			m_myPlayer.useCardReservation.Reset();
			DeselectCard();
		}


		/// <summary>毎フレーム行うアップデート</summary>
		void Update()
		{
			if (m_controller == null) return;

			// マナの増減表示更新
			if (m_manaView != null)
			{
				m_manaView.UpdateMana(m_myPlayer.mana);
			}

			// Reserved but not yet spent cost is taken off the mana shown to the deck view: with 7
			// mana and 3 reserved, the deck is drawn as if 4 were available.
			var useCardReservionCost = m_myPlayer.useCardReservation.GetTotalCost();
			m_deckView.UpdateDeckView(m_myPlayer.deck, m_myPlayer.mana.manaValue - useCardReservionCost, m_myPlayer);
			//表示更新
			m_myPlayer.useCardReservation.UpdateView(m_controller);

			if (CanTapFooter())
			{
				// Input is only read when no stamp window is open and the game is not a replay.
				SetupTouchPhase();
			}
			else
			{
				m_touchPhase = InputPhase.NONE;
			}

			// While the battle is not updating, the footer is locked: CheckInput then only
			// deselects and returns.
			bool isHideStatus = !m_controller.IsUpdateBattle();
			CheckInput(m_controller, m_controller.board, m_controller.spawner, m_controller.IsUpdateBattle(), isHideStatus);

			//前回のタッチ状態を保存
			m_prevTouchPhase = m_touchPhase;



			// The summon guide and the tutorial sign collider are only visible while a card is
			// held; otherwise team colours are re-marked every frame.
			if (m_selectCardView == null)
			{
				m_useCardChecker.HideGuide();
				m_tutorialSummonSignCollider.SetActive(false);
			}
			else
			{
				MarkTeamColor(m_controller);
			}

			// A unit tapped on the field first loses its range display after
			// AUTO_HIDE_ATTACK_RANGE_TIME, then is fully deselected after AUTO_DESELECT_TIME or as
			// soon as it dies.
			if ( m_tapSelectUnit != null )
			{
				//一定時間たつとレンジ表示を解除
				m_deselectTime += Time.deltaTime;
				if ( m_deselectTime >= GameDefines.AUTO_HIDE_ATTACK_RANGE_TIME )
				{
					m_tapSelectUnit.showingRange = false;
				}

				//ユニットが消えたら(or)一定時間経過したら解除
				if ( m_tapSelectUnit.unitHelth.isDead || m_deselectTime >= GameDefines.AUTO_DESELECT_TIME )
				{
					m_tapSelectUnit.showingDetail = false;
					m_tapSelectUnit.showingRange = false;
					m_tapSelectUnit = null;
					m_deselectTime = 0f;
				}
			}

			//置けないタイミングは即座に再計算
			if (m_selectCardView != null)
			{
				// Recomputed every frame because the allowed placement can change even when the
				// finger does not move.
				var previewUnit = GetSelectPreviewUnit();
				var cannotMovable = previewUnit != null && previewUnit.IsCannnotMovable();
				m_useCardChecker.ShowGuide(m_controller, m_selectCardView.card.master.IsSpawnAreaUnlimited(), cannotMovable);
			}
		}


		/// <summary>
		/// タッチ情報のセットを行う
		/// </summary>
		private void SetupTouchPhase()
		{
			// GetMouseButtonDown and GetMouseButtonUp are true only on the frame of the change,
			// while GetMouseButton is true for every held frame.
			bool down = Input.GetMouseButtonDown(0);
			bool up = Input.GetMouseButtonUp(0);

			if (down)
			{
				if (m_prevTouchPhase == InputPhase.TOUCH_DRAG ||
					m_prevTouchPhase == InputPhase.TOUCH_DRAG)
				{
					m_touchPhase = InputPhase.TOUCH_END;
				}
				else
				{
					// A quick tap traces as BEGIN on the press frame, DRAG on the release frame
					// (previous BEGIN), END on the next idle frame (previous DRAG), then NONE, so
					// every tap gets one OnTap before OnTapEnd.
					m_touchPhase = InputPhase.TOUCH_BEGIN;
				}
			}
			else if (Input.GetMouseButton(0))
			{
				// A button still held right after an END restarts the touch as a new BEGIN instead
				// of a drag.
				if (m_prevTouchPhase == InputPhase.TOUCH_END)
				{
					//スマホでフリック時のタッチ消え時があるのでその対策
					m_touchPhase = InputPhase.TOUCH_BEGIN;
				}
				else if (!down && !up)
				{
					m_touchPhase = InputPhase.TOUCH_DRAG;
				}
			}
			else if (up)
			{
				if (m_prevTouchPhase == InputPhase.TOUCH_BEGIN)
				{
					m_touchPhase = InputPhase.TOUCH_DRAG;
				}
				else if (m_prevTouchPhase == InputPhase.TOUCH_END)
				{
					// Avoids sending a second END for one release.
					m_touchPhase = InputPhase.NONE;
				}
				else
				{
					m_touchPhase = InputPhase.TOUCH_END;
				}
			}
			else
			{
				// A touch that disappears without an up event still ends with an END.
				if (m_prevTouchPhase == InputPhase.TOUCH_BEGIN ||
					m_prevTouchPhase == InputPhase.TOUCH_DRAG)
				{
					m_touchPhase = InputPhase.TOUCH_END;
				}
				else
					m_touchPhase = InputPhase.NONE;
			}
		}



		/// <summary>
		/// ユニットの表示を切替える
		/// </summary>
		/// <param name="controller"></param>
		private void MarkTeamColor(InGameController controller)
		{
			// Applies the team colour marking to every unit on the board.
			var units = controller.board.GetAllUnits();
			foreach (Unit unit in units)
			{
				unit.unitViewInfo.MarkTeamColor();
			}
		}


		/// <summary>フォーターのタップを見て処理をする</summary>
		private void CheckInput(InGameController controller, Board board, UnitSpawner unitSpawner, bool isGameStart, bool isFooterLock = false)
		{
			//ゲーム開始時はタッチを止める 見た目と機能だけ残す
			if (isFooterLock)
			{
				// A drag in progress keeps its card while locked; any other phase drops the
				// selection.
				if (m_touchPhase != InputPhase.TOUCH_DRAG)
				{
					DeselectCard();
				}
				return;
			}

			switch (m_touchPhase)
			{
				case InputPhase.NONE:
					break;

				case InputPhase.TOUCH_BEGIN:
					{
						OnTapStart(controller);
					}
					break;

				case InputPhase.TOUCH_DRAG:
					{
						OnTap(controller, board, m_myPlayer);
					}
					break;

				case InputPhase.TOUCH_END:
					{
						OnTapEnd(controller, board, m_myPlayer, isGameStart);
					}
					break;

			}

		}


		//タッチが始まった時
		private void OnTapStart(InGameController controller)
		{
			// Resets the per-touch state that OnTap and ReleaseOnFooter read later in the same
			// touch.
			m_dragOnField = false;
			//タッチの初期化
			m_dragTime      = 0;
			m_sameCardTap   = false;

			//タッチしているカードを取る
			FooterCardViewBase newCard = InputChecker.GetRaycastHitOnFooterItem ();

			// A card that cannot be dragged is treated as no card, so the tap falls through to the
			// selected-card or field-unit branches.
			if(newCard && !newCard.CanDrag(controller))
				newCard = null;

			if ( newCard )
			{
				OnTapCard(newCard);

				// Runs one drag step at once so the preview and card position are updated on the
				// press frame.
				OnTap(controller, controller.board, m_myPlayer);
			}
			else if ( m_selectCardView != null )
			{
				Vector3 dropPos = InputChecker.GetRaycastHitOnFieldPos();
				// With a card already held, a tap in the footer area drops it; a tap on the field
				// drops it only under DRAG_ONLY, otherwise the selection stays so the following
				// drag and release can place it there.
				if (m_fieldChecker.DragPosIsFooter(new PRIVAVO.Unity.FixedPoint.F32Vector3(dropPos), m_previewUnits.IsCannnotMovable(), m_previewUnits.GetBody().bodyRange))
				{
					DeselectCard();
				}
				else
				{
					if (controller.summonOption == SummonOption.DRAG_ONLY)
					{
						DeselectCard();
					}
				}
			}
			else
			{
				// With nothing held, a tap on a field unit selects that unit to show its details
				// and range.
				Unit movingUnit = m_fieldUnitStatus.TapUnitOnField( m_controller.board );
				if ( movingUnit != null )
				{
					OnTapFieldUnit(movingUnit);
				}
				else
				{
					//カードが掴まれてない＆選択ユニットが設定されてない
				}
			}
		}

		//フッターカードをタップした時
		private void OnTapCard(FooterCardViewBase newCard)
		{
			//何か理由でカードを使用しなくしてるならここで弾く
			if (newCard.IsCard() && !m_controller.IsEnablePutCard())
			{
				DeselectCard();
				return;
			}

			//古いカードの選択解除
			if(newCard.selected)
			{
				// Remembers whether the tapped card was already selected; SelectCard then skips
				// reparenting, and ReleaseOnFooter uses it to toggle the card off on a short tap.
				m_sameCardTap = true;
			}
			else
			{
				m_sameCardTap = false;
			}
			// The previous preview is deleted before the new one is built from the new selection.
			DeselectCard(true);//選択候補には必ず変更がかかるので即座にユニット消す

			//New
			SelectCard(m_controller, newCard, m_sameCardTap);

			if (m_previewUnits != null)
			{
				//敵のユニットのカードをタップしたときの挙動
				m_previewUnits.DeleteUnit(m_controller.viewManager.objectPool);
			}
			// May return null and deselect the card again when the card is not enabled.
			m_previewUnits = CreatePreviewUnit(m_controller, m_controller.spawner);
		}

		//フィールド上のユニットカードをタップした時
		private void OnTapFieldUnit(Unit tapUnitStatus)
		{
			//既に何か選択していた場合は選択解除
			if ( m_tapSelectUnit != null )
			{
				// Hides the details and range of the previously selected unit and restarts the
				// auto-deselect timer.
				m_tapSelectUnit.showingDetail = false;
				m_tapSelectUnit.showingRange = false;
				m_deselectTime = 0f;
			}

			//選択してるユニットの格納
			m_tapSelectUnit = tapUnitStatus;
			m_tapSelectUnit.unitViewInfo.uiView.ShowNameText();	//名前表示
			m_tapSelectUnit.showingDetail = true;
			m_tapSelectUnit.showingRange = true;
		}



		/// <summary>タップ移動</summary>
		private void OnTap(InGameController controller, Board board, Player player)
		{
			// 捕まえてない場合は処理を行わない
			if(m_selectCardView == null)return;

			Card selectCard = m_selectCardView.card;
			// Accumulated time of this touch; ReleaseOnFooter treats under 0.2 seconds on the same
			// card as a plain tap.
			m_dragTime += Time.deltaTime;

			//生成位置計算
			var raycastPos = InputChecker.GetOffsetedRaycastHitOnFieldPos ();
			// Units that cannot move are placed by GetTowerUnitSpawnPosition, which keeps them
			// clear of other immovable bodies; other units are first pushed off forts and towers
			// and then clamped to the spawn area.
			if (m_previewUnits.IsCannnotMovable())
			{
				// 建造物は自分の塔にプレビューが重ならないところにのみ召喚できる塔階層ではない塔はユニットのように配置
				m_unitSpawnPoint = this.GetTowerUnitSpawnPosition(controller, board, raycastPos, m_previewUnits);
			}
			else
			{
				raycastPos = GetNotHitTowerPos(selectCard, board, raycastPos);	//タワーに重なっていた場合、重ならないところに移動
				m_unitSpawnPoint = GetUnitSpawnPosition(controller, board, raycastPos);
			}

			//フッターエリアか
			if (m_fieldChecker.DragPosIsFooter(m_unitSpawnPoint, m_previewUnits.IsCannnotMovable(), m_previewUnits.GetBody().bodyRange))
			{
				//ドラッグ状態
				m_selectCardView.OnFooter(InputChecker.GetTouchPosition());
				m_previewUnits.SetUIActive(false);
				m_previewUnits.HideTargetIconAllUnit(controller);

				m_previewUnitRoot.transform.localScale = Vector3.zero;

				// A card re-tapped while selected does not reopen the info panel while over the
				// footer.
				if(m_sameCardTap == false)
					ShowPickCardInfo(controller, selectCard, false);
			}
			else
			{
				// Records that this touch reached the field, so a release back in the footer
				// deselects the card.
				m_dragOnField = true;

				HidePickCardInfo(controller);

				//ドラッグ状態
				m_selectCardView.OnField(InputChecker.Cast3dPositionToUIView(m_unitSpawnPoint));
				m_previewUnits.SetUIActive(true);

				m_previewUnitRoot.transform.localScale = Vector3.one;
				m_previewUnitRoot.transform.localPosition = m_unitSpawnPoint;
				m_previewUnits.UpdateView( controller, m_unitSpawnPoint );
			}
		}


		//指を離したとき
		private void OnTapEnd( InGameController controller, Board board, Player player, bool isGameStart )
		{
			if (m_selectCardView == null) return;
			// Uses the spawn point from the last OnTap; a release on the field tries to use the
			// card, a release over the footer goes to ReleaseOnFooter.
			if (m_fieldChecker.DragPosIsFooter(m_unitSpawnPoint, m_previewUnits.IsCannnotMovable(), m_previewUnits.GetBody().bodyRange) == false)
			{
				if (isGameStart == false)
				{
					//ゲーム開始前は無視する
					DeselectCard();
					return;
				}
				// 場召喚のチュートリアルではサイン内にタップしないと使用できないので場外にタップしても使用できなくしている
				if (controller.specifySummonLocation && InputChecker.CastTutorialSpawnPos( m_tutorialSummonSignCollider, m_unitSpawnPoint.FloatVector ) == false )
				{
					DeselectCard();
					return;
				}

				Card selectCard = m_selectCardView.card;
				// NONE means the card can be used; any other value names the reason shown by
				// CannotUseCard.
				CardCannotUseMessageView.Source cannotUseSource = selectCard.CheckUse(controller);

				// ユニット生成
				if (cannotUseSource == CardCannotUseMessageView.Source.NONE)
				{
					UseFooterCard(selectCard, controller, player);	//装填
					// Called only after a successful reservation.
					controller.DisableTutirialSummonRange();
				}
				else
				{
					//マナ不足などで生成できない
					CannotUseCard(cannotUseSource);
				}
			}
			else
			{
				//ドラフト外なら
				ReleaseOnFooter();
			}
		}

		/// <summary>プレビューユニットを作成する</summary>
		private PreviewUnits CreatePreviewUnit(InGameController controller, UnitSpawner unitSpawner)
		{
			// Needs m_selectCardView already set, so SelectCard must run first.
			Card selectCard = m_selectCardView.card;
			if(selectCard.IsEnable() == false)
			{
				//使用条件を満たさない
				DeselectCard();
				return null;
			}

			//使用カードを作成
			int playerId = selectCard.unitId;
			int layerID = selectCard.unitCount;
			// The preview is spawned under m_previewUnitRoot, so moving and scaling that root in
			// OnTap moves and hides the whole preview.
			var prevUnit = unitSpawner.PrevSpawn(playerId, selectCard.master.GetID(), m_previewUnitRoot.transform, layerID, controller);

			return prevUnit;
		}


		//New カードを捕まえた時
		private void SelectCard(InGameController controller, FooterCardViewBase newSelectCardView, bool isSame)
		{
			m_selectCardView = newSelectCardView;
			Card selectCard = m_selectCardView.card;
			// Tells the card which view picked it before the view switches to its selected look.
			selectCard.SelectCard(newSelectCardView);		//カードにどっち選んだか伝える

			//ハンドが捕まれているときはリビルド!!
			newSelectCardView.Select();

			if (controller.specifySummonLocation)
			{
				//ユニットの効果範囲を表示する
				m_tutorialSummonSignCollider.SetActive(true);
			}

			if (isSame)
			{
				//カードが同じの場合はカード選択を再度行わない
				return;
			}

			//カードの移動パーツを選択状態にする
			m_selectedCardTransform.localPosition = m_selectCardView.transform.parent.localPosition;

			m_selectCardView.transform.parent.SetParent(m_selectedCardTransform);
			ShowPickCardInfo(controller, selectCard, true);
		}

		public void DeselectCard(bool deletePreviewUnits = true )
		{
			// Calling with nothing held does nothing, so callers can deselect without checking
			// first.
			if (m_selectCardView == null)
			{
				return;
			}

			// A card can be selected without a preview when CreatePreviewUnit returned null, so
			// m_previewUnits may be null here.
			if (m_previewUnits != null)
			{
				m_previewUnits.HideTargetIconAllUnit(m_controller);
			}

			m_selectCardView.transform.parent.SetParent(m_handCardTargetTrans);

			m_selectCardView.ReleaseCard();
			m_selectCardView = null;

			HidePickCardInfo(m_controller);

			//プレビューも選択解除でなくせば崩壊
			if (deletePreviewUnits)
			{
				if (m_previewUnits != null)
				{
					m_previewUnits.DeleteUnit(m_controller.viewManager.objectPool);
					m_previewUnits = null;
				}
			}
		}

		/// <summary>
		/// タワーの球体に交わっていたら
		/// </summary>
		/// <param name="card"></param>
		/// <param name="board"></param>
		/// <param name="raycastPos"></param>
		/// <returns></returns>
		private F32Vector3 GetNotHitTowerPos(Card card, Board board, F32Vector3 raycastPos)
		{
			// Lord spells and magic cards return the position unchanged, as do cards whose unit
			// record moves in the sky.
			if (card.master.GetCardType() == Scramble.Game.Master.CardMasterData.eCardType.LORD_SPELL || card.master.GetCardType() == Scramble.Game.Master.CardMasterData.eCardType.MAGIC)
			{
				// 卿スペルは交わってても反応しないようにしている
				return raycastPos;
			}

			//ユニットが空中ユニットなら処理しない
			if (card.master.GetUnitRecord().IsMoveSky())
			{
				return raycastPos;
			}

			// Board bodies keep their position in a 2D vector whose y is world z, so the touch
			// point is reduced to x and z.
			var raycastPos2d = new F32Vector2(raycastPos.x, raycastPos.z);

			var units = board.GetAllUnits();
			foreach (var unit in units)
			{
				if (unit.unitHelth.isDead)
				{
					continue;
				}

				var unitType = unit.unitCreateInfo.unitType;

				if (unitType != Game.Master.UnitMasterData.UnitType.FORT && unitType != Game.Master.UnitMasterData.UnitType.TOWER)
				{
					continue;
				}

				// Only living forts and towers are checked, and only the first non-zero push is
				// applied; its x and y are added back to world x and z.
				F32Vector2 movedUnitSpawnPos = UnitBody.CalcPushVector(raycastPos2d, new FFloat32(0.2f), unit.unitBody.position, unit.unitBody.bodyRange);
				if (movedUnitSpawnPos.IsZeroVector() == false)
				{
					return raycastPos + new F32Vector3(movedUnitSpawnPos.x, FFloat32.kZero, movedUnitSpawnPos.y);
				}
			}

			return raycastPos;
		}

		private F32Vector3 GetUnitSpawnPosition(InGameController controller, Board board, F32Vector3 raycastPos)
		{
			Card selectCard = m_selectCardView.card;

			bool cannotMovable = m_previewUnits.IsCannnotMovable();
			// Clamping depends on whether the card spawns on the ground, whether its spawn area is
			// unlimited and whether the preview can move.
			F32Vector3 unitSpawnPoint = m_fieldChecker.CheckSpawnPositionEndOver(controller, raycastPos, selectCard.isSpawnGround, selectCard.master.IsSpawnAreaUnlimited(), cannotMovable);

			return unitSpawnPoint;
		}

		private F32Vector3 GetTowerUnitSpawnPosition(InGameController controller, Board board, F32Vector3 raycastPos, IPreviewUnits previewUnits)
		{
			// 建造物と塔の召喚可能範囲の是正を行う
			var previewBody = previewUnits.GetBody();

			// 塔の射程表示と縁を表示するために、表示対象を取得する
			FieldChecker.Points[] towerRangeLines = null;
			// Collects the tower range lines whose endpoints and circle crossings become placement
			// candidates further down.
			m_fieldChecker.GetSpawnTowerRangeLines(out towerRangeLines, controller, previewBody.bodyRange);

			// プレビューも含めて計算して、建造物であるかどうか
			var cannotMovableBodyList = board.GetAllUnits().Where(w => w.IsCannnotMovable()).Select(s => s.unitBody).Concat(m_myPlayer.useCardReservation.previewUnits.Where(w => w.IsCannnotMovable()).Select(s => s.GetBody())).ToList();

			List<UnitBody> activeTowerBodyList = null;
			// Two bodies overlap when their centre distance is at most tower range + preview range
			// + two biases: for ranges 1 and 0.5 with bias B, any point within 1.5 + 2B of the
			// tower centre counts as overlapping.
			var previewUnitSpawnRange = previewBody.bodyRange + GameDefines.TOWER_RANGE_BIAS;

			FFloat32 distanceX;
			FFloat32 distanceY;
			FFloat32 towerSpawnCircleRange;

			UnitBody overlappingTowerBody = null;
			foreach (var towerBody in cannotMovableBodyList)
			{
				distanceX = raycastPos.x - towerBody.position.x;
				distanceY = raycastPos.z - towerBody.position.y;
				towerSpawnCircleRange = towerBody.bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange;
				if (distanceX * distanceX + distanceY * distanceY <= towerSpawnCircleRange * towerSpawnCircleRange)
				{
					overlappingTowerBody = towerBody;
					break;
				}
			}

			// With no overlap the point is returned if it is inside the tower range; if outside,
			// it is pulled back into range and returned when that point overlaps nothing either.
			if (overlappingTowerBody == null)
			{
				// 塔範囲内であればそのまま返す
				if (m_fieldChecker.IsSpawnPositionOverTowerRange(controller, raycastPos, previewBody.bodyRange, default(FFloat32)) == false)
				{
					return raycastPos;
				}

				// 範囲外であれば塔範囲内に戻した位置から検索を行う
				var overLapPos = m_fieldChecker.GetSpawnPositionOverTowerRange(controller, raycastPos, previewBody.bodyRange);
				foreach (var towerBody in cannotMovableBodyList)
				{
					distanceX = overLapPos.x - towerBody.position.x;
					distanceY = overLapPos.z - towerBody.position.y;
					towerSpawnCircleRange = towerBody.bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange;
					if (distanceX * distanceX + distanceY * distanceY <= towerSpawnCircleRange * towerSpawnCircleRange)
					{
						overlappingTowerBody = towerBody;
						break;
					}
				}

				//戻した位置でも塔に重ならなければそのまま返す
				if (overlappingTowerBody == null)
				{
					return overLapPos;
				}
			}

			activeTowerBodyList = cannotMovableBodyList;

			var itrCount = 0; //自分が入ってる塔数をカウント
			var searchActiveRange = new FFloat32(0.001f);

			// Two passes over all bodies, each overlapping body pushing the point radially to just
			// outside its circle (plus 0.001); a push out of one circle can land inside another,
			// which the second pass handles, and itrCount counts all pushes.
			for (int numberOfOver = 0; numberOfOver < 2; numberOfOver++)
			{
				foreach (var towerBody in activeTowerBodyList)
				{
					distanceX = raycastPos.x - towerBody.position.x;
					distanceY = raycastPos.z - towerBody.position.y;
					towerSpawnCircleRange = towerBody.bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange;
					if (distanceX * distanceX + distanceY * distanceY <= towerSpawnCircleRange * towerSpawnCircleRange)
					{
						//自分の所属している塔の外に出す
						var towerPreview = new F32Vector2(distanceX, distanceY);
						var outTowerLinePos = towerPreview.Normalize() * (towerBody.bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange + searchActiveRange);
						raycastPos = new F32Vector3(towerBody.position.x + outTowerLinePos.x, raycastPos.y, towerBody.position.y + outTowerLinePos.y);
						itrCount++;
					}
				}
			}


			//交点計算しないのは...
			//1 塔範囲が重なっていない
			//2 召喚可能塔範囲ちょい外
			//の2択->なので座標交点するだけ

			if (itrCount == 1)
			{
				//塔範囲内に収まっていればそのまま返す
				if (m_fieldChecker.IsSpawnPositionOverTowerRange(controller, raycastPos, previewBody.bodyRange, default(FFloat32)) == false)
				{
					return raycastPos;
				}
			}

			//トキの交点場所
			var intersectPoses = new List<F32Vector2>(64);
			F32Vector2[] pos;

			//全交点取得
			for (int i = 0; i < activeTowerBodyList.Count; i++)
			{
				for (int j = i + 1; j < activeTowerBodyList.Count; j++)
				{
					MathCollision.GetIntersectionPoints(out pos, activeTowerBodyList[i].position, activeTowerBodyList[i].bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange, activeTowerBodyList[j].position, activeTowerBodyList[j].bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange);
					if (pos.Length >= 1)
					{
						foreach (F32Vector2 intersectpPos in pos)
						{
							intersectPoses.Add(intersectpPos);
						}
					}
				}
			}

			//塔が重なってない場合でも線上の交点
			foreach (var points in towerRangeLines)
			{
				var startPos = new F32Vector2(points.start.x, points.start.z);
				var endPos = new F32Vector2(points.end.x, points.end.z);
				intersectPoses.Add(startPos);
				intersectPoses.Add(endPos);

				foreach (var towerBody in activeTowerBodyList)
				{
					MathCollision.GetIntersectionPoints(out pos, startPos, endPos, towerBody.position, towerBody.bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange);
					if (pos.Length >= 1)
					{
						foreach (F32Vector2 intersectpPos in pos)
						{
							intersectPoses.Add(intersectpPos);
						}
					}
				}
			}


			F32Vector2 raycastPos2d = new F32Vector2(raycastPos.x, raycastPos.z);

			// 置きたい位置から最も近く塔の外の位置に再配置する、そうするとタップしていた座標に最も置けそうな座標になる(たぶん)
			F32Vector2 nearestPositionOfTouchPos = new F32Vector2(99f, 99f);
			FFloat32 SpawnPositionSearchError = new FFloat32(0.001f);

			F32Vector3 tempUnitPosForCalc;
			bool isNearTower = false;
			foreach (var p in intersectPoses)
			{
				tempUnitPosForCalc = new F32Vector3(p.x, FFloat32.kZero, p.y);
				// A candidate is dropped if it lies over the tower range, or inside any body
				// circle shrunk by 0.001, so points exactly on a circle's rim still count as free.
				if (m_fieldChecker.IsSpawnPositionOverTowerRange(controller, tempUnitPosForCalc, previewBody.bodyRange, SpawnPositionSearchError))
				{
					continue;
				}
				isNearTower = false;
				foreach (var tower in activeTowerBodyList)
				{
					distanceX = p.x - tower.position.x;
					distanceY = p.y - tower.position.y;
					towerSpawnCircleRange = tower.bodyRange + GameDefines.TOWER_RANGE_BIAS + previewUnitSpawnRange - SpawnPositionSearchError;
					if ((distanceX * distanceX + distanceY * distanceY) <= ( towerSpawnCircleRange * towerSpawnCircleRange) )
					{
						isNearTower = true;
						break;
					}
				}

				if (isNearTower)
				{
					continue;
				}

				// 範囲チェックとタワーに接触しているかどうか確認したあと、最も置こうとしていた場所に近いものを取る
				if ((raycastPos2d - p).GetSqrMagnitude() < (raycastPos2d - nearestPositionOfTouchPos).GetSqrMagnitude())
				{
					nearestPositionOfTouchPos = p;
				}
			}

			if (nearestPositionOfTouchPos == new F32Vector2(99f, 99f))
			{
				nearestPositionOfTouchPos = raycastPos2d;
			}

			// The original height is kept; only x and z come from the chosen 2D point.
			raycastPos = new F32Vector3(nearestPositionOfTouchPos.x, raycastPos.y, nearestPositionOfTouchPos.y);

			return raycastPos;
		}

        /// <summary>カードを置こうとした場所を判定する</summary>
        private bool CanTapFooter()
        {
            //スタンプウィンドウが開いている時は何も操作できないように
            if (m_controller.viewManager.stampWindow.IsOpened())
            {
                // Returning false makes Update set the phase to NONE, so no handler runs that
                // frame.
                return false;
            }

            //リプレイ時はどこからもカードをドラッグできない
            if (m_controller.IsReplayMode())
            {
                return false;
            }

            return true;
        }

        /// <summary>フッターのカードを使用予約する</summary>
        private void UseFooterCard(Card useCard, InGameController controller, Player player)
		{
			// Puts the preview at the final spawn point before the reservation takes it.
			m_previewUnitRoot.transform.localPosition = m_unitSpawnPoint;
			m_previewUnits.UpdateView( controller, m_unitSpawnPoint );

			// 予約
			player.useCardReservation.Reservation(controller, player, useCard, m_unitSpawnPoint, m_previewUnits);

			//マナ消費エフェクトを表示
			PopupMana(useCard.GetCost(), m_unitSpawnPoint, controller.viewManager);

			// Order matters: the card is released without deleting the preview, the preview is
			// handed to the reservation, and the field is cleared so later deselects cannot delete
			// it.
			DeselectCard(false);

			// プレビューを予約へ移動
			m_previewUnits.MoveUpParent();
			m_previewUnits = null;
		}

		///マナ消費表示する
		private void PopupMana(int cost, Vector3 spawnPos, ViewManager vm)
		{
			Transform canvasTr = vm.footerUiCanvas.transform;

			//ポップしてくる
			var useManaValuePopup = vm.objectPool.InstantiatePrefab(vm.useManaValuePopupVIew.gameObject, canvasTr).GetComponent<UseManaValuePopupView>();

			//Friend
			useManaValuePopup.FriendMode();

			//表示座標を取る
			var rpos = InputChecker.Cast3dPositionToUIView(spawnPos);

			//ステータス表示
			useManaValuePopup.SetStatusStartTween(-cost, rpos, vm.objectPool);

			Utility.PlaySE(SoundNameList.SE.MANA_POPUP, 0.0f);
		}

		//マナ不足などでカードを使えない
		private void CannotUseCard( CardCannotUseMessageView.Source cardCanNotUseReason )
		{
			// The error sound plays for every reason; a message only appears for mana shortage and
			// no unit in range, and the card is always deselected.
			Utility.PlaySE(SoundNameList.SE.USE_CARD_NG, 0.0f);

			switch ( cardCanNotUseReason )
			{
				// マナの不足を表示
				case CardCannotUseMessageView.Source.MANA_SHOTTAGE:
					CreateCannotUseMessage(InputChecker.GetTouchPositionOffset(Vector3.zero), CardCannotUseMessageView.Source.MANA_SHOTTAGE);
					break;

				// カードが使用条件を満たしていない際のメッセージ出し
				case CardCannotUseMessageView.Source.US_NO_UNIT_IN_RANGE:
					CreateCannotUseMessage(InputChecker.GetTouchPositionOffset(Vector3.zero), CardCannotUseMessageView.Source.US_NO_UNIT_IN_RANGE);
					break;

				case CardCannotUseMessageView.Source.NONE:
					break;

			}

			DeselectCard();
		}

		//フッターにキャッチしたカードを放したとき
		private void ReleaseOnFooter()
		{
			// The card view goes back to its slot but stays selected, unless one of the cases
			// below drops it.
			m_selectCardView.ReturnSelfPosition();

			//既に選択されているなら解除
			if (m_sameCardTap)
			{
				//タッチが一定以上なら移動とみなす
				if (m_dragTime < 0.2f)
				{
					//押してない
					DeselectCard();
					m_sameCardTap = false;
				}
			}
			else if (m_dragOnField)
			{
				//起こる前に解除
				DeselectCard();
			}
		}
		/// <summary>
		/// カードを使用できなかったことをメッセージを表示して知らせる
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="source"></param>
		private void CreateCannotUseMessage( Vector3 pos, CardCannotUseMessageView.Source source )
		{
			m_cannotUseMessageObj.StartTween(pos, source);
		}

		private void ShowPickCardInfo(InGameController igc, Card selectCard, bool force = false)
		{
			// The info panel only opens when the player's card-info option is on, while
			// HidePickCardInfo hides it regardless.
			if(OptionSettings.Data.m_cardInfoVisible)
				igc.viewManager.detailView.Show(selectCard, force);
		}

		private void HidePickCardInfo(InGameController igc)
		{
			igc.viewManager.detailView.Hide();
		}

		/// <summary>
		/// カードが選択されているか
		/// </summary>
		/// <returns></returns>
		public bool IsSelectCard()
		{
			// Same test as IsCardSelecting.
			if(m_selectCardView != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 選択している予測ユニットを取得
		/// </summary>
		public PreviewUnits GetSelectPreviewUnit()
		{
			// Returns null whenever no card is held, even if a preview object is still referenced.
			if (m_selectCardView != null)
			{
				return m_previewUnits;
			}

			return null;
		}
	}
}
