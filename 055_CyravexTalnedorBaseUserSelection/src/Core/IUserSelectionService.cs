/*
 * Declares the store that saves a selection string under a property key on a business object,
 * along with the mlfbs tuples and the mlfbs to keep. It also checks Exists for a business object
 * and hands out the selected business object and a technical compare area.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.AppComponents;
using Cyravex.Business.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// Stores a selection with its order numbers on a business object.
    /// </summary>
    public interface IUserSelectionService
    {
        bool Exists(IBusinessObject identifiable);

        IBusinessObject GetSelectedBusinessObject();

        ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction);

        void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections, string propertyKey);

        void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections, string propertyKey, IEnumerable<Action> actions);
    }
}
