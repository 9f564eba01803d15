/*
 * Declares how the selections of the graph model are loaded into it, saved and updated for the
 * business object in Identifiable. The selections are kept together with order number and int
 * pairs and the order numbers to keep, which are set directly or taken from the catalogue for a
 * device order number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// Loads, saves and updates the selections of the model on one business object.
    /// </summary>
    public interface IUserSelectionPersistenceManager
    {
        IBusinessObject Identifiable { get; }

        IEnumerable<string> MlfbsToKeep { get; }

        string UserSelectionsKey { get; set; }

        bool HasSavedSelections();

        bool Load(IGraph model, IModelInitializer modelInitializer);

        /// <summary>
        /// Each tuple in mlfbs pairs an order number string with an int.
        /// </summary>
        void Save(IGraph model, IEnumerable<Tuple<string, int>> mlfbs);

        void SetMlfbsFromLoad(IGraph model, IEnumerable<Tuple<string, int>> mlfbs);

        void SetMlfbsToKeep(IEnumerable<string> mlfbToKeep);

        void SetMlfbsToKeepFromCatalog(IProductService productService, ISolutionGraph solutionGraph, CultureInfo currentCulture, string deviceMlfb);

        bool Update(IGraph model, IModelInitializer modelInitializer);
    }
}
