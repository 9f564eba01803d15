using System;
using System.Collections.Generic;
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    /// <summary>
    /// The import configurator works on a device of its own that is never part of the project: the
    /// selections are kept on that device, and the import puts no articles into it.
    /// </summary>
    internal class LocalUserSelectionService : IUserSelectionService
    {
        private readonly Device _device;

        public LocalUserSelectionService(Device device)
        {
            _device = device;
        }

        public bool Exists(IBusinessObject identifiable)
        {
            return ReferenceEquals(identifiable, _device);
        }

        public IBusinessObject GetSelectedBusinessObject()
        {
            return _device;
        }

        /// <summary>
        /// The import offers no technical compare.
        /// </summary>
        public ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            throw new NotSupportedException();
        }

        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections,
            string propertyKey)
        {
            _device.Properties[propertyKey] = selections;
        }

        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections,
            string propertyKey, IEnumerable<Action> actions)
        {
            Save(identifiable, mlfbs, mlfbsToKeep, selections, propertyKey);
            foreach (var action in actions)
                action();
        }
    }
}
