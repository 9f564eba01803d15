namespace Cyravex.SelectionTool.Business.Rules.IdentificationSystems
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.Base;

    /// <summary>
    /// Checks if the current device has any article at all.
    /// </summary>
    public class NoArticleRule : BaseDeviceRule
    {
        /// <summary>
        /// Only these identification device types are checked for missing articles.
        /// </summary>
        private static readonly IEnumerable<string> CheckedDeviceTypes = new[]
        {
            "CodeReadingSystems",
            "IdentCommunication",
            "IdentTransponder",
            "RfidSystems"
        };

        /// <summary>
        ///     Initializes a new instance of the <see cref="NoArticleRule" /> class.
        /// </summary>
        public NoArticleRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// A device without articles is still valid when ShowNoArticlesWarning is present and
        /// false; a missing property means the warning is shown.
        /// </summary>
        private static bool IsValid(ISolutionGraph deviceGraph, Device device)
        {
            var hasArticle = deviceGraph.GetArticles<Article>(device).Any();
            if (hasArticle)
            {
                return true;
            }

            // skip this check by setting the property to false
            var property = device.GetProperty("ShowNoArticlesWarning");
            // The conversion uses the invariant culture, so the result does not depend on the
            // user's locale.
            if (property != null && !Convert.ToBoolean(property, CultureInfo.InvariantCulture))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Called when the device was selected.
        /// </summary>
        /// <param name="deviceGraph">
        ///     A <see cref="ISolutionGraph" /> just containing the selected device.
        /// </param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            if (!IsValid(deviceGraph, device))
            {
                this.ConstraintViolations.Add(
                    new Cyravex.Rule.RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { device.Name }
                    });
            }
            else
            {
                // Valid devices are recorded as conformities so the result covers every checked
                // device.
                this.Conformities.Add(new Cyravex.Rule.RuleConformity { Object = device, Rule = this });
            }
        }

        /// <summary>
        ///     Called to check if this eWarningRule must be applied
        /// </summary>
        /// <returns>
        ///     True if the rule must be applied instead
        /// </returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => CheckedDeviceTypes.Contains(d.DeviceTypeId));
        }
    }
}
