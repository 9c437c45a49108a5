/*
 * Echoes each message to the console and to the Android debug log.
 */
namespace Melvibex.PCLController
{
    using Android.Util;

    public class PCLLoggerAndroid : IPCLLogger
    {
        public void WriteLog(string text)
        {
            System.Console.WriteLine(text);
            Log.Debug("102", text);
        }
    }
}
