/*
 * Pairs a graphic text id with the file name of its replacement graphic and compares instances by
 * both values, ordinal and case-sensitive.
 */
namespace Cyravex.Business.SelectionTool.Services.Editions
{
	public class ReplaceGraphic
	{
		public ReplaceGraphic(string graphicTextId, string changedGraphicFileName)
		{
			GraphicTextId = graphicTextId;
			ChangedGraphicFileName = changedGraphicFileName;
		}

		public string ChangedGraphicFileName { get; set; }

		public string GraphicTextId { get; set; }

		protected bool Equals(ReplaceGraphic other)
		{
			return string.Equals(ChangedGraphicFileName, other.ChangedGraphicFileName) && string.Equals(GraphicTextId, other.GraphicTextId);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((ReplaceGraphic)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Null strings count as 0, so two nulls hash to (0 * 397) ^ 0 = 0. Unchecked lets
				// the multiply wrap instead of throwing.
				return ((ChangedGraphicFileName != null ? ChangedGraphicFileName.GetHashCode() : 0) * 397) ^ (GraphicTextId != null ? GraphicTextId.GetHashCode() : 0);
			}
		}
	}
}
