/*
 * Article update command for configuration wizard results. After the articles are updated, it
 * replaces the device's stored graph path values with GraphPathValues and records whether the
 * configuration is incomplete. If GraphPathValues is unset, CanExecuteInternal throws instead of
 * returning false.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateConfigurationWizardArticlesCommand : UpdateArticlesCommand
    {

        #region properties
        public IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> GraphPathValues { get; set; }
        public bool IsIncomplete { get; set; }
        #endregion
        #region methods
        protected override bool CanExecuteInternal(object parameter)
        {
            if (null == GraphPathValues)
            {
                throw new CommandException("GraphPathValues not set as CommandParameter");
            }
            return base.CanExecuteInternal(parameter);
        }

        protected override void OnArticlesUpdated()
        {
            // The selection extension is created if the device does not yet have one.
            var selectionExtension = IdentifiableAssociationHelper.GetOrCreateSelectionExtension(SolutionGraph, Device);
            // Old graph path entries are collected into a dictionary and each of their keys is
            // then removed from the extension. This means keys missing from the new values do not
            // remain. Duplicate keys would make ToDictionary throw.
            IdentifiableAssociationHelper.GetGraphPathProperties(selectionExtension).ToDictionary(pair => pair.Key).ForEach(property => selectionExtension.Properties.Remove(property.Key));
            IdentifiableAssociationHelper.SetGraphPathProperties(selectionExtension, GraphPathValues);
            Device.SetProperty("ConfigurationIncomplete", IsIncomplete, true);
        }
        #endregion
    }
}
