/*
 * Returns the held _device as the selected business object. It throws NotSupportedException for
 * every technical compare area request, whatever arguments are passed, so callers of a local graph
 * service must not ask for one.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    public partial class LocalGraphUserSelectionService
    {
        public IBusinessObject GetSelectedBusinessObject()
        {
            return _device;
        }

        /// <summary>
        /// A local graph offers no technical compare.
        /// </summary>
        public ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            throw new NotSupportedException();
        }
    }
}
