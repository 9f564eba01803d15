/*
 * Chooses a network type name by checking a wildcard order number for marker substrings. The
 * Profibus marker is tested first, so a string containing both markers reports Profibus. Anything
 * else reports Ethernet.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Abstract;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Helpers
{
	internal static class IpcHelper
	{
		private const string Profibus = "y";
		private const string Profinet = "z";

		public static string GetNetworkType(string wildcardMlfb)
		{
			if (wildcardMlfb.Contains(Profibus))
				return "Profibus";

			if (wildcardMlfb.Contains(Profinet))
				return "Profinet";

			return "Ethernet";		
		}
	}
}
