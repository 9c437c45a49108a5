/*
 * Inbox request and response bodies. The response lists start out empty, so a newly constructed
 * response never holds a null list.
 */
using System;
using System.Collections.Generic;

namespace PCLDoki {
	public class SyncInboxRequest : DokiRequest {}

	public class RefreshInboxRequest : DokiRequest {
		public Int64 RefreshNo;
	}

	public class InboxCountRequest : DokiRequest {}

	public class InboxCountResponse {
		public Int32 Count;
	}

	public class RefreshInboxResponse {
		public List<Int64> MessageNoList = new List<Int64>();
	}

	public class SyncInboxResponse {
		public AccountStatus Status;
		public List<Int64> MessageNoList = new List<Int64>();
	}
}
