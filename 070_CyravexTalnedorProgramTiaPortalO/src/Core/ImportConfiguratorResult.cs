/*
 * Turns the conflict-page option chosen by the user into the project import mode carried by the
 * configurator result.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    public class ImportConfiguratorResult : ConfiguratorResultBase
    {
        #region Constructors and Destructors

        /// <summary>
        /// The mode is fixed at construction. Any value other than the three conflict-page options
        /// throws TiaPortalOpennessException, so an existing instance always holds
        /// ImportIntoNewGroup, Cancelled or ReplaceAndImport.
        /// </summary>
        public ImportConfiguratorResult(string confictRepairValue)
        {
            SetImportMode(confictRepairValue);
        }

        #endregion

        #region Properties

        public ProjectImportMode ImportMode { get; private set; }

        #endregion

        #region Methods

        private void SetImportMode(string confictRepairValue)
        {
            switch (confictRepairValue)
            {
                case "TiaPortal.ImportConfigurator.ConflictPage.ImportInNewGroup":
                    ImportMode = ProjectImportMode.ImportIntoNewGroup;
                    break;
                // The same option value makes ConflictPageHelper report the conflicting device
                // types to leave out.
                case "TiaPortal.ImportConfigurator.ConflictPage.NoImport":
                    ImportMode = ProjectImportMode.Cancelled;
                    break;
                case "TiaPortal.ImportConfigurator.ConflictPage.ImportWithReplace":
                    ImportMode = ProjectImportMode.ReplaceAndImport;
                    break;
                default:
                    throw new TiaPortalOpennessException($"No mode exists for import {confictRepairValue} conflict resolve value.");
            }
        }

        #endregion
    }
}
