/*
 * Bodies for sending a push id to sync or change, and the synced id that comes back.
 */
using System;

namespace PCLDoki {
	public class SyncPushIdRequest : DokiRequest { public String PushId; }
	public class SyncPushIdResponse { public String PushId; }

	public class ChangePushIdRequest : DokiRequest {
		public String PushId;
	}
}
