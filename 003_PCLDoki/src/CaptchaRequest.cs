/*
 * Request bodies for submitting a captcha response token with its version, and for deleting or
 * reporting a postcard by message number.
 */
using System;

namespace PCLDoki {
	public class CaptchaRequest : DokiRequest {
		public String ResponseToken;
		public Int32 CaptchaVersion;
	}

	public class DeletePostcardRequest : DokiRequest { public Int64 MessageNo; }
	public class ReportPostcardRequest : DokiRequest { public Int64 MessageNo;	public Int32 WriterNo;	}
}
