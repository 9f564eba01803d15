using System;
using System.Collections.Generic;

namespace Cyravex.Base.AppComponents
{
    /// <summary>
    /// A technical comparison of articles or device types that adds and removes compare items.
    /// </summary>
    public interface ITechnicalCompareArea : IDisposable
    {
        /// <summary>
        /// resetAll clears the whole comparison and ignores both lists; adds run before removals.
        /// </summary>
        void Refresh(List<string> addCompareItems, List<string> removeCompareItems, bool resetAll = false, bool ignoreProductGroups = false);
    }
}
