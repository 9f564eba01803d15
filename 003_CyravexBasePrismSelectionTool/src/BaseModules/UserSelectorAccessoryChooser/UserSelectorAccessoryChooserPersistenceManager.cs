/*
 * Restores user selections into a graph model and keeps the latest model and list of string/int
 * pairs it was given. When an Identifiable exists, Load and Update both apply the stored
 * selections through LoadSaveHelper.UpdateUserSelections with UserSelectionsKey. Save and
 * SetMlfbsFromLoad only record the model and a copy of the list in public properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser
{
    public class UserSelectorAccessoryChooserPersistenceManager : UserSelectionPersistenceManager
    {
        /// <summary>
        /// Identifiable implements IBusinessObject, so identifiable goes to the base as it is.
        /// </summary>
        public UserSelectorAccessoryChooserPersistenceManager(ILogger logger, Identifiable identifiable, IUserSelectionService userSelectionService)
            : base(logger, identifiable, userSelectionService) { }

        public IEnumerable<Tuple<string, int>> Mlfbs { get; private set; }
        public IGraph Model { get; private set; }

        public override bool Load(IGraph model, IModelInitializer modelInitializer)
        {
            // With no Identifiable there is nothing to restore, so loading counts as successful.
            return Identifiable == null || LoadSaveHelper.UpdateUserSelections(model, Identifiable, modelInitializer, Logger, UserSelectionsKey);
        }

        public override void Save(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
            Model = model;
            // ToList copies the sequence now, so later changes to a lazy source do not alter
            // Mlfbs; a null argument throws here.
            Mlfbs = mlfbs.ToList();
        }

        public override bool Update(IGraph model, IModelInitializer modelInitializer)
        {
            if (Identifiable != null)
                LoadSaveHelper.UpdateUserSelections(model, Identifiable, modelInitializer, Logger, UserSelectionsKey);
            // Unlike Load, the helper's result is ignored and success is always reported.
            return true;
        }

        public override void SetMlfbsFromLoad(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
            Model = model;
            Mlfbs = mlfbs.ToList();
        }
    }
}
