using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels
{
    /// <summary>
    /// Base class for all view models of this configurator
    /// </summary>
    /// <exclude/>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Implementation of some recommended practices of Microsoft.")]
    public abstract class MdcBaseViewModel : Windows.Prism.ViewModelBase
    {
        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this <see cref="MdcBaseViewModel"/>.
        /// </summary>
        public override void Dispose()
        {
            // The base dispose runs first, so overrides of UnregistEvents and UnregistCommands
            // execute after base cleanup and must not rely on state the base has released.
            base.Dispose();

            // Events are unregistered before commands; both hooks are empty here and only do work
            // when a derived view model overrides them.
            this.UnregistEvents();
            this.UnregistCommands();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the commands necessary for this view.
        /// </summary>
        internal virtual void RefreshCommand()
        {
        }

        /// <summary>
        /// Registers the commands necessary for this view.
        /// </summary>
        internal virtual void RegistCommands()
        {
        }

        /// <summary>
        /// Registers the events necessary for this view.
        /// </summary>
        internal virtual void RegistEvents()
        {
        }

        /// <summary>
        /// Unregisters the commands.
        /// </summary>
        internal virtual void UnregistCommands()
        {
        }

        /// <summary>
        /// Unregisters the events.
        /// </summary>
        internal virtual void UnregistEvents()
        {
        }

        #endregion
    }
}
