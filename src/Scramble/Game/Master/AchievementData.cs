/*
 * Records one earned achievement with its trophy ID, keyed by achievement_id.
 */
namespace Scramble.Game.Master
{
	using System;
	using UnityEngine;
	
	/// <summary>実績情報</summary>
	[System.Serializable]
	public class AchievementData : AbstractData
	{
		/// <summary>実績ＩＤ</summary>
		[SerializeField]
		public string achievement_id;

		/// <summary>ゲットした実績IDの称号種類ID</summary>
		[SerializeField]
		public int trophy_id;

		/// <summary> コンストラクタ</summary>
		public AchievementData()
		{
		}


		/// <summary>プライマリーキー</summary>
		public override string PrimaryKey
		{
			// Two entries with the same achievement_id collapse into one when set into a list.
			get { return achievement_id; }
		}


		/// <summary>等価比較をとる</summary>
		public override bool IsMatch( string searchObject, object obj )
		{
			// Every query matches, so IsMatch-based searches return entries regardless of the
			// option.
			return true;
		}
	}
}
