/*
 * User selection service tied to a single Device given at construction. Every existence check
 * succeeds, the selected business object is always that device, and both Save overloads discard
 * their arguments. Technical compare areas are not supported.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    public class SiriusLocalUserSelectionService : IUserSelectionService
    {
        private readonly Device _device;

        public SiriusLocalUserSelectionService(Device device)
        {
            _device = device;
        }

        /// <summary>
        /// Returns true for any argument, including ones that differ from the held device.
        /// </summary>
        public bool Exists(IBusinessObject identifiable)
        {
            return true;
        }

        public IBusinessObject GetSelectedBusinessObject()
        {
            return _device;
        }

        /// <summary>
        /// Throws NotSupportedException on every call, so callers must not request a compare area
        /// from this service.
        /// </summary>
        public ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both overloads ignore all their arguments, including the extra actions in the second
        /// one, which are never invoked.
        /// </summary>
        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections,
                string propertyKey)
        {
        }

        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections, string propertyKey, IEnumerable<Action> actions)
        {
        }
    }
}
