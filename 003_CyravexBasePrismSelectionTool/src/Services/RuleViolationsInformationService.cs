using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Units;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Specific;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// View service for rule violation information
    /// </summary>
    public class RuleViolationsInformationService : IRuleViolationsInformationService
    {
        /// <summary>
        /// Default constructor 
        /// </summary>
        public RuleViolationsInformationService()
        {
            SolutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            ProductService = ServiceLocator.Current.GetInstance<IProductService>();
            LocaleAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            TextComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
        }

        /// <summary>
        /// The locale component
        /// </summary>
        public ILocaleAppComponent LocaleAppComponent { get; }

        /// <summary>
        /// The product service
        /// </summary>
        public IProductService ProductService { get; }

        /// <summary>
        /// The solution graph
        /// </summary>
        public ISolutionGraph SolutionGraph { get; }

        /// <summary>
        /// The TextService
        /// </summary>
        public ITextAppComponent TextComponent { get; }

        /// <summary>
        /// Gets wether the violation can be acknowledged or not
        /// </summary>
        /// <param name="violation">The Rule-Constraint Violation</param>
        /// <returns>True if the violation derives from IAcknowledgebalRule</returns>
        public bool CanViolationAcknowledge(RuleConstraintViolation violation)
        {
            return violation.Rule is IAcknowledgebalRule;
        }

        /// <summary>
        /// Disables Acknwledgement of Violations specified by name
        /// </summary>
        /// <param name="violations">The Violations to iterate</param>
        /// <param name="violationName">The name of the violation to disable</param>
        public void DisableAcknowledged(IEnumerable<RuleConstraintViolation> violations, string violationName)
        {
            if (string.IsNullOrEmpty(violationName))
            {
                return;
            }

            // Null entries and rules whose trimmed name is empty are skipped. ToList takes a
            // snapshot before the loop, so changing the solution property inside the loop cannot
            // alter the sequence being iterated.
            foreach (var violation in violations.Where(item => item != null)
                .Select(violation => new { violation, name = GetRuleName(violation) }).Where(a => !string.IsNullOrEmpty(a.name))
                .Where(a => a.name == violationName).Select(a => a.violation).ToList())
            {
                if (violation.Object == null) continue;

                var device = violation.Object as Device;
                if (device == null)
                {
                    // Both type checks run independently; if an object matched both, the
                    // association lookup would overwrite the first result.
                    if (violation.Object is Identifiable)
                    {
                        device = SolutionGraph.GetParent<Device>((Identifiable)violation.Object);
                    }

                    if (violation.Object is IdentifiableAssociation)
                    {
                        device = SolutionGraph.GetParent<Device>((IdentifiableAssociation)violation.Object);
                    }

                    if (device == null)
                    {
                        continue;
                    }
                }

                // The solution is reached through the owning device, so a violation with no device
                // ancestor is skipped rather than acknowledged or cleared.
                var solution = SolutionGraph.GetParent<Solution>(device);
                var main = solution.GetProperty("AcknowledgedInfoRuleConstraintViolations") as ScalarTypeList<object>;
                if (main != null)
                {
                    // Removing a name that is not in the list has no effect. A list is written
                    // back whenever one exists, even if nothing was removed.
                    main.Remove(violationName);
                    main.Remove(violation.Rule.Name.Substring(32));
                    // The list is passed through ToScalarTypeList before being stored again,
                    // rather than the same instance that was read.
                    solution.SetProperty("AcknowledgedInfoRuleConstraintViolations", main.ToScalarTypeList(), true);
                }
            }
        }

        #region IViolationsInformationService Members

        /// <summary>
        /// Filters involved objects to get the text for them
        /// </summary>
        /// <param name="involvedObjects">Involved objects of a violation</param>
        /// <returns>The filtered object as text</returns>
        private IEnumerable<object> FilterInvolvedObjects(IEnumerable<object> involvedObjects)
        {
            if (involvedObjects == null)
            {
                return null;
            }
            // Each involved object is turned into display text first, so the placeholders receive
            // localized strings rather than the objects' ToString output.
            return involvedObjects.Select(x => GetText(x)).Cast<object>().ToList();
        }

        /// <summary>
        /// Formats a FormatString with the information from a Rule
        /// </summary>
        /// <param name="violation">Rulesviolation from which to retrieve data</param>
        /// <param name="formatString">The format string as found in PDT</param>
        /// <returns>Format-String other option is none</returns>
        private string FormatRuleText(RuleConstraintViolation violation, string formatString)
        {
            // Without involved objects the stored text is returned raw, placeholders included.
            if (violation.InvolvedObjects == null || string.IsNullOrEmpty(formatString))
            {
                return formatString;
            }

            var involcedObjects = FilterInvolvedObjects(violation.InvolvedObjects);
            try
            {
                // A placeholder index beyond the number of involved objects, or a malformed
                // format, throws FormatException. The catch turns that into the unformatted text,
                // so a text mismatch never breaks the view. For example, "{0} exceeds {1}" with a
                // single object shows as written.
                return string.Format(formatString, involcedObjects.ToArray());
            }
            catch
            {
                return formatString;
            }
        }

        /// <summary>
        /// Gets the close button label
        /// </summary>
        /// <returns>Label for Close button</returns>
        public string GetCloseButtonText()
        {
            return TextComponent.GetText("RVV.VM.1");
        }

        /// <summary>
        /// Gets the identifiable a violation belongs to
        /// </summary>
        /// <param name="violation">single violation instance</param>
        /// <returns>Identifiable of violation</returns>
        public IIdentifiable<string> GetIdentifiable(RuleConstraintViolation violation)
        {
            IIdentifiable<string> identifiable;
          
                var association = violation.Object as IdentifiableAssociation;
            if (association != null)
            {
                identifiable = SolutionGraph.GetDevice(association);
            }
            else
            {
                Device device = violation.Object as Device;
                if (device != null)
                {
                    identifiable = device;
                }
                else
                {
                    Identifiable input = violation.Object as Identifiable;
                    // A network is returned directly because it is not placed under a device. Any
                    // other identifiable, or a null object, is resolved through the graph to its
                    // device.
                    if (input is Cyravex.Business.SelectionTool.Model.Network.Network)
                    {
                        identifiable = input;
                    }
                    else
                    {
                        identifiable = SolutionGraph.GetDevice(input);
                    }
                }
            }
            return identifiable;
        }

        /// <summary>
        /// Gets the identifiable name of a Violation
        /// </summary>
        /// <param name="violation">The Violation</param>
        /// <returns>name</returns>
        public string GetIdentifiableName(RuleConstraintViolation violation)
        {
            // Null whenever the identifiable is not a device, such as a network.
            return (GetIdentifiable(violation) as Device)?.Name;
        }

        /// <summary>
        /// Gets the identifiable producttype of a Violation
        /// </summary>
        /// <param name="violation">The Violation</param>
        /// <returns>productType descriptionText</returns>
        public string GetIdentifiableProductTypeText(RuleConstraintViolation violation)
        {
            var device = GetIdentifiable(violation) as Device;
            if (device == null)
            {
                // Without a device this returns the result of GetIdentifiableName, which is also
                // null in that case.
                return GetIdentifiableName(violation);
            }
            return ProductService.GetText(device.ProductType, LocaleAppComponent.CurrentCulture);
        }

        /// <summary>
        /// Gets the Details text
        /// </summary>
        /// <param name="violation">The Violation</param>
        /// <returns>The DetailsText</returns>
        public string GetRuleDetailsText(RuleConstraintViolation violation)
        {
            var formatString = ProductService.GetRuleDetailsText(GetRuleName(violation), LocaleAppComponent.CurrentCulture);
            return FormatRuleText(violation, formatString);
        }

        /// <summary>
        /// Gets the Rule Name of a Violation
        /// </summary>
        /// <param name="violation">The Violation</param>
        /// <returns>Name of the rule button press will Navigate to</returns>
        public string GetRuleName(RuleConstraintViolation violation)
        {
            // Removes a fixed 32-character prefix from the rule name, so a name shorter than 32
            // characters throws ArgumentOutOfRangeException. For a name containing ".Networks",
            // every occurrence of that marker is removed after the cut, so a network rule and its
            // device counterpart map to the same key.
            if (violation.Rule.Name.Contains(".Networks"))
            {
                return violation.Rule.Name.Substring(32).Replace(".Networks", "");
            }
            return violation.Rule.Name.Substring(32);
        }

        /// <summary>
        /// Gets the Solution Text of a Violation
        /// </summary>
        /// <param name="violation">The Violation</param>
        /// <returns>The solutionText</returns>
        public string GetRuleSolutionText(RuleConstraintViolation violation)
        {
            var formatString = ProductService.GetRuleSolutionTexts(GetRuleName(violation), LocaleAppComponent.CurrentCulture);
            return FormatRuleText(violation, formatString);
        }

        /// <summary>
        /// Gets the text for an involved object
        /// </summary>
        /// <param name="obj">Object to create text</param>
        /// <returns>Text to print</returns>
        public string GetText(object obj)
        {
            // This is the fallback text for types not handled below; a null object throws here.
            string text = obj.ToString();
            if (obj is Article)
            {
                var article = (Article)obj;
                text = ProductService.GetIdText(article.Mlfb, LocaleAppComponent.CurrentCulture, false);
            }
            else if (obj is Slot)
            {
                var slot = (Slot)obj;
                text = string.Format("{0}", slot.Name);
            }
            else if (obj is TextId)
            {
                var id = (TextId)obj;
                // A text type other than Mlfb or Text keeps the ToString result.
                switch (id.TextType)
                {
                    case TextId.TextTypes.Mlfb:
                    case TextId.TextTypes.ProductText:
                        text = ProductService.GetIdText(id.Id, LocaleAppComponent.CurrentCulture, false);
                        break;
                    case TextId.TextTypes.Text:
                    case TextId.TextTypes.ApplicationText:
                        text = TextComponent.GetText(id.Id);
                        break;
                }
            }
            else if (obj is DateTime)
            {
                var time = (DateTime)obj;
                // "d" is the short date pattern of the current culture.
                text = time.ToString("d", LocaleAppComponent.CurrentCulture);
            }
            else if (obj is ValueWithUnit)
            {
                var value = (ValueWithUnit)obj;
                // The value is converted to a display unit before formatting, for example a large
                // number of base units is shown in a larger unit.
                text = value.ConvertToNiceUnit().AsDisplayValue(LocaleAppComponent.CurrentCulture, true);
            }
            return text;
        }

        /// <summary>
        /// Gets the label for the RuleDetailsTextBock
        /// </summary>
        /// <returns>Label from Textfile</returns>
        public string GetTextForTextBlockDetails()
        {
            return TextComponent.GetText("RVV.V.1");
        }

        /// <summary>
        /// Gets the label for the RuleTypeTextBlock
        /// </summary>
        /// <returns>Label from Textfile</returns>
        public string GetTextForTextBlockRuleType()
        {
            return TextComponent.GetText("RVV.V.5");
        }

        /// <summary>
        /// Gets the label for the RuleSolutionTextBlock
        /// </summary>
        /// <returns>Label from Textfile</returns>
        public string GetTextForTextBlockSolution()
        {
            return TextComponent.GetText("RVV.V.6");
        }

        /// <summary>
        /// Gets the label for the violation location
        /// </summary>
        /// <returns>Label from Textfile</returns>
        public string GetTextForTextBlockViolationLocation()
        {
            return TextComponent.GetText("RVV.V.3");
        }

        /// <summary>
        /// Gets the text of a violation
        /// </summary>
        /// <param name="violation">The Violation</param>
        /// <returns>The Violation Message</returns>
        public string GetViolationText(RuleConstraintViolation violation)
        {
            var formatString = ProductService.GetViolationTexts(GetRuleName(violation), LocaleAppComponent.CurrentCulture);
            return FormatRuleText(violation, formatString);
        }

        /// <summary>
        /// Gets the title for the View
        /// </summary>
        /// <returns>Title from Textfile</returns>
        public string GetWindowTitle()
        {
            return TextComponent.GetText("RVV.Window.Messages");
        }

        /// <summary>
        /// Gets wether the guy has already acknowledged this rule some way or another
        /// </summary>
        /// <param name="violation">ruleConstraintViolation</param>
        /// <returns>bool</returns>
        public bool IsViolationAcknowledged(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                return false;
            }

            var device = violation.Object as Device;
            if (device == null)
            {
                // Only plain identifiables are resolved. An association or any other object counts
                // as not acknowledged, unlike DisableAcknowledged, which also handles
                // associations.
                if (violation.Object is Identifiable)
                {
                    device = SolutionGraph.GetParent<Device>((Identifiable)violation.Object);
                }
                else
                {
                    return false;
                }
                if (device == null)
                {
                    // Without a parent device, the object itself is checked as a graph element.
                    return RuleHelper.IsRuleAcknowledged(violation.Object as GraphElement, violation.Rule, SolutionGraph);
                }
            }

            return RuleHelper.IsRuleAcknowledged(device, violation.Rule, SolutionGraph);
        }

        /// <summary>
        /// Acknowledge the encapsulated Rule in the GlobalInformationConstraint object
        /// </summary>
        /// <param name="violation">Rulesviolation from which to retrieve data</param>
        public void OnAcknowledgeCommandExecute(RuleConstraintViolation violation)
        {
            Device device;
            if (violation.Object is IdentifiableAssociation)
            {
                device = SolutionGraph.GetDevice((IdentifiableAssociation)violation.Object);
            }
            else if (violation.Object is Device)
            {
                device = violation.Object as Device;
            }
            else
            {
                // The direct cast throws InvalidCastException when the object is neither an
                // association, a device nor an identifiable. A null object falls through to here
                // as well.
                device = SolutionGraph.GetDevice((Identifiable)violation.Object);
            }

            // Without a device nothing is recorded, and the caller is not told.
            if (device != null)
            {
                var solution = SolutionGraph.GetParent<Solution>(device);
                var main = solution.GetProperty("AcknowledgedInfoRuleConstraintViolations") as ScalarTypeList<object>;
                if (main != null)
                {
                    // The key is cut the same way as in GetRuleName, but ".Networks" is not
                    // removed here, so a network rule is stored under a key that keeps the
                    // marker; DisableAcknowledged removes that form as well.
                    if (!main.Contains(violation.Rule.Name.Substring(32)))
                    {
                        main.Add(violation.Rule.Name.Substring(32));
                        solution.SetProperty("AcknowledgedInfoRuleConstraintViolations", main.ToScalarTypeList(), true);
                    }
                }
                else
                {
                    // The first acknowledgement creates the list. A property of a different type
                    // is also replaced by a new one-element list.
                    solution.SetProperty("AcknowledgedInfoRuleConstraintViolations", new ScalarTypeList<object>() { violation.Rule.Name.Substring(32) }, true);
                }
            }
        }

        /// <summary>
        /// Checks wether the fix command may execute
        /// </summary>
        /// <param name="violation">Rulesviolation from which to retrieve data</param>
        /// <returns>Whether the command may execute</returns>
        public bool OnErrorFixCommandCanExecute(RuleConstraintViolation violation)
        {
            // A throwaway command is built only to ask whether the correction applies to this
            // violation.
            var command = new CorrectRuleConstraintViolationCommand { Violation = violation };
            return command.CanExecute(null);
        }

        /// <summary>
        /// Executes the fix command for the violation
        /// </summary>
        /// <param name="violation">Rulesviolation from which to retrieve data</param>
        public void OnErrorFixCommandExecute(RuleConstraintViolation violation)
        {
            var command = new CorrectRuleConstraintViolationCommand() { Violation = violation };
            // The check is repeated because the solution may have changed since the view asked
            // whether the command may run.
            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        /// <summary>
        /// Not supported in this context
        /// </summary>
        /// <param name="violation">Rulesviolation from which to retrieve data</param>
        /// <param name="logger">Logger for logging exceptions</param>
        public void OnGoToCommand(RuleConstraintViolation violation, ILogger logger)
        {
            // This always throws, so callers must not bind navigation to this service.
            throw new NotImplementedException("Undo in this context is not possible");
        }

        /// <summary>
        /// Does the UnDo clear redo
        /// </summary>
        public void UndoWithRedoClear()
        {
            var command = new UndoWithRedoClearCommand();
            command.Execute(null);
        }

        #endregion
    }
}
