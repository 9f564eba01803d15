/*
 * A connector bound to one Identifiable subtype T, which it exposes as Identifiable.
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public partial interface IIdentifiableConnector<T> : IEndToEndConnector<T> where T : Identifiable
	{
		T Identifiable { get; }
	}
}
