/*
 * Holds a placement flag, visibility and X/Y as nullable values. Unlike NetworkPlacement, it has
 * no width, height or Z and no backing container.
 */
using System.Diagnostics;

namespace Cyravex.Business.SelectionTool.Model.ValueObjects
{
	[DebuggerDisplay( "Placement={Placement}, X={X}, Y={Y}" )]
	public class NetworkPlacementData
	{
		public NetworkPlacementData(
			bool? placement,
			bool? visibility,
			double? x,
			double? y)
		{
			Placement = placement;
			Visibility = visibility;
			X = x;
			Y = y;
		}

		public bool? Placement { get; set; }
		public bool? Visibility { get; set; }
		public double? X { get; set; }
		public double? Y { get; set; }
	}
}
