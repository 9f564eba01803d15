/*
 * Stores and restores a user's configurator selections on a business object. Instances come from
 * two factories: one without an object, where Load and Update return true and Save does nothing,
 * and one with a required object. Save formats the model's selections, remembers that text and
 * hands it to the selection service together with the (string, int) pairs and the kept Mlfbs.
 * Update compares the stored text with the remembered copy and re-applies selections only when
 * they differ. Load, Save, Update and SetMlfbsFromLoad are virtual so derived managers can change
 * the behaviour.
 */
using System;
using Cyravex.Logging;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    public class UserSelectionPersistenceManager : IUserSelectionPersistenceManager
    {
        #region constructors

        /// <summary>
        /// Protected, so instances come from the factory methods or derived classes. The selection
        /// service is used only by Save.
        /// </summary>
        protected UserSelectionPersistenceManager(ILogger logger, IBusinessObject identifiable, IUserSelectionService userSelectionService)
        {
            Logger = logger;
            Identifiable = identifiable;
            UserSelectionService = userSelectionService;
        }

        #endregion

        #region properties

        /// <summary>
        /// Starts empty, is replaced wholesale by the two setter methods, and is passed to every
        /// Save.
        /// </summary>
        public IEnumerable<string> MlfbsToKeep { get; private set; } = Enumerable.Empty<string>();

        /// <summary>
        /// Key the selections are stored under. Setting it to null makes HasSavedSelections report
        /// false.
        /// </summary>
        public string UserSelectionsKey { get; set; } = "UserSelections";

        public IBusinessObject Identifiable { get; }
        /// <summary>
        /// Selections text last written by Save or applied by Update. Update compares against it to
        /// detect outside changes.
        /// </summary>
        protected string LastSavedSelections { get; set; }

        protected ILogger Logger { get; }

        protected IUserSelectionService UserSelectionService { get; }

        #endregion

        #region static methods

        public static IUserSelectionPersistenceManager CreateManagerWithoutPersistence(ILogger logger, IUserSelectionService userSelectionService)
        {
            if (null == logger)
            {
                throw new ArgumentNullException("logger");
            }

            // A null object turns Load, Save and Update into no-ops, which makes this manager
            // non-persistent.
            return new UserSelectionPersistenceManager(logger, null, userSelectionService);
        }

        public static IUserSelectionPersistenceManager CreateManagerWithPersistence(ILogger logger,
            IBusinessObject identifiable, IUserSelectionService userSelectionService)
        {
            if (null == logger)
            {
                throw new ArgumentNullException("logger");
            }

            if (null == identifiable)
            {
                throw new ArgumentNullException("identifiable");
            }

            return new UserSelectionPersistenceManager(logger, identifiable, userSelectionService);
        }

        #endregion

        #region methods

        /// <summary>
        /// True only when there is an object, a key, and non-empty stored text under that key.
        /// </summary>
        public bool HasSavedSelections()
        {
            if (null == Identifiable)
            {
                return false;
            }

            if (null == UserSelectionsKey)
            {
                return false;
            }

            return !string.IsNullOrEmpty(UserSelectionPersistenceHelper.GetFormattedUserSelections(Identifiable, UserSelectionsKey));
        }

        // Hier wird noch kein Save ausgeführt (auch nicht automatisch nach dem Load).
        public virtual bool Load(IGraph model, IModelInitializer modelInitializer)
        {            
            // Without an object this reports success. Otherwise it returns the result of applying
            // the stored selections to the model.
            return null == Identifiable || LoadSaveHelper.UpdateUserSelections(model, Identifiable, modelInitializer, Logger, UserSelectionsKey);
        }

        public virtual void Save(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
            if (null == Identifiable)
            {
                return;
            }

            // Remembering the written text lets a later Update skip reloading when the stored text
            // still equals it.
            LastSavedSelections = UserSelectionHelper.GetFormattedUserSelections(model);

            UserSelectionService.Save(Identifiable, mlfbs, MlfbsToKeep, LastSavedSelections, UserSelectionsKey);
        }

        public virtual void SetMlfbsFromLoad(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
            // Im normalen Fall werden hier besondere Mlfbs gesetzt, die nach einem Save nicht gelöscht werden.
            // Das hier ist aber die Base-Implementierung, die gerne überschrieben werden kann.
        }

        /// <summary>
        /// Builds the kept list from the catalog subtree for deviceMlfb, filtered against the
        /// device, then appends deviceMlfb itself. It needs a manager whose object is a Device and
        /// throws otherwise.
        /// </summary>
        public void SetMlfbsToKeepFromCatalog(IProductService productService, ISolutionGraph solutionGraph, CultureInfo currentCulture, string deviceMlfb)
        {
            if (string.IsNullOrEmpty(deviceMlfb))
            {
                throw new ArgumentNullException("deviceMlfb");
            }

            var device = Identifiable as Device;

            if (null == device)
            {
                throw new UserSelectionConfiguratorException("Device is not set for filtering catalog.");
            }

            CatalogItem catalogRootItem = UserSelectionPersistenceHelper.GetCatalogRootItem(deviceMlfb);

            IEnumerable<string> mlfbsToKeep = UserSelectionPersistenceHelper.GetFilteredMlfbs(productService, solutionGraph, currentCulture, catalogRootItem, device, deviceMlfb);
            // Concat is lazy, so MlfbsToKeep stays a concatenation over the filtered sequence,
            // whereas SetMlfbsToKeep stores a copied list.
            MlfbsToKeep = mlfbsToKeep.Concat(deviceMlfb.Yield());
        }

        public void SetMlfbsToKeep(IEnumerable<string> mlfbToKeep)
        {
            // ToList copies the caller's sequence, so later changes to it do not affect what Save
            // passes on. A null argument throws.
            MlfbsToKeep = mlfbToKeep.ToList();
        }

        /// <summary>
        ///     This method updates the model and restores the selections.
        /// </summary>
        /// <param name="model">Used to call <see cref="LoadSaveHelper.UpdateUserSelections" /></param>
        /// <param name="modelInitializer">Used to call <see cref="LoadSaveHelper.UpdateUserSelections" /></param>
        /// <returns>true, if selection changed</returns>
        /// <exception cref="Cyravex.Tst.Base.UserSelection.Engine.Core.UserSelectionConfiguratorException"></exception>
        public virtual bool Update(IGraph model, IModelInitializer modelInitializer)
        {
            // Without an object there is nothing to compare, and true is returned as if the
            // selection had changed.
            if (null == Identifiable)
            {
                return true;
            }

            string newUserSelection = UserSelectionPersistenceHelper.GetFormattedUserSelections(Identifiable, UserSelectionsKey);

            // Example: if the remembered text is "a" and the stored text is "a", the model is left
            // untouched and false is returned. If another writer stored "b", the text becomes "b",
            // it is re-applied and true is returned.
            if (LastSavedSelections == newUserSelection)
            {
                return false;
            }

            // Recorded before applying, so the next Update compares against this text.
            LastSavedSelections = newUserSelection;

            // The result of applying is ignored. Update reports true whenever the stored text
            // differed.
            LoadSaveHelper.UpdateUserSelections(model, Identifiable, modelInitializer, Logger, UserSelectionsKey);
            return true;
        }
        #endregion
    }
}
