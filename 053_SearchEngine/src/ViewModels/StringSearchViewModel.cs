/*
 * A string search view model that adds the meta info's character casing. Reading CharacterCasing
 * needs a non-null meta info, so it cannot be read after Dispose.
 */
using System.Windows.Controls;

namespace SearchEngine.ViewModels
{
    public class StringSearchViewModel : SearchViewModel<string>
    {
        #region C'tor

        protected internal StringSearchViewModel( SearchMetaInfo<string> searchMetaInfo )
            : base( searchMetaInfo )
        {
        }

        #endregion

        #region Properties: Public

        public CharacterCasing CharacterCasing
        {
            get
            {
                return SearchMetaInfo.CharacterCasing;
            }
        }

        #endregion
    }
}
