/*
 * Reports an error when a project's stored SizerDevicesCount differs from the number of its direct
 * child devices plus direct child projects. When scans the projects, and Then attaches the
 * violation to the first project that holds the property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    public class SizerProjectNotExtendibleRule : BaseRule
    {
        #region Constructors

        public SizerProjectNotExtendibleRule()
        {
            // Marks the violations from this rule as errors.
            RuleType = "Error";
        }

        #endregion Constructors

        #region Methods

        public override void Then()
        {
            base.Then();
            // Takes the first project that has the property, even if several do.
            Project project = SolutionGraph.GetIdentifiables<Project>().FirstOrDefault(projet =>
                projet.GetProperty("SizerDevicesCount") != null);
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = project,
                Rule = this
            });
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            foreach (Project project in SolutionGraph.GetIdentifiables<Project>())
            {
                object sizerDevicesCount = project.GetProperty("SizerDevicesCount");
                if (sizerDevicesCount != null)
                {
                    int count;
                    // A count that does not parse stops the scan and returns false, even if a
                    // later project would differ.
                    if (!int.TryParse(sizerDevicesCount.ToString(), out count))
                    {
                        return false;
                    }
                    List<Device> devices = SolutionGraph.GetChildren<Device>(project, false).ToList();
                    List<Project> configs = SolutionGraph.GetChildren<Project>(project, false).ToList();
                    // For example, a count of 3 with 2 devices and 1 child project matches, but 2
                    // devices and no child projects gives a mismatch.
                    if (devices.Count + configs.Count != count)
                    {
                        return true;
                    }
                }
            }
            // No projects, or no project with the property, means the rule does not fire.
            return false;
        }

        #endregion Methods
    }
}
