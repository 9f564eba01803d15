/*
 * Builds a search presenter from meta info: only a T of string yields a StringSearchViewModel, and
 * any other T gets null.
 */
namespace SearchEngine
{
    using SearchEngine.ViewModels;

    public static class SearchPresenterFactory
    {
        #region Methods: Public

        public static ISearchPresenter<T> GetStringSearchPresenter<T>(SearchMetaInfo<T> metaInfo)
        {
            var type = typeof(T);
            if (type == typeof(string))
            {
                return new StringSearchViewModel(metaInfo as SearchMetaInfo<string>) as ISearchPresenter<T>;
            }

            return null;
        }

        #endregion
    }
}
