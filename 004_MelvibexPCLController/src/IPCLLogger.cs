/*
 * Declares a single sink that shared code writes log text to.
 */
namespace Melvibex.PCLController
{
	public interface IPCLLogger
	{
		void WriteLog(string text);
	}
}
