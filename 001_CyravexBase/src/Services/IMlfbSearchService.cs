using System.Collections.Generic;
using System.Threading;
using Cyravex.Base.ValueObjects.Search;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;

namespace Cyravex.Base.Services
{
    /// <summary>
    /// Interface for services which are capable of searching for mlfbs
    /// </summary>
    public interface IMlfbSearchService
    {
        /// <summary>
        /// Compared the given search input mlfb text against all available mlfbs and 
        /// returns the result as a set of SearchResults, with the given filters and page parameters
        /// </summary>
        IEnumerable<SearchResult> CompareWithSearchString(string searchText, string familyFilter, string deviceTypeFilter, int pageSize, int page, bool ignoresEdition = false, CancellationToken? token = default(CancellationToken?));

        /// <summary>
        /// The overload without page arguments returns results without paging.
        /// </summary>
        IEnumerable<SearchResult> CompareWithSearchString(string searchText, string familyFilter, string deviceTypeFilter, bool ignoresEdition = false, CancellationToken? token = default(CancellationToken?));

         /// <summary>
         /// Tells whether an article is needed before a device of this type can be created.
         /// </summary>
         bool DeviceNeedsArticleForCreation(DeviceType deviceType);

        /// <summary>
        /// Normalizes the give mlfb string
        /// 
        /// Returns a string with no empty characters
        /// </summary>
        string NormalizeMlfb(string originalMlfb);
        /// <summary>
        /// Normalizes a device type name.
        /// </summary>
        string NormalizeDeviceTypeName(string deviceTypeName);

        /// <summary>
        /// Normalize the given ipc mlfb string
        /// 
        /// Sets the specific delimiters to empty spaces
        /// </summary>
        string NormalizeIpcMlfb(string ipcMlfb);
    }
}
