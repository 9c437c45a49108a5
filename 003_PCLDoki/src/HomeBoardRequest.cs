/*
 * Home-board item with per-language dictionaries keyed by language code, plus the request and
 * response pairs for listing live ids and fetching boards by id.
 */
using System;
using System.Collections.Generic;

namespace PCLDoki {
	public class DokiHomeBoard {
		public String Id;
		public Dictionary<String, String> Title;
		public Dictionary<String, String> Content;
		public Dictionary<String, String> Link;
		public Dictionary<String, String> Picture;
	}
	public class HomeBoardListRequest : DokiRequest {}
	public class HomeBoardListResponse { public List<String> List; }
	public class GetHomeBoardRequest : DokiRequest { public List<String> List; }
	public class GetHomeBoardResponse { public List<DokiHomeBoard> List; }
}
