/*
 * Validation rule that limits a value's string form to MaxLength characters; null or empty input
 * always passes, and failures carry a message from a registered text provider or the built-in
 * English format.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Windows.Controls.Validations
{
    public class MaxLengthRule : ValidationRule
    {
        private const string MaxLengthExceed = "The total length is limited to {0} characters.";
        private const string MaxLengthExceedId = "Gui.ValidationRules.MaxLength";

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string enteredString = value?.ToString();

            // This check runs before the MaxLength check, so an invalid MaxLength only throws for
            // non-empty input.
            if (string.IsNullOrEmpty(enteredString))
            {
                return new ValidationResult(true, null);
            }

            if (MaxLength <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(MaxLength), MaxLength, $"Invalied value of maximum character length (VALUE: {MaxLength})");
            }

            // Example: MaxLength 5 and "abcdef" gives length 6 > 5, which fails with "The total
            // length is limited to 5 characters."
            if (enteredString.Length <= MaxLength)
            {
                return new ValidationResult(true, null);
            }

            var textProvider = ServiceLocator.Current.TryGetInstance<ITextProvider<string>>();
            var message = string.Format(textProvider == null ? MaxLengthExceed : textProvider.GetText(MaxLengthExceedId), MaxLength);
            return new ValidationResult(false, message);
        }

        /// <summary>
        /// Defaults to int.MaxValue, so any string passes unless a limit is set.
        /// </summary>
        public int MaxLength { get; set; } = int.MaxValue;
    }
}
