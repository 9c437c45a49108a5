/*
 * Declares the platform services that the static PCLUtil methods forward their calls to.
 */
namespace Melvibex.PCLController
{
	public interface IPCLUtil
	{
		void SendSignal(string name, object[] args);
		System.Text.Encoding GetEncoding(int codePage);
		int NumericSort(string a, string b);
		void CopyToClipboard(string text);
	}
}
