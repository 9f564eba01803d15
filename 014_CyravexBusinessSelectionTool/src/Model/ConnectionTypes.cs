/*
 * Connection type names held as string constants. Because they are const, each value is compiled
 * into the code that uses it, so changing a value here changes what that code stores and compares.
 * Most values equal their member name; Et200AlConnection is the exception, with "ET200AL".
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public struct ConnectionTypes
	{
		public const string Et200AlConnection = "ET200AL";
		public const string EngineeringSoftware = "EngineeringSoftware";
		public const string AutomationSoftware = "AutomationSoftware";
		public const string SoftwareControllerIpc = "SoftwareControllerIpc";
		public const string SinemaRemoteConnect = "SinemaRemoteConnect";
		public const string IoDevice = "IoDevice";
		public const string IoLinkDevice = "IoLinkDevice";
		public const string SimaticNetSoftwareIpc = "SimaticNetSoftwareIpc";
		public const string ConfigurationOptionAssignment = "ConfigurationOptionAssignment";
		public const string ConnectionBox = "ConnectionBox";
		public const string IdentTransponder = "IdentTransponder";
		public const string IdentCommunication = "IdentCommunication";
		public const string Sizer = "Sizer";
	}
}
