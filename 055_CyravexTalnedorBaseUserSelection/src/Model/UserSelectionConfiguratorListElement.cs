/*
 * Composition that also carries a Sorting number, set once in the constructor.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
	public class UserSelectionConfiguratorListElement : UserSelectionConfiguratorComposition
    {
        public UserSelectionConfiguratorListElement(int sorting)
        {
			Sorting = sorting;
        }

		public int Sorting { get; set; }
    }
}
