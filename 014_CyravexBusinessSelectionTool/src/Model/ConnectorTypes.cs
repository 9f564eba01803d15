/*
 * Enum separating the two connector kinds: antenna and plug.
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public enum ConnectorTypes
	{
		Antenna,
		Plug
	}
}
