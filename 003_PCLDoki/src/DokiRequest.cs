/*
 * Base for every request body; it carries the access token read when each request is constructed.
 */
using System;
using Melvibex.PCLController;

namespace PCLDoki {
	public class DokiRequest : JsonProtocol {
		public Int32 ReservedNumber;
		public String ReservedString;
		public String AccessToken = DokiController.AccessToken;
	}

	public class SimpleResponse {
		public Int64 ResultCode;
	}
}
