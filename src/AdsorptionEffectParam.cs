/*
 * Moves one spawned particle from a start point to a target in its parent's local space and
 * destroys it after a fixed time. Init stores the settings and must run before Play. Play starts
 * two independent coroutines: PlayIE and DeleteIE. PlayIE waits a start delay, draws random
 * sideways swings, and each frame sets localPosition to the start plus a path offset chosen by the
 * move type. DeleteIE destroys the object once m_deleteTime has passed since Play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 吸入エフェクトのパラメーターノード
/// </summary>
public class AdsorptionEffectParam : MonoBehaviour {
	// 移動用カーブ X
	private AnimationCurve m_curveX;

	// 移動用カーブ Y
	private AnimationCurve m_curveY;

	//XYの移動変動
	private Vector2 m_xyMoveOffset_Min;
	private Vector2 m_xyMoveOffset_Max;
	//移動距離が変動値非満の場合強制的に変動値
	private Vector2 m_xyMoveMaxOffsetMinRadius;
	//移動のスタイル
	private AdsorptionEffectMoveType m_moveType;

	// 開始位置
	private Vector3 m_fromPosition;
	
	// 終了位置
	private Vector3 m_toPosition;

	// ランダム
	private float m_randamArea;

	// 持続時間
	private float m_duration;

	// 移動時間
	private float m_moveTime;

	// 削除までの時間
	private float m_deleteTime;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="fromPosition">開始</param>
	/// <param name="toPosition">終了</param>
	/// <param name="curveX">X座標の移動カーブ</param>
	/// <param name="curveY">Y座標の移動カーブ</param>
	/// <param name="xyMoveOffsetMin">XY変動最小</param>
	/// <param name="xyMoveOffsetMax">XY変動最大</param>
	/// <param name="xyMoveOffsetMinRadius">XY変動最小値</param>
	/// <param name="moveType">移動のスタイル</param>
	/// <param name="randamArea">ランダム時の値</param>
	/// <param name="duration">持続時間</param>
	/// <param name="moveTime">移動時間</param>
	/// <param name="deleteTime">削除時間</param>
	public void Init(Vector3 fromPosition , Vector3 toPosition , 
	                 AnimationCurve curveX , AnimationCurve curveY , 
	                 Vector2 xyMoveOffsetMin , Vector2 xyMoveOffsetMax , 
					 Vector2 xyMoveMaxOffsetMinRadius,
	                 AdsorptionEffectMoveType moveType,
	                 float randamArea , float duration , float moveTime , float deleteTime) {
		m_curveX = curveX;
		m_curveY = curveY;
		
		m_xyMoveOffset_Min = xyMoveOffsetMin;
		m_xyMoveOffset_Max = xyMoveOffsetMax;

		m_xyMoveMaxOffsetMinRadius = xyMoveMaxOffsetMinRadius;
					
		m_randamArea = randamArea;
		
		m_moveType = moveType;
		
		m_duration = duration;
		m_moveTime = moveTime;
		m_deleteTime = deleteTime;

		m_fromPosition = fromPosition;
		m_toPosition = toPosition;
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play() {
		// Both coroutines start together, so deletion does not wait for the movement to finish.
		StartCoroutine(PlayIE());
		StartCoroutine(DeleteIE());
	}

	/// <summary>
	/// 再生IE
	/// コルーチンでカーブの値を取得して移動
	/// </summary>
	IEnumerator PlayIE() {
		// The start delay, drawn by the manager from its duration range.
		yield return new WaitForSeconds(m_duration);
		
		// All path math works on this relative vector; the start position is added back when the
		// position is written.
		Vector3 moveWorldPosition = m_toPosition - m_fromPosition;
		var distance = moveWorldPosition.magnitude;
		float m_currentTime = 0; //移動用時間
		float m_currentValue = 0; //移動値

		//XYの移動幅計算（指定された距離内でランダムで取得した値）XYを個別で取得
		float xOffset = UnityEngine.Random.Range(m_xyMoveOffset_Min.x, m_xyMoveOffset_Max.x);
		float yOffset = UnityEngine.Random.Range(m_xyMoveOffset_Min.y, m_xyMoveOffset_Max.y);

		// Each swing is pushed out to the minimum magnitude with its sign kept; with radius 100,
		// 40 becomes 100, -40 becomes -100, and exactly 0 becomes -100 because 0 > 0 is false.
		if (Mathf.Abs(xOffset) < m_xyMoveMaxOffsetMinRadius.x)
		{
			xOffset = (xOffset > 0f ? m_xyMoveMaxOffsetMinRadius.x : -m_xyMoveMaxOffsetMinRadius.x);
		}
		if (Mathf.Abs(yOffset) < m_xyMoveMaxOffsetMinRadius.y)
		{
			yOffset = (yOffset > 0f ? m_xyMoveMaxOffsetMinRadius.y : -m_xyMoveMaxOffsetMinRadius.y);
		}

		//Force_Stable用のデータ----------------------
		float Force_Stable_ExParam_bottomTimeY = 0f;
		float Force_Stable_ExParam_gravityY = 0f;
		// With force = 8 × offset, the Force paths' term offset − force·(0.5−t)²·0.5 is 0 at t=0
		// and t=1 and equals the full offset at t=0.5.
		float forceX = (xOffset * 2f) * 4f;
		float forceY = (yOffset* 2f) * 4f;

		switch (m_moveType)
		{
			case AdsorptionEffectMoveType.Force_Stable:
				//移動距離と移動値の比
				float ratio = Mathf.Abs(yOffset / moveWorldPosition.y) + 1f;
				//移動距離ｙ値をyOffsetの値で割ったものが移動距離なので、移動距離は(x相対値1) + (yOffsetの倍数)となる
				float yOffsetAbs = Mathf.Abs(yOffset);
				float distanceYAbs = Mathf.Abs(moveWorldPosition.y);
				// bottomTime is the positive root of d·t² + 2a·t − a = 0, where a=|yOffset| and
				// d=|dy|, and gravity is 2(a+d)/(1−bottomTime)². Example: a=100 and d=300 give
				// t=1/3 and gravity 1800.
				float barToY = distanceYAbs;
				float barX = 2f * yOffsetAbs;
				float barC = -yOffsetAbs;
				//最下点の配置する割合
				Force_Stable_ExParam_bottomTimeY = ((-barX) + Mathf.Sqrt(barX * barX - 4 * barToY * barC)) / (2 * barToY);
				//重力時間算出
				Force_Stable_ExParam_gravityY = Mathf.Abs(2 * (yOffsetAbs + distanceYAbs)) / ((1f - Force_Stable_ExParam_bottomTimeY)* (1f - Force_Stable_ExParam_bottomTimeY));
				break;
		}


		//移動
		while (m_currentValue <= 1f) {
			// Progress is elapsed seconds over m_moveTime, so the last frame can run with a value
			// slightly above 1 before the loop ends.
			m_currentTime += Time.deltaTime;
			m_currentValue = m_currentTime / m_moveTime;

			float scaleX = m_curveX.Evaluate(m_currentValue);
			float scaleY = m_curveY.Evaluate(m_currentValue);

			//現在の位置
			Vector3 currentWorldPos = moveWorldPosition;

			switch(m_moveType) {
				case AdsorptionEffectMoveType.Sin: {
					// sin(scale·π) is 0 where the curve gives 0 or 1, so the swing vanishes at the
					// path ends when the curves run from 0 to 1.
					currentWorldPos.x = moveWorldPosition.x * scaleX + Mathf.Sin(scaleX * Mathf.PI) * xOffset;
					currentWorldPos.y = moveWorldPosition.y * scaleY + Mathf.Sin(scaleY * Mathf.PI) * yOffset;
					break;
				}
				case AdsorptionEffectMoveType.Sin2X: {
					int pow = 2;
					int division = Mathf.FloorToInt(m_currentValue * pow);
					float barLine = Mathf.Pow(0.5f , division);
					// sin(2πt) makes one full wave over the move, and the (1 − t) factor shrinks
					// the swing to 0 at arrival; Sin4X below makes two waves.
					currentWorldPos.x = (moveWorldPosition.x * scaleX) + Mathf.Sin((m_currentValue * Mathf.PI) * pow) * xOffset * (1 - m_currentValue);
					currentWorldPos.y = (moveWorldPosition.y * scaleY) + Mathf.Sin((m_currentValue * Mathf.PI) * pow) * yOffset * (1 - m_currentValue);
					break;
				}
				case AdsorptionEffectMoveType.Sin4X: {
					int pow = 4;
					int division = Mathf.FloorToInt(m_currentValue * pow);
					float barLine = Mathf.Pow(0.5f , division);
					currentWorldPos.x = (moveWorldPosition.x * scaleX) + Mathf.Sin((m_currentValue * Mathf.PI) * pow) * xOffset * (1 - m_currentValue);
					currentWorldPos.y = (moveWorldPosition.y * scaleY) + Mathf.Sin((m_currentValue * Mathf.PI) * pow) * yOffset * (1 - m_currentValue);
					break;
				}
				case AdsorptionEffectMoveType.Force_Simple: {
					// Swing term traced in the force comment above: zero at both ends, full offset
					// at the midpoint.
					float barLine = ((0.5f - m_currentValue) * (0.5f - m_currentValue));
					float addOffsetX = xOffset - ((forceX) * barLine * 0.5f);
					float addOffsetY = yOffset - ((forceY) * barLine * 0.5f);
					currentWorldPos.x = moveWorldPosition.x * scaleX + addOffsetX;
					currentWorldPos.y = moveWorldPosition.y * scaleY + addOffsetY;
					break;
				}
				case AdsorptionEffectMoveType.Force_Stable: {
					//移動量が初期が0の場合、中央部からの発射位置なので計算行わず配置  ※パーティクルの配置は +-どちらからor通常時は+下
					if (moveWorldPosition.y == 0)
					{
						// With no vertical travel, the particle just follows the curves along x.
						currentWorldPos.x = moveWorldPosition.x * scaleX;
						currentWorldPos.y = moveWorldPosition.y * scaleY;
					}
					else
					{
						// yは下地点を作るため必ずマイナスにする。
						if (yOffset >= 0)
							yOffset = 0;

						// Continuing the example with yOffset −100 and dy +300: the y term is −100
						// at t=1/3, and at t=1 it is 0.5·(2/3)²·1800 − 100 = 300, which matches
						// dy.
						float yMargin = ((0.5f - m_currentValue) * (0.5f - m_currentValue));
						float gravityY = 0.5f * (m_currentValue - Force_Stable_ExParam_bottomTimeY) * (m_currentValue - Force_Stable_ExParam_bottomTimeY);

						//移動比算出
						float ratioX = moveWorldPosition.magnitude == 0 ? 0: moveWorldPosition.x / moveWorldPosition.magnitude;
						float ratioY = moveWorldPosition.magnitude == 0 ? 0 : moveWorldPosition.y / moveWorldPosition.magnitude;

						float angleX = xOffset - ((forceX) * yMargin * 0.5f);
						float resultAngleX = angleX * ratioY;
						float resultAngleY = (gravityY * Force_Stable_ExParam_gravityY) + yOffset;

						// x here uses linear progress, not the X curve.
						currentWorldPos.x = (moveWorldPosition.x * m_currentValue) + resultAngleX;
						// The y term is built for upward travel and negated when the target lies
						// below.
						currentWorldPos.y = moveWorldPosition.y > 0 ? resultAngleY : -resultAngleY;
					}
					break;
				}
				default: {
					currentWorldPos.x = moveWorldPosition.x * scaleX;
					currentWorldPos.y = moveWorldPosition.y * scaleY;
					break;
				}
			}

			// Written as localPosition, so the path is in the parent's space, matching how the
			// manager placed the start.
			transform.localPosition = m_fromPosition + currentWorldPos;

			yield return null;
		}
		
		yield return null;
	}

	/// <summary>
	/// 削除IE
	/// </summary>
	public IEnumerator DeleteIE() {
		yield return new WaitForSeconds(m_deleteTime);
		
		// Fires m_deleteTime after Play whether or not the particle has arrived.
		Destroy(gameObject);
	}
}
