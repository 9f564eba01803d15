/*
 * A graph node for a medium with a name, an optional Y position and a visibility flag.
 */
using Cyravex.Graph;

namespace Cyravex.Business.SelectionTool.Model.Network
{
	public interface ITransmissionMedium : INode
	{
		string MediumName { get; set; }

		double? NetworkingPositionY { get; set; }

		bool NetworkingVisibility { get; set; }
	}
}
