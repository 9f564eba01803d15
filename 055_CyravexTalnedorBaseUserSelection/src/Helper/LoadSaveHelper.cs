/*
 * Moves user selections between a business object and a graph model. Saving formats the key/value
 * pairs into one value and hands it to the user selection service. Loading reads the stored pairs
 * back from the business object and applies them through a UserSelectionSetter. Each
 * UpdateUserSelections call builds its own setter over the given model, initializer and logger, so
 * no state is kept between calls.
 */
using System;
using System.Collections.Generic;

using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Helper
{
    public static class LoadSaveHelper
    {
        public static void SaveUserSelection(IEnumerable<KeyValuePair<string,string>> userSelections, IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, IUserSelectionService userSelectionService, string propertyKey)
        {
            // The pairs are first turned into a single formatted value, because the service
            // receives only that value, together with the object, both mlfbs collections and the
            // property key.
            var selectionValue = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
            userSelectionService.Save(identifiable,mlfbs,mlfbsToKeep,selectionValue,propertyKey);
        }

        private static bool SetUserSelections(IBusinessObject identifiable, UserSelectionSetter userSelectionSetter, Func<IBusinessObject, IEnumerable<KeyValuePair<string, string>>> convertOldProjectDevice, string propertyKey)
        {
            // Reads the pairs stored under propertyKey, and passes the initializer's conversion
            // callback through to the persistence helper unchanged.
            IEnumerable<KeyValuePair<string, string>> userSelections =
                UserSelectionPersistenceHelper.GetUserSelections(identifiable, convertOldProjectDevice, propertyKey);
            return userSelectionSetter.SetUserSelections(userSelections);
        }

        public static bool UpdateUserSelections(IGraph model, IBusinessObject identifiable, IModelInitializer modelInitializer, ILogger logger, string propertyKey)
        {
            var userSelectionSetter = new UserSelectionSetter(model, modelInitializer, logger);
            return SetUserSelections(identifiable, userSelectionSetter, modelInitializer.ConvertOldProjectDevice, propertyKey);
        }

        /// <summary>
        /// This overload is for selections already in memory: it skips the read from a business
        /// object and applies the pairs directly.
        /// </summary>
        public static bool UpdateUserSelections(IEnumerable<KeyValuePair<string, string>> userSelections, IGraph model, IModelInitializer modelInitializer, ILogger logger)
        {
            var userSelectionSetter = new UserSelectionSetter(model, modelInitializer, logger);
            return userSelectionSetter.SetUserSelections(userSelections);
        }
    }
}
