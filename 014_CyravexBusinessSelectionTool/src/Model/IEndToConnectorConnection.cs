/*
 * A read-only connector, end point and port; all three type parameters are covariant.
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public interface IEndToConnectorConnection<out TEndPoint, out TPort, out TConnector>
	{
		TConnector Connector { get; }

		TEndPoint EndPoint { get; }

		TPort Port { get; }
	}
}
