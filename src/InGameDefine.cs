/*
 * Holds tunable in-game values as a ScriptableObject asset: the easing curve, duration and depth
 * of a forced sinking motion, and the upper bound for a randomized barrier delay.
 */
using UnityEngine;

public class InGameDefine : ScriptableObject
{

    [SerializeField]
    public iTween.EaseType forceDeadSinkEaseType = iTween.EaseType.easeOutCubic;

    [SerializeField]
    public float forceDeadSinkTime = 3.5f; // なぞの５秒 ザッピング お疲れさまの時間　＋　その差1.5秒
    [SerializeField]
    public float forceDeadSinkLength = 1.5f; // 今回の強制撃墜は一気に沈む

    [SerializeField]
    public float barrierDelayRandomMax = 0.1f;   // flayerとかがまとめて出たときに順番に出てくるようにする
}
