/*
 * Maps character stage positions between names, ids, world positions, Y rotations and
 * left/right/front/out categories. Ids 1–4 are the back row at z 1.25 and ids 5–8 the front row at
 * z 0. Within each row the order is outer left, left, right, outer right, and id 9 is the centre.
 * Numeric strings are accepted as ids directly, and GetLineChangedPositionId moves a position
 * between rows while keeping its side.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Scramble.Game.TalkEngine.Const
{
	public class ActorPosition
	{
		const int CH_OUT_L_B = 1;
		const int CH_L_B = 2;
		const int CH_R_B = 3;
		const int CH_OUT_R_B = 4;
		
		const int CH_OUT_L_F = 5;
		const int CH_L_F = 6;
		const int CH_R_F = 7;
		const int CH_OUT_R_F = 8;
		
		const int CH_CENTER = 9;
		
		/// <summary>
		/// Built on first access and reused afterwards.
		/// </summary>
		static Dictionary<string, int> m_positionNameListBuffer = null;
		static private Dictionary<string, int> PositionNameList {
			get {
				if (m_positionNameListBuffer == null) {
					m_positionNameListBuffer = new Dictionary<string, int> ();
					m_positionNameListBuffer ["CH_OUT_L_B"] = CH_OUT_L_B;
					m_positionNameListBuffer ["CH_L_B"] = CH_L_B;
					m_positionNameListBuffer ["CH_R_B"] = CH_R_B;
					m_positionNameListBuffer ["CH_OUT_R_B"] = CH_OUT_R_B;
					m_positionNameListBuffer ["CH_OUT_L_F"] = CH_OUT_L_F;
					m_positionNameListBuffer ["CH_L_F"] = CH_L_F;
					m_positionNameListBuffer ["CH_R_F"] = CH_R_F;
					m_positionNameListBuffer ["CH_OUT_R_F"] = CH_OUT_R_F;
					m_positionNameListBuffer ["CH_CENTER"] = CH_CENTER;
				}
				return m_positionNameListBuffer;
			}
		}
		
		
		/// <summary>
		/// Indexed directly by position id. Index 0 is a zero vector that no named position uses.
		/// </summary>
		static Vector3 [] m_PositionListBuffer;
		static Vector3 [] PositionList {
			get {
				if(m_PositionListBuffer == null) {
					m_PositionListBuffer = new Vector3 [] {
						Vector3.zero,
						new Vector3 (-2.0f, 0.0f, 1.25f),
						new Vector3 (-0.2f, 0.0f, 1.25f),
						new Vector3 ( 0.2f, 0.0f, 1.25f),
						new Vector3 ( 2.0f, 0.0f, 1.25f),

						new Vector3 (-2.0f, 0.0f, 0.0f),
						new Vector3 (-0.2f, 0.0f, 0.0f),
						new Vector3 ( 0.2f, 0.0f, 0.0f),
						new Vector3 ( 2.0f, 0.0f, 0.0f),

						new Vector3 ( 0.0f, 0.0f, 0.0f)
					};
				}
				return m_PositionListBuffer;
			}
		}
		
		public ActorPosition ()
		{
		}
		
		/// <summary>
		/// A numeric string is returned unchecked, so "12" gives 12, which GetPosition cannot
		/// index. An unknown name gives -1.
		/// </summary>
		public static int GetPositionId (string positionName)
		{
			int num;
			if (Int32.TryParse(positionName, out num)) {
				return num;
			}
			if (!PositionNameList.ContainsKey(positionName)) {
				return -1;
			}
			return PositionNameList [positionName];
		}
		
		/// <summary>
		/// positionId must be between 0 and 9; -1 or 10 throws IndexOutOfRangeException.
		/// </summary>
		public static  Vector3 GetPosition (int positionId)
		{
			return PositionList [positionId];
		}

		/// <summary>
		/// Left ids get Y 165 and right ids get Y 180. The centre, 0 and any other id get 170.
		/// </summary>
		public static Vector3 GetRotation(int positionId)
		{
			float y = 170.0f;
			if (IsLeft (positionId))	{
				y = 165.0f;
			}
			if (IsRight (positionId)) {
				y = 180.0f;
			}

			return new Vector3 (0.0f, y, 0.0f);
		}

		public static bool IsFront (int positionId)
		{
			// Every id of 5 or more counts as front, so the centre (9) is front and 0 or -1 is
			// back.
			return CH_OUT_L_F <= positionId;
		}
		
		public static bool IsBack (int positionId)
		{
			return !IsFront (positionId);
		}

		public static bool IsLeft (int positionId)
		{
			switch (positionId) {
			case CH_OUT_L_B:
			case CH_L_B:
			
			case CH_OUT_L_F:
			case CH_L_F:
				return true;
			}
			return false;
		}

		public static bool IsRight (int positionId)
		{
			switch (positionId) {
			case CH_R_B:
			case CH_OUT_R_B:
			
			case CH_R_F:
			case CH_OUT_R_F:
				return true;
			}
			return false;
		}

		public static bool IsCenter (int positionId)
		{
			if (positionId == CH_CENTER) {
				return true;
			}
			return false;
		}

		public static bool IsOut (int positionId)
		{
			// Any id not listed, including 0, -1 and every outer position, counts as out.
			switch (positionId) {
			case CH_L_B:
			case CH_R_B:
			case CH_L_F:
			case CH_R_F:
				return false;

			case CH_CENTER:
				return false;
			}
			return true;
		}

		/// <summary>
		/// Swaps back and front while keeping the side, for example 2 becomes 6 and 8 becomes 4.
		/// The centre and unknown ids come back unchanged.
		/// </summary>
		public static int GetLineChangedPositionId (int positionId)
		{
			switch (positionId) {
			case CH_L_B:
				return CH_L_F;
				
			case CH_L_F:
				return CH_L_B;
				
			case CH_R_B:
				return CH_R_F;
				
			case CH_R_F:
				return CH_R_B;
				
			case CH_OUT_L_B:
				return CH_OUT_L_F;
				
			case CH_OUT_L_F:
				return CH_OUT_L_B;
				
			case CH_OUT_R_B:
				return CH_OUT_R_F;
				
			case CH_OUT_R_F:
				return CH_OUT_R_B;
			}
			return positionId;
		}
	}
}
