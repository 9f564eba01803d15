/*
 * Shared building blocks for the configurator's option tree: creating a Cat string option under a
 * parent composition, translating a Cat option's selected value into its Cat id, and showing or
 * hiding options and pages by a condition. Creation goes through SetPropertiesAndAdd, which names
 * the element relative to its parent before adding it to the graph, and then clears the new
 * option's selection. The SetVisibility overloads evaluate the condition once; hiding an option
 * also resets its value, so a hidden option is left either with the given default or with no
 * value.
 */
using System;
using Cyravex.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers
{
    internal static class StructureHelper
    {
        #region Methods

        /// <summary>
        /// Options start out not required unless the caller says otherwise. The element is named
        /// and attached before ClearSelection runs, so the initializer is handed an option that is
        /// already in the graph.
        /// </summary>
        public static CatUserSelectionConfiguratorOptionalString AddOptionString(IGraph model,
                                                                                 string name,
                                                                                 UserSelectionConfiguratorComposition parent,
                                                                                 IModelInitializer modelInitializer,
                                                                                 bool isRequired = false)
        {
            var option = new CatUserSelectionConfiguratorOptionalString
            {
                IsRequired = isRequired
            };

            SetPropertiesAndAdd(model, name, parent, option);
            modelInitializer.ClearSelection(model, option);

            return option;
        }

        /// <summary>
        /// Extension method that reads AvailableValues and CatIds as parallel lists: the position
        /// of the value in AvailableValues picks the Cat id at the same position. Example: values
        /// ["A","B"] with ids ["x","y"] and value "B" give index 1 and return "y". A null or empty
        /// optionValue falls back to the current selection, and a value not in the list throws
        /// SiriusPlantConfiguratorException.
        /// </summary>
        public static string GetCatValue(this CatUserSelectionConfiguratorOptionalString option, string optionValue = null)
        {
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }

            if (string.IsNullOrEmpty(optionValue))
            {
                optionValue = option.Value;
            }

            var index = option.AvailableValues.IndexOf(optionValue);
            if (index == -1)
            {
                throw new SiriusPlantConfiguratorException("The list of possible values of the option does not " +
                                                           string.Format("include the selected option value. (Value:{0})", option.Value));
            }

            return option.CatIds[index];
        }

        /// <summary>
        /// Name and tree id are derived from the parent first; only then is the element added to
        /// the graph under that parent.
        /// </summary>
        private static void SetPropertiesAndAdd(IGraph graph, string name, UserSelectionConfiguratorBusinessObject parent, UserSelectionConfiguratorBusinessObject element)
        {
            UserSelectionConfiguratorHelper.SetNameAndTreeId(name, parent, element);

            UserSelectionConfiguratorHelper.AddNode(graph, parent, element);
        }

        /// <summary>
        /// When the condition holds, the option is shown and its value is left alone; otherwise the
        /// value becomes defaultValue if one is given, or is cleared, and the option is hidden.
        /// </summary>
        public static void SetVisibility(UserSelectionConfiguratorOptionalBool option, Func<bool> condition, bool? defaultValue = null)
        {
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }

            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }

            if (condition())
            {
                option.Visible = true;
                return;
            }

            if (defaultValue != null)
            {
                option.Value = defaultValue.Value;
            }
            else
            {
                option.ClearValue();
            }

            option.Visible = false;
        }

        /// <summary>
        /// Works like the bool overload, except that hiding without a default also empties
        /// AvailableValues, so showing the option again later leaves it with no choices until they
        /// are filled in elsewhere.
        /// </summary>
        public static void SetVisibility(UserSelectionConfiguratorOptionalString option, Func<bool> condition, string defaultValue = null)
        {
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }

            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }

            if (condition())
            {
                option.Visible = true;
                return;
            }

            if (defaultValue != null)
            {
                option.Value = defaultValue;
            }
            else
            {
                option.ClearValue();
                option.AvailableValues.Clear();
            }

            option.Visible = false;
        }

        /// <summary>
        /// Pages only have Visible switched; their child options keep their values.
        /// </summary>
        public static void SetVisibility(UserSelectionConfiguratorComposition composition, Func<bool> condition)
        {
            if (null == composition)
            {
                throw new ArgumentNullException("composition");
            }

            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }

            composition.Visible = condition();
        }

        #endregion
    }
}
