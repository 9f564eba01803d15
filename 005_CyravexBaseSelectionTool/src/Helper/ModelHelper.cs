using System;
using System.Linq;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;

namespace Cyravex.Base.SelectionTool.Helper
{
    /// <summary>
    /// Builds default project and solution names and unique element names.
    /// </summary>
    public static class ModelHelper
    {
        /// <summary>
        /// Create the name of a new project based on the culture supplied by the given text service application component
        /// </summary>
        /// <param name="graph">The solution graph.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="defaultProjectNameId">The resourceID or TextID of the default project name.</param>
        /// <param name="textAppComponent">The text application component.</param>
        /// <returns>
        /// The culture specific default project name of the project.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// parent
        /// or
        /// textAppComponent
        /// or
        /// defaultProjectNameId
        /// </exception>
        public static string CreateDefaultProjectName(ISolutionGraph graph, Project parent, string defaultProjectNameId, ITextAppComponent textAppComponent)
        {
            if (null == parent)
            {
                throw new ArgumentNullException("parent");
            }

            if (textAppComponent == null)
            {
                throw new ArgumentNullException("textAppComponent");
            }

            if (string.IsNullOrEmpty(defaultProjectNameId))
            {
                throw new ArgumentNullException("defaultProjectNameId");
            }
            // Only the direct children of the parent are checked for name clashes, so projects
            // elsewhere in the graph may share the name.
            string baseName = textAppComponent.GetText(defaultProjectNameId);

            // The graph is not null-checked, unlike the other arguments.
            var children = graph.GetDirectChildren<Project>(parent, false);

            // With the format "{0}{1}" and a base name of "Project", the first name is "Project1";
            // if that exists, "Project2" is tried, and so on.
            return CreateGraphElementName(children, "{0}{1}", baseName, true);
        }

        /// <summary>
        /// Creates a default solution name.
        /// </summary>
        /// <param name="textAppComponent">The text service application component.</param>
        /// <returns>The default solution name text from the current culture</returns>
        public static string CreateDefaultSolutionName(ITextAppComponent textAppComponent)
        {
            return textAppComponent.GetText("SGA.DefaultSolutionName");
        }

        /// <summary>
        /// Creates the graph element name.
        /// If within the given arguments an empty string or null is given, all entities with said IDs are matched as well
        /// </summary>
        /// <param name="existingElements">The existing elements.</param>
        /// <param name="format">The format.</param>
        /// <param name="baseName">Name of the base.</param>
        /// <param name="initalNameWithFormat">if set to <c>true</c> [inital name with format].</param>
        /// <returns></returns>
        public static string CreateGraphElementName(System.Collections.Generic.IEnumerable<GraphElement> existingElements, string format, string baseName, bool initalNameWithFormat)
        {
            // Duplicate names among the existing elements are collapsed by the set; the comparison
            // is exact and case-sensitive.
            var existingProductNames = new System.Collections.Generic.HashSet<string>(existingElements.Select(pc => pc.Name));
            // When initalNameWithFormat is false the bare base name is tried first, and numbering
            // then starts at 2, e.g. "Net", then "Net2".
            string initalName = initalNameWithFormat ? string.Format(format, baseName, 1) : baseName;

            if (!existingProductNames.Contains(initalName))
            {
                return initalName;
            }

            int i = 2;
            // Ends at the first unused number; numbers that were skipped are not reused until they
            // become the lowest free one.
            while (existingProductNames.Contains(string.Format(format, baseName, i)))
            {
                i++;
            }
            return string.Format(format, baseName, i);
        }
    }
}
