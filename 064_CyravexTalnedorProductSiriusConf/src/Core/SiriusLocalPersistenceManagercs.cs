/*
 * Persistence manager that keeps nothing. It reports no saved selections and an empty set of Mlfbs
 * to keep. Load and Update return true without touching the model, and every Save or Set method
 * returns without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Core
{
    internal class SiriusLocalPersistenceManagercs : IUserSelectionPersistenceManager
    {
        public SiriusLocalPersistenceManagercs(IBusinessObject identifiable)
        {
            Identifiable = identifiable;
        }

        public IBusinessObject Identifiable { get; }

        public IEnumerable<string> MlfbsToKeep => Enumerable.Empty<string>();

        public string UserSelectionsKey { get; set; } = "UserSelections";

        /// <summary>
        /// Returns false, so callers see no stored state to restore.
        /// </summary>
        public bool HasSavedSelections()
        {
            return false;
        }

        /// <summary>
        /// Always reports success and leaves the model and initializer untouched, like Update
        /// below.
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

        public void SetMlfbsToKeepFromCatalog(IProductService productService, ISolutionGraph solutionGraph, CultureInfo currentCulture, string deviceMlfb)
        {
        }

        public void SetMlfbsToKeep(IEnumerable<string> mlfbToKeep)
        {
        }

        public bool Update(IGraph model, IModelInitializer modelInitializer)
        {
            return true;
        }
    }
}
