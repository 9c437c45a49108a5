/*
 * Request body asking for the picture attached to one message number.
 */
using System;

namespace PCLDoki {
	public class GetPictureRequest : DokiRequest {
		public Int64 MessageNo;
	}
}
