/*
 * A lock flag that never blocks. The long holds 0 when free and 1 when held, and every change goes
 * through Interlocked.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	public class BitLocker
	{
		long locker = 0;

		public bool TryEnter() {
			if (Interlocked.CompareExchange (ref locker, 1, 0) == 0) {
				return true;
			}
			return false;
		}

		public bool Exit() {
			return Interlocked.CompareExchange (ref locker, 0, 1) == 1;
		}

		public bool Locked {
			get {
				return Interlocked.Read (ref locker) == 1;
			}
		}

		/// <summary>
		/// Polls TryEnter and yields between tries. It returns false once the token is cancelled,
		/// and true once the lock is taken.
		/// </summary>
		public async Task<bool> Wait(CancellationToken token) {
			while (!TryEnter ()) {
				if (token.IsCancellationRequested) {
					return false;
				}
				await Task.Yield ();
			}
			return true;
		}
	}
}
