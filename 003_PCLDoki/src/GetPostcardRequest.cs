/*
 * Request for postcards by message number and count, the message record that the cache stores and
 * chains through replyOf, and the response list.
 */
using System;
using System.Collections.Generic;

namespace PCLDoki {
	public class GetPostcardRequest : DokiRequest {
		public Int64 MessageNo;
		public Int32 MessageCount;
	}

	public class DokiMessage {
		public Int64 messageNo;
		public Int64 rootNo;
		public Int64 replyOf;
		public Int32 writerNo;
		public Int32 genderOfWriter;
		public Boolean HasPicture;
		public DateTime createdDate;
		public String locale;
		public String message;
	}

	public class GetPostcardResponse {
		public List<DokiMessage> MessageList;
	}
}
