/*
 * Picks the view model that presents a configuration option area from the option type in the meta
 * info and passes that same meta info to the new view model. Module options, the selection-style
 * types and the editor types each get a different view model. Hidden yields null instead of an
 * area, and any other type throws, so callers must handle both.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions
{
    /// <summary>
    /// Class to simplify the creation of <see cref="IConfigurationOptionArea"/> objects.
    /// </summary>
    public static class ConfigurationOptionFactory
    {
        /// <summary>
        /// Returns a new initialized <see cref="IConfigurationOptionArea"/> object.
        /// </summary>
        /// <param name="metaInfo">The <see cref="ConfigurationOptionsMetaInfo"/> with all values to initialize the <see cref="IConfigurationOptionArea"/> object.</param>
        public static IConfigurationOptionArea GetConfigurationOptionArea(ConfigurationOptionsMetaInfo metaInfo)
        {
            switch (metaInfo.ConfigurationOptionType)
            {
                case ValueObjects.ConfigurationOptionType.ModuleConfigurationOption:
                    return new ModuleConfigurationOptionViewModel(metaInfo);

                // Five option types share the selection view model, so changing that view model
                // affects all of them.
                case ValueObjects.ConfigurationOptionType.ConfigurationSelection:
                case ValueObjects.ConfigurationOptionType.Simple:
                case ValueObjects.ConfigurationOptionType.Product:
                case ValueObjects.ConfigurationOptionType.Classification:
                case ValueObjects.ConfigurationOptionType.Cascading:
                    return new ConfigurationOptionSelectionViewModel(metaInfo);

                case ValueObjects.ConfigurationOptionType.ConfigurationOptionEditorPopup:
                case ValueObjects.ConfigurationOptionType.ConfigurationEditor:
                    return new EditConfigurationOptionViewModel(metaInfo);
                    
                // Hidden gives no area at all, so callers must check the result for null before
                // using it.
                case ValueObjects.ConfigurationOptionType.Hidden:
                    return null;

                // Any type not listed above ends here, including enum members added later or cast
                // integers outside the enum.
                default:
                    throw new ArgumentException("Der Parameter ist ungültig", "metaInfo");
            }
        }
    }
}
