/*
 * Passes formatted text to the IPCLLogger given to MakeReal. Until then, messages are dropped.
 * Text with no args skips string.Format, so literal braces pass through.
 */
namespace Melvibex.PCLController
{
	public static class PCLLogger
	{
		static IPCLLogger real;
		public static void MakeReal(IPCLLogger concrete) {
			real = concrete;
		}

		public static void WriteLog(this string text, params object[] args) {
			real?.WriteLog (args.Length == 0 ? text : string.Format (text, args));
		}

		public static void WriteObject(string nameOfTarget, object target) {
			WriteLog ("{0} = {1}", nameOfTarget, target.ToJsonString ());
		}
	}
}
