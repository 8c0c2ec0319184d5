// Stands in for Photon's ExitGames.Client.Photon.Hashtable: a Dictionary<object, object> whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }

		internal Hashtable(IDictionary<object, object> other) : base(other) { }

		public new object this[object key]
		{
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}
	}
}
