/*
 * Declares the user-interface operations that shared code calls on a platform: message boxes whose
 * DialogButtons layout is answered with a DialogResult, action sheets, toasts, browsing, keyboard
 * control, a waiting screen, push-id loading, HTML loading and input boxes. Task-returning members
 * let callers await the user's answer.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
	public enum DialogButtons
	{
		AbortRetryIgnore,
		OK,
		OKCancel,
		RetryCancel,
		YesNo,
		YesNoCancel,
		YesNoNoAsk,
	}

	public enum DialogResult
	{
		None,
		OK,
		Cancel,
		Abort,
		Retry,
		Ignore,
		Yes,
		No,
		NoAsk
	}

	public interface IPCLController
	{
		/// <summary>
		/// The buttons argument defaults to a single OK button when omitted.
		/// </summary>
		Task<DialogResult> ShowMessageBox(string text, DialogButtons buttons = DialogButtons.OK);

		void ShowActionSheet(object fromView, params object[] pairs);
		Task<int> ShowActionSheetAsync(object fromView, params object[] items);

		void ShowToast(string text, bool shortDelay = false, bool center = false);
		void InvokeToast(string text, bool shortDelay = false, bool center = false);

		void Browse(string url);

		void ShowKeyboard();
		void HideKeyboard();

		/// <summary>
		/// The returned token is cancelled when the user dismisses a cancellable waiting screen;
		/// pair each call with HideWaiting.
		/// </summary>
		CancellationToken ShowWaiting(bool cancellable = true);
		void HideWaiting();

		Task<string> LoadPushId();

		Task<string[]> LoadHtmlAsync(string url, CancellationToken token);

		Task<string> ShowInputBox(string title, string message, string placeHolder);
		Task<string[]> ShowInputBoxes(string title, string message, params object[] placeHolders);
	}
}
