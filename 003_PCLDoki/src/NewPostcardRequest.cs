/*
 * Body for sending a new postcard with its text, locale, domestic flag, target gender and writer
 * gender.
 */
using System;

namespace PCLDoki {
	public class NewPostcardRequest : DokiRequest {
		public String Text;
    public String Locale;
    public String ModelName;
    public Boolean Domestic;
    public Int32 TargetGender;
    public Int32 WriterGender;
	}
}
