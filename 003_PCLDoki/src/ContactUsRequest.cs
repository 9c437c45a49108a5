/*
 * Request body for a contact message, carrying the text along with device, push id, app version,
 * locale, message count and gender details.
 */
using System;

namespace PCLDoki {
	public class ContactUsRequest : DokiRequest {
		public String DeviceToken;
		public String Text;
		public String PushId;
		public String ModelName;
		public String SystemVersion;
		public String Language;
		public String Locale;
		public String AppVersion;
		public Int32 MessageCount;
		public Int32 Gender;
	}
}
