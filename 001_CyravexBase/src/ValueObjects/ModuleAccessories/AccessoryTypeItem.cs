/*
 * Wraps an accessory type reader and exposes its groups, options and selection for editing. Edits
 * go to the reader, and several edit methods then announce the affected option through
 * OptionChanged. Article, graphic, list-value and option lookups go through the configuration
 * wizard service against the reader's accessory type graph. The collaborating services are fetched
 * from the service locator in the constructor, so the locator must be configured before an
 * instance is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.ValueObjects.ModuleAccessories
{
    public class AccessoryTypeItem
    {
        public event Action<IBusinessObject> OptionChanged;

        #region Construction

        public AccessoryTypeItem(IAccessoryTypeReader accessoryTypeReader)
        {
            _accessoryTypeReader = accessoryTypeReader;
            _accessoryTypeService = ServiceLocator.Current.GetInstance<IAccessoryTypeService>();
            _configurationWizardService = ServiceLocator.Current.GetInstance<IConfigurationWizardService>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
        }

        #endregion

        #region  Properties

        public IEnumerable<IBusinessObject> AccessoryGroups
        {
            get
            {
                return _accessoryTypeReader.AccessoryGroups;
            }
        }

        public string AccessoryType
        {
            get
            {
                return _accessoryTypeReader.AccessoriesType;
            }
        }

        public IAccessoryTypeReader AccessoryTypeReader
        {
            get
            {
                return _accessoryTypeReader;
            }
        }

        public string Mlfb
        {
            get
            {
                return _accessoryTypeReader.Mlfb;
            }
        }

        public IBusinessObject SelectedAccessoryGroup
        {
            get
            {
                return _accessoryTypeReader.SelectedAccessoryGroup;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes a null value to the option as a value-type option, then notifies listeners.
        /// </summary>
        public void ClearSelection(IBusinessObject accessoryOption)
        {
            _accessoryTypeReader.EditOption(accessoryOption, null, null, OptionType.Value);
            RaiseOptionChanged(accessoryOption);
        }

        public void EditOption(IBusinessObject accessoryOption, object newValue)
        {
            _accessoryTypeReader.EditOption(accessoryOption, null, newValue, OptionType.Value);
            RaiseOptionChanged(accessoryOption);
        }

        /// <summary>
        /// Listeners are notified only when the reader returns the option it changed. A null result
        /// raises nothing.
        /// </summary>
        public void EditOption(string optionName, object value, EditOptionMode editOptionMode)
        {
            IBusinessObject editedOption = AccessoryTypeReader.EditOption(optionName, value, editOptionMode);

            if (editedOption != null)
            {
                RaiseOptionChanged(editedOption);
            }
        }
        
        /// <summary>
        /// Has the accessory type service filter this type's groups in the reader's graph for the
        /// given device and slot, using the solution graph and this type's Mlfb.
        /// </summary>
        public void Filter(Device device, Slot slot)
        {
            _accessoryTypeService.FilterAccessoriesType(_accessoryTypeReader.AccessoriesTypeGraph, AccessoryGroups,
                AccessoryType, _solutionGraph, _accessoryTypeReader.Mlfb, slot, device);
        }

        /// <summary>
        /// Returns no Mlfbs when no group is selected. Otherwise it returns the Mlfbs of the
        /// articles the wizard service finds for the selected group, as a deferred query evaluated
        /// on enumeration.
        /// </summary>
        public IEnumerable<string> GetArticles()
        {
            if (SelectedAccessoryGroup == null)
            {
                return Enumerable.Empty<string>();
            }

            return _configurationWizardService.GetArticles(_accessoryTypeReader.AccessoriesTypeGraph, SelectedAccessoryGroup).Select(a => a.Mlfb);
        }

        /// <summary>
        /// Formats "Mlfb | text" using the article text for the current culture. For example, Mlfb
        /// X1 with text Cable gives "X1 | Cable". Returns null when the option value maps to no
        /// article.
        /// </summary>
        public string GetArticleText(IBusinessObject articleOptionValue)
        {
            IArticle article = _configurationWizardService.GetArticle(_accessoryTypeReader.AccessoriesTypeGraph, articleOptionValue);
            if (article == null)
            {
                return null;
            }
            var articleText = _productService.GetArticleText(article.Mlfb, _localeAppComponent.CurrentCulture);
            return $"{article.Mlfb} | {articleText}";
        }

        public IBusinessObject GetGraphic(IBusinessObject graphicOption)
        {
            return _configurationWizardService.GetGraphic(_accessoryTypeReader.AccessoriesTypeGraph, graphicOption);
        }

        /// <summary>
        /// Filters the wizard's list values through IsVisible and materializes them immediately, so
        /// a null entry makes IsVisible throw ArgumentNullException.
        /// </summary>
        public IEnumerable<IBusinessObject> GetListValues(IBusinessObject listOption)
        {
            return _configurationWizardService.GetListValues(_accessoryTypeReader.AccessoriesTypeGraph, listOption).Where(IsVisible).ToList();
        }

        public IEnumerable<IBusinessObject> GetOptions(IBusinessObject accessoryGroup)
        {
            return _configurationWizardService.GetOptions(_accessoryTypeReader.AccessoriesTypeGraph, accessoryGroup);
        }


        public bool IsOptionVisible(string optionName)
        {
            return AccessoryTypeReader.IsOptionVisible(optionName);
        }


        public bool IsVisible(IBusinessObject businessObject)
        {
            if (businessObject == null)
            {
                throw new ArgumentNullException("businessObject");
            }

            return _accessoryTypeReader.IsVisible(businessObject);
        }

        private void RaiseOptionChanged(IBusinessObject accessoryOption)
        {
            if (OptionChanged != null)
            {
                OptionChanged(accessoryOption);
            }
        }

        /// <summary>
        /// The reader applies the stored selection directly, and neither restore overload raises
        /// OptionChanged.
        /// </summary>
        public void RestoreSelection(IEnumerable<string> accessoryMlfbs)
        {
            _accessoryTypeReader.RestoreSelection(accessoryMlfbs);
        }

        public void RestoreSelection(
            IEnumerable<KeyValuePair<string, IScalarTypeDictionary<string, object>>> graphPathValuesList)
        {
            _accessoryTypeReader.RestoreSelection(graphPathValuesList);
        }

        /// <summary>
        /// Marks the value as selected (true) for a list-type option, then notifies listeners.
        /// </summary>
        public void SelectOptionValue(IBusinessObject accessoryOption, IBusinessObject optionValue)
        {
            _accessoryTypeReader.EditOption(accessoryOption, optionValue, true, OptionType.List);
            RaiseOptionChanged(accessoryOption);
        }

        /// <summary>
        /// Resolves both ids by scanning every business-object node of the reader's graph, and does
        /// nothing when the option id is unknown. An unknown value id is passed to the reader as a
        /// plain value instead of a node. Unlike the overload taking business objects, this one
        /// raises no OptionChanged.
        /// </summary>
        public void SelectOptionValue(string accessoryOptionId, string optionValueId)
        {
            List<IBusinessObject> allNodes = _accessoryTypeReader.AccessoriesTypeGraph.Nodes.OfType<IBusinessObject>().ToList();

            IBusinessObject accessoryOption = allNodes.FirstOrDefault(n => n.Id == accessoryOptionId);
            IBusinessObject optionValue = allNodes.FirstOrDefault(n => n.Id == optionValueId);

            if (accessoryOption == null)
            {
                return;
            }

            if (optionValue == null)
            {
                _accessoryTypeReader.EditOption(accessoryOption, null, optionValueId, OptionType.List);
            }
            else
            {
                allNodes.Where(n => n.Id == accessoryOptionId).ForEach(
                    bo => _accessoryTypeReader.EditOption(accessoryOption, bo, false, OptionType.List));

                _accessoryTypeReader.EditOption(accessoryOption, optionValue, true, OptionType.List);
            }
        }

        /// <summary>
        /// After switching, the reader's processor is run once. No OptionChanged is raised.
        /// </summary>
        public void SwitchAccessoryGroup(IBusinessObject targetGroup)
        {
            _accessoryTypeReader.SwitchAccessoryGroup(targetGroup);
            _accessoryTypeReader.SimplyRunProcessor();
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// The reader is supplied by the caller. The other five services come from the service
        /// locator and stay fixed for the item's lifetime.
        /// </summary>
        private readonly IAccessoryTypeReader _accessoryTypeReader;
        private readonly IAccessoryTypeService _accessoryTypeService;
        private readonly IConfigurationWizardService _configurationWizardService;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;

        #endregion
    }
}
