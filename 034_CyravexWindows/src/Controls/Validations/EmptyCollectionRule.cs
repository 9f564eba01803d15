/*
 * Validation rule that passes only a non-empty IEnumerable<object>; null, non-sequences and empty
 * sequences fail with a message looked up by ErrorTextId.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Windows.Controls.Validations
{
    public class EmptyCollectionRule : ValidationRule
    {
        public string ErrorTextId { get; set; } = string.Empty;

        /// <summary>
        /// Validates the raw proposed value, and also runs when the target is updated from the
        /// source.
        /// </summary>
        public EmptyCollectionRule() : base(ValidationStep.RawProposedValue, true)
        {            
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Sequences of value types such as int[] are not IEnumerable<object>, so they fail
            // even when non-empty.
            if (value is IEnumerable<object> evaluatingValue)
            {
                if (evaluatingValue.Any())
                {
                    return new ValidationResult(true, null);
                }
            }

            // Without a registered text provider, the id itself becomes the error text.
            ITextProvider<string> textProvider = ServiceLocator.Current.TryGetInstance<ITextProvider<string>>();
            return new ValidationResult(false, textProvider != null ? textProvider.GetText(ErrorTextId) : ErrorTextId);
        }
    }
}
