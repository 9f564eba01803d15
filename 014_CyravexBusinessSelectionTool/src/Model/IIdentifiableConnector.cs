namespace Cyravex.Business.SelectionTool.Model
{
	/// <summary>
	/// An <see cref="Identifiable"/> Connector.
	/// <para>
	/// Allows connecting two <see cref="Identifiable"/> <see cref="Connector"/>s.
	/// </para>
	/// </summary>
	public partial interface IIdentifiableConnector<T> : IEndToEndConnector<T> where T : Identifiable
	{
	}
}
