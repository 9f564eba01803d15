/*
 * Base class for plant configurator pages that share a main-module chooser. The pages expose the
 * chooser's article option, core and options, and they mirror its graph path values into a text
 * option. Each ModelChanged event from the chooser model writes the current values into
 * GraphPathValues. RestoreGraphPathValues goes the other way: it deserializes the stored text and
 * pushes it back into the chooser core.
 */
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.ConfigurationWizard.ViewModels;
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Configurator.ViewModels
{
    public abstract class SiriusPlantConfiguratorBasePageViewModel : PageViewModel
    {
        #region Fields

        protected readonly ChooseMainModuleViewModel ChooserViewModel;

        #endregion
        #region Constructors

        /// <summary>
        /// The chooser must not be null, because its Model is used at once to subscribe.
        /// </summary>
        protected SiriusPlantConfiguratorBasePageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, ChooseMainModuleViewModel chooserMainModuleViewModel)
            : base(core, pageModel, "SiriusPlantConfigurator", "/Talnedor.Product.SiriusPlantConfigurator;component/Configurator/Views/Icons/")
        {
            ChooserViewModel = chooserMainModuleViewModel;

            // After this subscription, GraphPathValues must be assigned before the chooser model
            // raises ModelChanged, because the handler writes into that option.
            ChooserViewModel.Model.ModelChanged += RestoreGraphPathValuesOnModelChange;
        }

        #endregion

        #region Event Handling

        void RestoreGraphPathValuesOnModelChange()
        {
            SetGraphPathValues();
        }

        #endregion
        #region Properties

        public ListOptionBaseViewModel ArticleOption
        {
            get { return ChooserViewModel.ArticleOption; }
        }

        public ProductDefinitionConfiguratorCore ChooserModuleCore
        {
            get { return ChooserViewModel.Model.Core; }
        }

        /// <summary>
        /// Stores the serialized graph path values. It is filled from outside through the public
        /// setter and is read back by RestoreGraphPathValues.
        /// </summary>
        [UserSelectionTextOption("GraphPathValues", OptionStringDisplayTypes.DisplayValue, false)]
        public TextOptionViewModel GraphPathValues { get; set; }

        public IEnumerable<Option> Options
        {
            get { return ChooserViewModel.Model.Options; }
        }

        #endregion

        #region Methods

        public void RestoreGraphPathValues()
        {
            // If nothing was stored, the chooser's current graph path state is left unchanged.
            if (!GraphPathValues.HasValue)
                return;

            var des = new GraphPathSerializer();
            ChooserViewModel.Model.Core.SetGraphPathValues(des.Deserialize(GraphPathValues.SelectedValue));
        }

        public void SetGraphPathValues()
        {
            // Evtl. vorher gesetzte GraphPathValues ändern
            var values = ChooserViewModel.Model.GetGraphPathValues();
            // Overwrites any earlier stored value with the chooser model's current graph path
            // values.
            GraphPathValues.SelectedValue = values;
        }
        #endregion
    }
}
