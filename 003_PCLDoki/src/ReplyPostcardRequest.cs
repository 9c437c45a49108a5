/*
 * Body for replying to a message number with text and an upload token.
 */
using System;

namespace PCLDoki {
	public class ReplyPostcardRequest : DokiRequest {
		public Int64 MessageNo;
    public String Text;
    public String UploadToken;
	}
}
