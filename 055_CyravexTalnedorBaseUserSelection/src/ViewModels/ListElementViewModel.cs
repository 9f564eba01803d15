using System;

using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    /// <summary>
    /// The base view model for all list elements.
    /// It provides commands to request the creation or the removal of an element.
    /// </summary>
    public abstract class ListElementViewModel
        : CompositionViewModel
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="core">The selection core</param>
        /// <param name="listElementModel">The model of the list element</param>
        protected ListElementViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            : base(core, listElementModel)
        {
            // The view model only raises the request; whoever handles RequestCreateElement decides
            // whether and where an element is added.
            RequestCreateElementCommand = new DelegateCommand(
                () =>
                    {
                        // Raised with this element as sender and null event arguments, so handlers
                        // must not rely on the arguments.
                        RequestCreateElement?.Invoke(this, null);
                    },
                () =>
                    {
                        // Always executable, so the command never disables the bound control by
                        // itself.
                        return true;
                    });

            RequestRemoveElementCommand = new DelegateCommand(
                () =>
                    {
                        // Removal is left to the subscriber; with no subscriber the command does
                        // nothing.
                        RequestRemoveElement?.Invoke(this, null);
                    },
                () =>
                    {
                        return true;
                    });
        }

        /// <summary>
        /// The model of the list element
        /// </summary>
        public UserSelectionConfiguratorListElement ListElementModel => (UserSelectionConfiguratorListElement)CompositionModel;

        public DelegateCommand RequestCreateElementCommand { get; private set; }

        public DelegateCommand RequestRemoveElementCommand { get; private set; }

        public event EventHandler RequestCreateElement;

        public event EventHandler RequestRemoveElement;
    }
}
