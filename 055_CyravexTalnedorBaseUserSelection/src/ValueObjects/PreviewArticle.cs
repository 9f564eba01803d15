/*
 * Immutable article number and quantity pair, used in device previews.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects
{
	public class PreviewArticle
	{
		public PreviewArticle(string mlfb, int count)
		{
			Count = count;
			Mlfb = mlfb;
		}

		public int Count { get; private set; }

		public string Mlfb { get; private set; }
	}
}
