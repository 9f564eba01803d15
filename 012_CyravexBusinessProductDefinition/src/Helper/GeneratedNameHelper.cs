using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.Business.ProductDefinition.Model.ConditionedActions;

namespace Cyravex.Business.ProductDefinition.Helper
{
    /// <summary>
    /// This class offers support to processors requiring generated compound element names.
    /// </summary>
    public static class GeneratedNameHelper
    {
        /// <summary>
        /// Checks and generates a unique name for a business object for a specific input element selection.
        /// </summary>
        /// <param name="businessObjectType">The business object's type.</param>
        /// <param name="inputElements">The currently available input elements.</param>
        /// <returns>A unique business object name.</returns>
        public static string CheckAndGenerateUniqueName(System.Type businessObjectType, IEnumerable<InputElement> inputElements)
        {
            var businessObjectInitialName = businessObjectType.Name;

            // Materialising once keeps a lazy sequence from being re-enumerated on every pass of
            // the loop below; an existing list is used as is.
            var alreadyExistingInputElements = inputElements as IList<InputElement> ?? inputElements.ToList();
            // Each clash appends one asterisk and checks again, so with "OptionBool" and
            // "OptionBool*" taken the result is "OptionBool**". An empty sequence returns the type
            // name unchanged.
            while (alreadyExistingInputElements.Any(inputElement => inputElement.Name == businessObjectInitialName))
            {
                businessObjectInitialName += "*";
            }

            return businessObjectInitialName;
        }

        /// <summary>
        /// Checks and generates a unique name for a business object for a specific input element selection.
        /// </summary>
        /// <param name="preferredName">The preferred business object name.</param>
        /// <param name="inputElements">The currently available input elements.</param>
        /// <returns>A unique business object name.</returns>
        public static string CheckAndGenerateUniqueName(string preferredName, IEnumerable<InputElement> inputElements)
        {
            var businessObjectInitialName = preferredName;

            // Materialised once so the uniqueness loop does not re-enumerate a lazy source.
            var alreadyExistingInputElements = inputElements as IList<InputElement> ?? inputElements.ToList();
            // Appends asterisks until no input element has the name. A null preferred name matches
            // only elements whose name is null.
            while (alreadyExistingInputElements.Any(inputElement => inputElement.Name == businessObjectInitialName))
            {
                businessObjectInitialName += "*";
            }

            return businessObjectInitialName;
        }

        /// <summary>
        /// Generates a name for new user configurable option elements (Structure.Option) from their user text.
        /// </summary>
        /// <param name="userText">The user text of the option.</param>
        /// <returns>A correct name.</returns>
        /// <exception cref="System.ArgumentNullException">Occurs when userText is null.</exception>
        public static string CreateOptionNameFromUserText(string userText)
        {
            // Get a title case copy of the userText string:
            var textInfo = new CultureInfo("en-US", false).TextInfo;
            // Title casing first means each word keeps a capital after separators are collapsed,
            // e.g. "red door" becomes "Red Door" and then "Red__Door".
            var titleCaseText = textInfo.ToTitleCase(userText);

            // Escape any invalid xml characters: 
            var escapedTitleCaseText = SecurityElement.Escape(titleCaseText);
            
            // Replace any invalid name characters:
            var result = Regex.Replace(escapedTitleCaseText, "[^A-Za-z0-9]+", "__");
            // After the regex only letters, digits and underscores remain, so this step finds no
            // whitespace left to remove.
            result = result.RemoveWhiteSpace();
            return result;
        }

        /// <summary>
        /// Generates a name for a new conditioned action.
        /// </summary>
        /// <param name="existingConditionedActions">
        /// All currently existing conditioned actions, that will be used to derive a unique name for the new element.
        /// </param>
        /// <param name="baseName">The name of the base element. This will be combined with an auto generated index to
        /// form a new name.</param>
        /// <returns>A unique conditioned action name.</returns>
        public static string GenerateAutoConditionedActionName(IEnumerable<ConditionedAction> existingConditionedActions,
                                                               string baseName)
        {
            // The index starts at count plus one, e.g. three existing actions give "Base.4". A
            // name clash is then resolved with asterisks rather than by raising the index.
            var index = existingConditionedActions.Count() + 1;
            var businessObjectInitialName = baseName + "." + index;

            // Add astricks until a unique name was found:
            var alreadyExistingConditionedActions = existingConditionedActions as IList<ConditionedAction> ?? existingConditionedActions.ToList();
            while (alreadyExistingConditionedActions.Any(inputElement => inputElement.Name == businessObjectInitialName))
            {
                businessObjectInitialName += "*";
            }

            return businessObjectInitialName;
        }
    }
}
