/*
 * Models the river across the middle of the board in fixed-point coordinates. The river is a
 * horizontal band with |y| below halfWidth, crossed by bridges at x = +2 and x = -2. Initialize
 * reads widths and speed-down rates from master data, builds three river hit rects, and, except on
 * FROZEN stages, adds the two bridges. Each bridge also spawns neutral collision units along its
 * edges. Position queries classify a point as ground, bridge or one of the river lanes. A freeze
 * timer and a melt timer, counted down in UpDate, switch the river between walkable and blocking
 * and drive the stage animator's "frozen" flag.
 */
using System.Collections.Generic;
using Scramble.InGame.Collision;
using PRIVAVO.Unity.FixedPoint;
using UnityEngine;
using Scramble.InGame.Model;
using Scramble.Game.Master;

namespace Scramble.InGame
{
		namespace Model
		{
				using Controller;

				public class River
				{
						/// <summary>
						/// Size of m_riverRect; IsHit walks exactly this many rects.
						/// </summary>
						private const int riverRectNum = 3;

						public enum Area
						{
								HOME_RIGHT,
								HOME_CENTER,
								HOME_LEFT,
								HOME_RIGHT_BRIDGE,
								HOME_LEFT_BRIDGE,
								GROUND_HOME,
								GROUND_VISITOR
						}

						private FFloat32 m_halfWidth;
						private FFloat32 m_bridgeHalfWidth;
						/// <summary>
						/// Static, so the rates read by the most recent Initialize are shared by
						/// every River instance.
						/// </summary>
						public static FFloat32 moveSpeedDownRate;
						public static FFloat32 attackSpeedDownRate;
						/// <summary>
						/// Holds the right bridge (x = 2) at index 0 and the left bridge (x = -2)
						/// at index 1, in the order Initialize adds them. GetRiverArea and
						/// GetLockOnLaneType rely on that order. The list is empty on FROZEN
						/// stages.
						/// </summary>
						private List<Rect2D> m_bridge;
						private Rect2D[] m_riverRect;
						private Animator m_stageAnimator;
						private bool m_isFrozen;
						/// <summary>
						/// Remaining freeze time in milliseconds, lowered by
						/// TimeManager.RESOLUTION_MSEC per UpDate. It is 0 when no timed freeze is
						/// running.
						/// </summary>
						private int m_frozenTime;
						private bool m_isMelt;
						private int m_meltTime;

						public River ()
						{
						}

						public FFloat32 halfWidth
						{
								get {
										return m_halfWidth;
								}
								set {
										m_halfWidth = value;
								}
						}

						public List<Rect2D> bridge
						{
								get {
										return m_bridge;
								}
						}

						/// <summary>
						/// Returns false while the river is frozen, so a frozen river counts as
						/// ground unless ignoreFrozen is set. Otherwise only the three HOME_RIGHT,
						/// HOME_CENTER and HOME_LEFT lanes count as river.
						/// </summary>
						public bool IsInRiver (F32Vector2 pos, FFloat32 bias = default(FFloat32), bool ignoreFrozen = false)
						{
								if (!ignoreFrozen && m_isFrozen) {
										return false;
								}

								Area area = GetRiverArea (pos, bias);

								if (area == Area.GROUND_HOME || area == Area.GROUND_VISITOR || area == Area.HOME_LEFT_BRIDGE || area == Area.HOME_RIGHT_BRIDGE) {
										return false;
								}

								return true;
						}

						public bool isFrozen
						{
								get {
										return m_isFrozen;
								}
						}

						public bool isMelt
						{
								get {
										return m_isMelt;
								}
						}

						/// <summary>
						/// Has no effect on VOLCANO stages. A new freeze never shortens a running
						/// one: freezing for 3000 while 5000 remains keeps 5000.
						/// </summary>
						public void SetFrozen (int time, Board board)
						{
								if (board.stageType == BgSoundSetData.StageType.VOLCANO) {
										return;
								}

								m_isFrozen = true;
								if (m_stageAnimator != null) {
										m_stageAnimator.SetBool ("frozen", true);
								}

								if (m_frozenTime < time) {
										m_frozenTime = time;
								}
						}

						public void SetMelt (int time, Board board)
						{
								// Melting only applies to FROZEN stages, and only when no timed
								// freeze is pending. It changes the animator and m_isMelt, but not
								// m_isFrozen.
								if (board.stageType != BgSoundSetData.StageType.FROZEN) {
										return;
								}

								if (m_frozenTime > 0) {
										return;
								}

								m_isMelt = true;
								if (m_stageAnimator != null) {
										m_stageAnimator.SetBool ("frozen", false);
								}

								if (m_meltTime < time) {
										m_meltTime = time;
								}
						}

						public void UpDate (Board board)
						{
								// At 60 ms per tick, a 3000 ms freeze lasts 50 updates. When the
								// freeze runs out, the river only unfreezes on NONE stages, so on
								// other stage types it stays frozen.
								if (m_frozenTime > 0) {
										m_frozenTime -= TimeManager.RESOLUTION_MSEC;
										if (m_frozenTime <= 0) {
												m_frozenTime = 0;

												if (board.stageType == BgSoundSetData.StageType.NONE) {
														m_isFrozen = false;
														if (m_stageAnimator != null) {
																m_stageAnimator.SetBool ("frozen", false);
														}
												}
										}
								}

								// When the melt runs out on a FROZEN stage, the animator goes back
								// to showing ice.
								if (m_isMelt) {
										m_meltTime -= TimeManager.RESOLUTION_MSEC;
										if (m_meltTime <= 0) {
												m_isMelt = false;
												m_meltTime = 0;

												if (board.stageType == BgSoundSetData.StageType.FROZEN) {
														if (m_stageAnimator != null) {
																m_stageAnimator.SetBool ("frozen", true);
														}
												}
										}
								}
						}

						/// <summary>
						/// bias widens the band on both sides. For example, with halfWidth 1 and
						/// bias 0.5, y = 1.2 still counts as river. Inside the band, bridges are
						/// checked first. Lanes are then split at the bridge centres: x above 2 is
						/// HOME_RIGHT, x below -2 is HOME_LEFT, and anything between is
						/// HOME_CENTER. Outside the band, the sign of y picks the home or visitor
						/// ground.
						/// </summary>
						public Area GetRiverArea (F32Vector2 pos, FFloat32 bias = default(FFloat32))
						{
								if (pos.y < m_halfWidth + bias && pos.y > -m_halfWidth - bias) {
										if (IsOnBridge (pos)) {
												// A point exactly at x = 0 counts as the right
												// bridge.
												if (pos.x < 0) {
														return Area.HOME_LEFT_BRIDGE;
												}
												return Area.HOME_RIGHT_BRIDGE;
										}
										// Stops the m_bridge[0] and m_bridge[1] lookups below from
										// running on the empty bridge list of a FROZEN stage.
										if (IsNoBridge ()) {
												return Area.HOME_CENTER;
										}
										if (m_bridge [0].center.x < pos.x) {
												return Area.HOME_RIGHT;
										}
										if (m_bridge [1].center.x > pos.x) {
												return Area.HOME_LEFT;
										}
													
										return Area.HOME_CENTER;
								} else {
										if (pos.y < 0) {
												return Area.GROUND_HOME;
										}
										return Area.GROUND_VISITOR;
								}
						}

						//橋の上にいるか
						public bool IsOnBridge (F32Vector2 pos)
						{
								foreach (Rect2D b in m_bridge) {
										if (b.IsHit (pos)) {
												return true;
										}
								}
								return false;
						}

						/// <summary>
						/// True when the point lies in the river band widened by jumpWidth and on
						/// no bridge, so ground near the banks counts as well.
						/// </summary>
						public bool IsJump (F32Vector2 pos, FFloat32 jumpWidth)
						{
								if (pos.y < m_halfWidth + jumpWidth && pos.y > -m_halfWidth - jumpWidth) {
										foreach (Rect2D r in m_bridge) {
												if (r.IsHit (pos)) {
														return false;
												}
										}
										return true;
								}
								return false;
						}

						/// <summary>
						/// Tests the collider against the three fixed river rects built in
						/// Initialize. Bridges are not checked here.
						/// </summary>
						public bool IsHit (Area2DInterface coll)
						{
								for (int i = 0; i < riverRectNum; ++i) {
										if (m_riverRect [i].IsHit (coll)) {
												return true;
										}
								}
								return false;
						}


						/// <summary>
						/// Must run before any position query, since m_bridge and m_riverRect are
						/// created here.
						/// </summary>
						public void Initialize (InGameController controller)
						{
								var riverWidth = new FFloat32 (ConstantMasterData.GetFloat ("ingame_river_width"));
								var bridgeWidth = new FFloat32 (ConstantMasterData.GetFloat ("ingame_bridge_width"));
								m_bridgeHalfWidth = bridgeWidth / 2;

								moveSpeedDownRate = new FFloat32 (ConstantMasterData.GetFloat ("ingame_river_move_speed_down_rate"));
								attackSpeedDownRate = new FFloat32 (ConstantMasterData.GetFloat ("ingame_river_attack_speed_down_rate"));

								if (controller.viewManager.stageObject != null) {
										m_stageAnimator = controller.viewManager.stageObject.GetComponent<Animator> ();
								}

								// These rects use the river half width read from master data.
								m_halfWidth = riverWidth / 2;
								// The three rects come from the bridge offsets ±2 and
								// m_bridgeHalfWidth, so that each one covers a stretch of river
								// beside or between the bridges.
								m_riverRect = new Rect2D[riverRectNum];
								var pos = new F32Vector2 (new FFloat32 (-3), m_halfWidth);
								var size = new F32Vector2 (-2 - m_bridgeHalfWidth, -m_halfWidth);
								var tmp = new Rect2D (pos, size);
								m_riverRect [0] = tmp;

								pos = new F32Vector2 (-2 + m_bridgeHalfWidth, m_halfWidth);
								size = new F32Vector2 (2 - m_bridgeHalfWidth, -m_halfWidth);
								tmp = new Rect2D (pos, size);
								m_riverRect [1] = tmp;

								pos = new F32Vector2 (2 + m_bridgeHalfWidth, m_halfWidth);
								size = new F32Vector2 (new FFloat32 (3), -m_halfWidth);
								tmp = new Rect2D (pos, size);
								m_riverRect [2] = tmp;

								m_halfWidth = riverWidth / 2;
								m_bridge = new List<Rect2D> ();
								m_isFrozen = false;
								m_isMelt = false;
								m_frozenTime = 0;
								m_meltTime = 0;

								// FROZEN stages start frozen and return before any bridge is
								// built, leaving IsNoBridge true for the whole match.
								if (controller.bgSoundSetRecord.GetStageType () == BgSoundSetData.StageType.FROZEN) {
										m_isFrozen = true;
										if (m_stageAnimator != null) {
												m_stageAnimator.SetBool ("frozen", true);
										}
										return;
								}

								// The right bridge is added first, which gives the index order
								// that GetRiverArea and GetLockOnLaneType depend on.
								CreateBridgeCollision (new F32Vector2 (2.0f, 0.0f), riverWidth, bridgeWidth, controller);
								CreateBridgeCollision (new F32Vector2 (-2.0f, 0.0f), riverWidth, bridgeWidth, controller);
						}


						/// <summary>
						/// Records the bridge rect and lines each long side of the bridge with 12
						/// neutral units that have collision. Units are spawned at x ± half the
						/// bridge width and step down from the top bank by riverWidth / 12. With
						/// riverWidth 3, the y values are 1.5, 1.25, and so on down to -1.25.
						/// </summary>
						private void CreateBridgeCollision (F32Vector2 position, FFloat32 riverWidth, FFloat32 bridgeWidth, InGameController controller)
						{
								m_bridge.Add (new Rect2D (position, bridgeWidth, riverWidth));

								var id = 960001;
								var arg = new UnitArgBase ();
								var level = new FFloat32 ();
								var priority = new FFloat32 (0.01f);
								FFloat32 halfBridgeWidth = bridgeWidth / 2;
								FFloat32 halfRiverWidth = riverWidth / 2;
								var y = new FFloat32 (position.y + halfRiverWidth);
								var x = new FFloat32 (position.x + halfBridgeWidth);
								var x2 = new FFloat32 (position.x - halfBridgeWidth);
								var setWidth = riverWidth / 12;


								for (int i = 0; i < 12; i++) {
										// The 2D y coordinate becomes the z axis of the 3D spawn
										// position.
										F32Vector3 setPos = new F32Vector3 (x, FFloat32.kZero, y - setWidth * i);
										Unit unit = controller.spawner.Spawn (
												controller.board.neutralPool,
												setPos,
												Player.ConnectionType.NEUTRAL,
												id,
												level,
												arg,
												controller,
												Player.ConnectionType.NONE);
										unit.unitBody.SetCollision (priority);
								}

								for (int i = 0; i < 12; i++) {
										F32Vector3 setPos = new F32Vector3 (x2, FFloat32.kZero, y - setWidth * i);
										Unit unit = controller.spawner.Spawn (
												controller.board.neutralPool,
												setPos,
												Player.ConnectionType.NEUTRAL,
												id,
												level,
												arg,
												controller,
												Player.ConnectionType.NONE);
										unit.unitBody.SetCollision (priority);
								}
						}

						/// <summary>
						/// Unlike GetRiverArea, this method splits lanes at the inner bridge edges
						/// rather than the bridge centres. With bridges at ±2 and a half width of
						/// 0.5, x = 1.6 is already HomeRight, because it is greater than 1.5.
						/// </summary>
						public UnitAttackBase.LockOnLaneType GetLockOnLaneType (F32Vector2 pos)
						{
								if (IsNoBridge ()) {
										return UnitAttackBase.LockOnLaneType.HomeCenter;
								}
								if (m_bridge [0].center.x - m_bridgeHalfWidth < pos.x) {
										return UnitAttackBase.LockOnLaneType.HomeRight;
								}
								if (m_bridge [1].center.x + m_bridgeHalfWidth > pos.x) {
										return UnitAttackBase.LockOnLaneType.HomeLeft;
								}
								return UnitAttackBase.LockOnLaneType.HomeCenter;
						}

						public bool IsNoBridge ()
						{
								return m_bridge.Count == 0;
						}
				}
		}
}
