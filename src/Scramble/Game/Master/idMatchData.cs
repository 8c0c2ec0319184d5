/*
 * Base type keyed by integer id. The key is id as text, and matching supports only the "id" search
 * key; any other key returns false.
 */
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class IdMatchData : AbstractData
	{
		public int id;

		public override string PrimaryKey
		{
			get{
				return id.ToString ();
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			bool _result = false;
			switch (searchObject) {
			case "id":
				// obj is unboxed as int, so a non-int value throws here.
				_result = ((int)obj == this.id) ? true : false;
				break;
			}
			return _result;
		}
	}

}
