/*
 * Orders identifiable kinds from Solution, at 0, down to Accessory, at 6.
 */
namespace Cyravex.Business.SelectionTool.Model
{
	public enum IdentifiableRank
	{
		Solution,
		Project,
		Device,
		OrderDelta,
		Rack,
		Module,
		Accessory
	}
}
