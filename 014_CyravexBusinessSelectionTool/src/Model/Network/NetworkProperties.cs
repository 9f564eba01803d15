/*
 * Network property key names, nested under Keys; each value equals its member name. NetworkType,
 * SubnetMask and Sort repeat key strings that GraphProperties also defines.
 */
namespace Cyravex.Business.SelectionTool.Model.Network
{
	public struct NetworkProperties
	{
		public struct Keys
		{
			public const string HwKonfigSubSlot = "HwKonfigSubSlot";
			public const string Counter = "Counter";
			public const string NetworkType = "NetworkType";
			public const string RunningModeMaster = "RunningModeMaster";
			public const string RunningModeSlave = "RunningModeSlave";
			public const string Slaves = "Slaves";
			public const string Sort = "Sort";
			public const string SubnetMask = "SubnetMask";
		}
	}
}
