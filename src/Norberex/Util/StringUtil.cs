using System;
using System.Text;

namespace Norberex.Util
{
	/// <summary>
	/// 文字列関連のUtilityクラス
	/// </summary>
	public static class StringUtil
	{
		#region Public Method

		/// <summary>
		/// UTF8文字列をByte配列に変換する

		/// </summary>
		/// <param name="utf8">配列に変換する元となる文字列</param>
		/// <returns>byte配列に変換されたUTF8文字列</returns>
		public static byte[] Utf8ToArray( this string utf8 )
		{
			// No BOM is written; a null string throws ArgumentNullException.
			return Encoding.UTF8.GetBytes( utf8 );
		}

		/// <summary>
		/// UTF8にエンコードされたバイト配列を文字列に変換して返す
		/// </summary>
		/// <param name="data">UTF8エンコードされたバイト列</param>
		/// <returns>UTF-8に変換された文字列</returns>
		public static string ArrayToUtf8( this byte[] data )
		{
			// Only the UTF-8 BOM is stripped, e.g. EF BB BF 41 decodes to "A"; other BOMs stay in
			// the text.
			if( IsUtfBOM( data ) == true )
			{
				//BOMがある場合BOMを無視して返す
				//ignore BOM
				data = ByteUtil.SubBytes( data, 3, -1 );
			}

			return Encoding.UTF8.GetString( data );
		}

		/// <summary>
		/// UTFエンコードBOM付きファイル判定時
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static bool IsUtfBOM(this byte[] data)
		{
			// Null or fewer than three bytes counts as no BOM.
			if( data == null )
			{
				return false;
			}
			if( data.Length < 3)
			{
				return false;
			}

			return ( data[ 0 ] == 0xEF && data[ 1 ] == 0xBB && data[ 2 ] == 0xBF ); //3Byte UTF-8 BOM    //http://ja.wikipedia.org/wiki/%E3%83%90%E3%82%A4%E3%83%88%E3%83%BB%E3%82%AA%E3%83%BC%E3%83%80%E3%83%BC%E3%83%BB%E3%83%9E%E3%83%BC%E3%82%AF
		}

		/// <summary>
		/// 文字列をAscii(ANSI)エンコードされたByte配列に変換して返す

		/// </summary>
		/// <param name="ascii"></param>
		/// <returns></returns>
		public static byte[] AsciiToArray( this string ascii )
		{
			// Characters outside 7-bit ASCII become '?' bytes, so the round trip is lossy.
			return Encoding.ASCII.GetBytes( ascii );
		}

		/// <summary>
		/// Ascii(ANSI)エンコードされているByte配列を文字列に変換して返す
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string ArrayToAscii( this byte[] data )
		{
			return Encoding.ASCII.GetString( data );
		}

		/// <summary>
		/// Base64文字列に変換
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string ToBase64String( this byte[] data )
		{
			return Convert.ToBase64String( data );
		}

		/// <summary>
		/// ファイル名等に使用できるBase64文字列に変換
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string ToBase64ForFileString( this byte[] data )
		{
			//ファイルに使用できない文字を別の記号に変更
			string returnString = Convert.ToBase64String( data );
			// '+' and '/' become '-' and '_'; '=' padding is kept, e.g. bytes FB FF give "-_8=".
			returnString = returnString.Replace('+', '-');	// + -> -
			returnString = returnString.Replace('/', '_');	// / -> _
			return returnString;
		}

		/// <summary>
		/// Base64文字列をByte配列に変換
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static byte[] FromBase64String( this string data )
		{
			return Convert.FromBase64String( data );
		}

		/// <summary>
		/// ファイル名等に使用できるBase64文字列をByte配列に変換
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static byte[] FromBase64ForFileString(this string data)
		{
			//別記号に変更されたファイルに使用できない記号を元に戻す
			string fixData = data.Replace('_', '/'); // _ -> /
			// Undoes the swap; padding must still be present, or FromBase64String throws
			// FormatException.
			fixData = fixData.Replace('-', '+');	// - -> +

			return Convert.FromBase64String(fixData);
		}


		/// <summary>
		/// 改行コード(CRCR/CR/LF)分割
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string[] SplitNewLineCode(this string data)
		{
			string tex = data;

			//CRLF
			if( tex.Contains("\r\n") )
			{
				// CRLF is folded first so it counts as one break, not two.
				tex = tex.Replace( "\r\n", "\n" );
			}
			//CR
			if( tex.Contains( "\r" ) )
			{
				tex = tex.Replace( "\r", "\n" );
			}

			// A trailing newline yields a final empty element, e.g. "a\nb\n" gives three items.
			return tex.Split('\n');
		}

		#endregion
	}
}
