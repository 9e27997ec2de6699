/*
 * Builds a key/value list from alternating key and value arguments and copies it into a Hashtable.
 */
using System.Collections;
using System.Collections.Generic;

namespace Valvador.Http
{
	public class KeyValueList : List<KeyValuePair<string, object>>
	{
		public KeyValueList(params object[] keysAndValues)
		{
			// A trailing unpaired argument is dropped, and a key that is not a string makes the
			// cast throw.
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
			{
				Add(new KeyValuePair<string, object>((string)keysAndValues[i], keysAndValues[i + 1]));
			}
		}

		public Hashtable ToHashtable()
		{
			Hashtable table = new Hashtable();
			foreach (KeyValuePair<string, object> pair in this)
			{
				table[pair.Key] = pair.Value;
			}
			return table;
		}
	}
}
