/*
 * Turns a Play Services task into the given TaskCompletionSource: on success it sets the result's
 * string, and on failure an empty string.
 */
using System;
using Android.Gms.Tasks;
using System.Threading.Tasks;
namespace AndroidVersion
{
	public class FCMTokenListener : Java.Lang.Object, IOnCompleteListener {
		TaskCompletionSource<string> tcs;
		public FCMTokenListener (TaskCompletionSource<string> tcs)
		{
			this.tcs = tcs;
		}

		public void OnComplete(Android.Gms.Tasks.Task task) {
			if (task.IsSuccessful)
				tcs.TrySetResult(task.Result.ToString());
			else
				tcs.TrySetResult("");

		}

	}
}
