/*
 * Marker is a plain set over a Dictionary. ConcurrentMarker checks and marks in one step: the
 * first Marked call for a key returns false and records it, and later calls return true.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Melvibex.PCLController
{
	public class Marker<T>
	{
		Dictionary<T, bool> table = new Dictionary<T, bool> ();

		public bool Marked (T key) {
			return table.ContainsKey (key);
		}

		public void Mark (T key) {
			table[key] = true;
		}

		public void Clear () {
			table.Clear ();
		}
	}

	public class ConcurrentMarker<T>
	{
		ConcurrentDictionary<T, bool> table = new ConcurrentDictionary<T, bool> ();

		public bool Marked (T key) {
			return !table.TryAdd (key, true);
		}
	}
}
