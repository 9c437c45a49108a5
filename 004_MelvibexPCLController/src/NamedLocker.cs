/*
 * Try-locks per key. TryEnter succeeds only while the key is absent, and Exit removes the key so
 * the next TryEnter can succeed. Nothing waits.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Melvibex.PCLController
{
	public class NamedLocker<T>
	{
		ConcurrentDictionary<T, int> lockTable = new ConcurrentDictionary<T, int> ();

		public bool TryEnter (T name)
		{
			return lockTable.TryAdd (name, 0);
		}

		public void Exit (T name)
		{
			int dummy;
			lockTable.TryRemove (name, out dummy);
		}
	}
}
