/*
 * Defines the creation and selection messages for projects. Both pass their projects to
 * identifiable-message bases and read them back from Identifiables, using as-casts and OfType so
 * entries of other types come back as null or are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;
using Project = Cyravex.Business.SelectionTool.Model.Project;

namespace Cyravex.Business.SelectionTool.Messages
{
    /// <summary>
    /// Raised with exactly one project, which Project reads back as the first identifiable.
    /// </summary>
    public class ProjectCreatedMessage : IdentifiableCreatedMessage
    {
        public ProjectCreatedMessage(object sender, Project project) : base(sender, project) { }

        /// <summary>
        /// Gets the project.
        /// </summary>
        /// <value>
        /// The project.
        /// </value>
        public Project Project { get { return Identifiables.First() as Project; } }
    }

    /// <summary>
    /// Accepts one project or a sequence; Project returns only the first, Projects all Project
    /// entries.
    /// </summary>
    public class ProjectsSelectedMessage : IdentifiableSelectedMessage
    {
        public ProjectsSelectedMessage(object sender, Project project) : base(sender, project) {}

        public ProjectsSelectedMessage(object sender, IEnumerable<Project> projects) : base(sender, projects) {}

        /// <summary>
        /// First throws if a sequence constructor was given an empty sequence.
        /// </summary>
        public Project Project { get { return Identifiables.First() as Project; } }
        public IEnumerable<Project> Projects { get { return Identifiables.OfType<Project>(); } }
    }
}
