/*
 * Abstract base for the property attributes that declare configurator options. It stores the
 * option name and a reset flag, and each subclass implements CreateOption to build the view model
 * that matches its value type.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using System;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class UserSelectionOptionAttribute : Attribute
    {
        #region constructors

        protected UserSelectionOptionAttribute(string optionName)
        {
            OptionName = optionName;
        }

        #endregion

        #region properties

        public string OptionName { get; set; }

        public bool Resetable { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Receives the shared core and the composition the new option belongs under. The
        /// subclasses shown return a new view model on every call.
        /// </summary>
        public abstract CompositionViewModel CreateOption(IUserSelectionConfiguratorCore core,
            UserSelectionConfiguratorComposition parent);

        #endregion
    }
}
