/*
 * Icon master row holding the icon's name, description, image name and guild chat image name, read
 * from ServerDataPool's IconMasterData list. GetMaster finds one row by id and GetMasterAll
 * returns every row.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
	/// <summary>
	/// アイコンマスタ
	/// </summary>
	[Serializable]
	public class IconMasterData : AbstractData
	{
		[SerializeField]
		public int id;
		[SerializeField]
		public string name;
		[SerializeField]
		public string image_name;
		[SerializeField]
		public string description;
		[SerializeField]
		public string guild_chat_image_name;

		/// <summary>
		/// 一意を表すキー文字列を返します。
		/// </summary>
		/// <value></value>
		public override string PrimaryKey
		{
			get
			{
				return id.ToString();
			}
		}

		/// <summary>
		/// 一意を表すキーを指定したオブジェクトと比較します。
		/// </summary>
		/// <param name="searchObject"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool IsMatch(string searchObject, object obj)
		{

			switch (searchObject)
			{
				case "id":
					// obj must be a string such as "12", compared with the id's decimal form; a
					// boxed int makes the cast throw.
					return ((string)obj == this.PrimaryKey);
				default:
					return false;
			}
		}

		/// <summary>
		/// 主キーを指定して、マスターデータを取得する
		/// </summary>
		/// <param name="primaryKey"></param>
		/// <returns></returns>
		public static IconMasterData GetMaster(int primaryKey)
		{
			IconMasterData rt = null;
			
			// The id is passed as a string, the form PrimaryKey produces; the as cast gives null
			// when the found item is not an IconMasterData.
			rt = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.IconMasterData).Search(primaryKey.ToString()) as IconMasterData;

			return rt;
		}
		
		/// <summary>
		/// 全件取得
		/// </summary>
		/// <returns></returns>
		public static IconMasterData[] GetMasterAll()
		{
			IconMasterData[] rt = null;
			
			rt = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.IconMasterData).GetDataAll<IconMasterData>();

			return rt;
		}
		
	}

	
}
