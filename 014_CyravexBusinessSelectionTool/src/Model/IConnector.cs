/*
 * A connector identified by a string that also reports its ConnectorTypes kind.
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public interface IConnector : IIdentifiable<string>, IReadOnlyIdentifiable<string>
	{
		ConnectorTypes ConnectorType { get; }
	}
}
