/*
 * Wraps one selection option for the editor view. It exposes the option's "Value" property-bag
 * entry, a translated description for boolean options, and a result count set by its owner.
 * Changing Value rewrites the property bag, raises PropertyChanged and then invokes
 * UpdateFilterResult so the owner can recompute results. That delegate is invoked without a null
 * check, so it must be set before any change to Value.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.ServiceLocation;
using Cyravex.Base.Text;
using Cyravex.Windows.Prism;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Cyravex.Text;
using System.Windows;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea
{
    public class SelectionOptionViewModel : ViewModelBase
    {
  
        private int _identifiablesResultCount;
        /// <summary>
        /// Delegates the update filter result
        /// </summary>
        public Action UpdateFilterResult;
  
        private readonly ConfigurationWizardAssistentModel _configurationWizardAssistentModel;

        public SelectionOptionViewModel(SelectionOption option, ConfigurationWizardAssistentModel configurationWizardAssistentModel)
        {
            Option = option;
            _configurationWizardAssistentModel = configurationWizardAssistentModel;
        }

        public string CatagorySelectionMode
        {
            get
            {
                // Yields "Multi" whenever both the option and the model are present, otherwise
                // null.
                if (null == Option
                    || null == _configurationWizardAssistentModel)
                    return null;
                
                return "Multi";
            }
        }

        public string Description
        {
            get
            {
                // Only boolean options with a non-empty Description key get text. The key is
                // translated through an ITextAppComponent resolved from the service locator on
                // every read, and ShowDescription reads this property, so it triggers the same
                // lookup.
                if (!(Option is BooleanOption))
                    return null;

                var booleanOptionToDescribe = Option as BooleanOption;
                if (string.IsNullOrEmpty(booleanOptionToDescribe.Description))
                    return null;

                var translationProvider = ServiceLocator.Current.GetInstance<ITextAppComponent>();
                return translationProvider.GetText(booleanOptionToDescribe.Description);
            }
        }

        public int IdentifiablesResultCount
        {
            get
            {
                return _identifiablesResultCount;
            }

            set
            {
                _identifiablesResultCount = value;
                RaisePropertyChanged(() => IdentifiablesResultCount);
            }
        }

        /// <summary>
        /// Set to false when Value is cleared; otherwise written only from outside.
        /// </summary>
        public bool LastCheckState { get; set; }

        /// <summary>
        /// Property which handles the selection option
        /// </summary>
        /// <value>The option.</value>
        public SelectionOption Option { get; private set; }

        /// <summary>
        /// Property shows/hides the identifiable count
        /// </summary>
        public bool ShowCount
        {
            get
            {
                return Option is BooleanOption;
            }
        }

        /// <summary>
        /// Property shows/hides the description button
        /// </summary>
        public bool ShowDescription
        {
            get
            {
                return !string.IsNullOrEmpty(Description);
            }
        }

        public string Value
        {
            get
            {
                // A "Value" entry that is not a string reads as null.
                return Option.Properties.Keys.Contains("Value") ? Option.Properties.GetKeyValue("Value") as string : null;
            }

            set
            {
                // Assigning the current value does nothing, so no notification or filter update
                // follows. A non-null value replaces any existing entry, and null removes the
                // entry and clears LastCheckState. For example, setting "5" over "3" removes "3",
                // stores "5", raises PropertyChanged and calls UpdateFilterResult.
                if (Value == value)
                    return;

                if (value != null)
                {
                    if (Option.Properties.Keys.Contains("Value"))
                        Option.Properties.Remove("Value");

                    Option.Properties.SetKeyValue("Value", value);
                }
                else
                {
                    if (Option.Properties.Keys.Contains("Value"))
                        Option.Properties.Remove("Value");

                    LastCheckState = false;
                }

                RaisePropertyChanged(() => Value);
                UpdateFilterResult();
            }
        }

        #region Dispose/Reset

        public override void Dispose()
        {
            Reset();
        }

        public override void Reset()
        {
            // UpdateFilterResult, LastCheckState and the result count are left unchanged.
            Option = null;
        }

        #endregion Dispose/Reset
    }
}
