/*
 * Signal name constants whose values equal their identifiers. The first five concern scrolling,
 * row selection and pull-to-refresh; the last two concern the application becoming active or
 * inactive.
 */
namespace Melvibex.PCLController
{
	public class PCLSignalNames
	{
		public const string ScrollStarted = "ScrollStarted";
		public const string ScrollStopped = "ScrollStopped";
		public const string ScrolledToBottom = "ScrolledToBottom";
		public const string RowSelected = "RowSelected";
		public const string OnPullToRefresh = "OnPullToRefresh";

		public const string ApplicationDidBecomeActive = "ApplicationDidBecomeActive";
		public const string ApplicationWillResignActive = "ApplicationWillResignActive";
	}
}
