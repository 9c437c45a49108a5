/*
 * Extension methods on IPCLController that look up each text by key through PCLLocal.GetString
 * before the controller shows it. A key with no entry is shown as the key itself.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	public static class IPCLControllerHelper {
		public static Task<DialogResult> ShowLocalizedMessageBox(this IPCLController controller, string localKey, DialogButtons buttons = DialogButtons.OK) {
			return controller.ShowMessageBox (PCLLocal.GetString (localKey), buttons);
		}

		public static void ShowLocalizedToast(this IPCLController controller, string localKey, bool shortDelay = false, bool center = false) {
			controller.ShowToast (PCLLocal.GetString (localKey), shortDelay, center);
		}

		public static void InvokeLocalizedToast(this IPCLController controller, string localKey, bool shortDelay = false, bool center = false) {
			controller.InvokeToast (PCLLocal.GetString (localKey), shortDelay, center);
		}

		public static void ShowLocalizedActionSheet (this IPCLController controller, object fromView, params object[] pairs) {
			// Even indices hold keys and odd indices are passed through untouched. Given
			// ("Delete", a, "Cancel", b), only indices 0 and 2 are replaced. The array is
			// rewritten in place.
			for (int i = 0; i < pairs.Length; i += 2) {
				pairs [i] = PCLLocal.GetString (pairs [i] as string);
			}

			controller.ShowActionSheet (fromView, pairs);
		}
	}
}
