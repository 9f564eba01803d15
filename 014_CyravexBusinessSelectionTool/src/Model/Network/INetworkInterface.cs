/*
 * A graph node with settable address, network type and running-mode strings.
 */
namespace Cyravex.Business.SelectionTool.Model.Network
{
	public interface INetworkInterface : Cyravex.Graph.INode
	{
		string Address { get; set; }

		string NetworkType { get; set; }

		string RunningMode { get; set; }
	}
}
