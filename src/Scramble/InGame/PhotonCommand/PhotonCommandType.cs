/*
 * Links command payloads to their wrapper classes. Slot 0 of every payload holds a CommandType
 * value, and each To* extension wraps an int array in the matching class without checking its type
 * or length.
 */
using UnityEngine;

namespace Scramble.InGame.PhotonCommand
{
	public static class PhotonCommandType
	{
		public static PhotonCommandType.CommandType GetPhotonCommandType(this int[] data)
		{
			// Throws IndexOutOfRangeException on an empty array; OnRecievePhotonCommand rejects
			// empty payloads before calling it.
			return (PhotonCommandType.CommandType)data[0];
		}

		public static ReadyToStart ToReadyToStart(this int[] data)
		{
			return new ReadyToStart( data );
		}

		public static ReadyToFadeIn ToReadyToFadeIn(this int[] data)
		{
			return new ReadyToFadeIn( data );
		}

		public static UseCard ToUseCard(this int[] data)
		{
			return new UseCard( data );
		}

		public static UseUs ToUseUs(this int[] data)
		{
			return new UseUs( data );
		}

		public static GetServerTime ToGetServerTime(this int[] data)
		{
			return new GetServerTime( data );
		}

		public static GetCommand ToGetCommand(this int[] data)
		{
			return new GetCommand( data );
		}

		public static Emotion ToEmotion(this int[] data)
		{
			return new Emotion( data );
		}

		public static SelectDeck ToSelectDeck(this int[] data)
		{
			return new SelectDeck( data );
		}

		public static EndBattle ToEndBattle(this int[] data) {
			return new EndBattle(data);
		}

		/// <summary>
		/// These values travel in slot 0 and as event codes, so both ends must use the same
		/// numbers.
		/// </summary>
		public enum CommandType
		{
			ReadyToStart = 1,
			UseCard = 2,
			UseUs = 3,
			GetServerTime = 4,
			GetCommand = 5,
			Emotion = 6,
			SelectDeck = 7,
			ReadyToFadeIn = 8,
			EndBattle = 9,
		}
	}
}
