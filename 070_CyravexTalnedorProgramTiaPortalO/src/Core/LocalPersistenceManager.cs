/*
 * A persistence manager that stores nothing. It reports no saved selections and lets load and
 * update succeed without touching the model. It discards saves and article-number lists, and
 * always exposes an empty keep list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    internal class LocalPersistenceManager : IUserSelectionPersistenceManager
    {
        /// <summary>
        /// Keeps the given business object and exposes it unchanged as Identifiable.
        /// </summary>
        public LocalPersistenceManager(IBusinessObject identifiable)
        {
            Identifiable = identifiable;
        }

        #region Properties

        public IBusinessObject Identifiable { get; }

        public IEnumerable<string> MlfbsToKeep => Enumerable.Empty<string>();

        public string UserSelectionsKey { get; set; } = "UserSelections";

        #endregion

        #region Public Methods

        /// <summary>
        /// Always false, so callers never find saved selections to restore.
        /// </summary>
        public bool HasSavedSelections()
        {
            return false;
        }

        /// <summary>
        /// Returns true without reading the model or calling the initializer, so callers see a
        /// successful load that changed nothing.
        /// </summary>
        public bool Load(IGraph model, IModelInitializer modelInitializer)
        {
            return true;
        }

        public void Save(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
        }

        public void SetMlfbsFromLoad(IGraph model, IEnumerable<Tuple<string, int>> mlfbs)
        {
        }

        public void SetMlfbsToKeepFromCatalog(IProductService productService, ISolutionGraph solutionGraph, System.Globalization.CultureInfo currentCulture, string deviceMlfb)
        {
        }

        public void SetMlfbsToKeep(IEnumerable<string> mlfbToKeep)
        {
        }

        /// <summary>
        /// Like Load, reports success without changing the model.
        /// </summary>
        public bool Update(IGraph model, IModelInitializer modelInitializer)
        {
            return true;
        }

        #endregion
    }
}
