namespace Melvibex.PCLController
{
	public static class PCLLogger
	{
		static IPCLLogger real;
		public static void MakeReal(IPCLLogger concrete) {
			real = concrete;
		}

		/// <summary>
		/// Currently discards all output; the platform logger is stored but not called.
		/// </summary>
		public static void WriteLog(this string text, params object[] args) {
		}

		public static void WriteObject(string nameOfTarget, object target) {
			WriteLog ("{0} = {1}", nameOfTarget, target.ToJsonString ());
		}
	}
}
