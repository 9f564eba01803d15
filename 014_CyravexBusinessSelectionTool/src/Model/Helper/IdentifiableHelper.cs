/*
 * Adds new Project nodes to a solution graph and links each one under an existing target with an
 * association edge. AddProjects validates and inserts the nodes, then hands them to Plug, which
 * adds only the missing target-to-project edges.
 */
using System;

namespace Cyravex.Business.SelectionTool.Model.Helper
{
    public static class IdentifiableHelper
    {
        public static void AddProjects(ISolutionGraph graph, Project target, params Project[] newProjects)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == target)
                throw new ArgumentNullException("target");

            if (!graph.Exists(target))
                throw new SolutionGraphException("target does not exist");

            if (null == newProjects)
                throw new ArgumentNullException("newProjects");

            // Nodes are added one at a time, so a null or existing element throws after earlier
            // ones are in the graph but before any edge is created. Listing the same project twice
            // throws on its second occurrence.
            foreach (Project newProject in newProjects)
            {
                if (null == newProject)
                    throw new SolutionGraphException("elements of 'newProjects' must not be null");

                if (graph.Exists(newProject))
                    throw new SolutionGraphException("source exists");

                graph.AddNode(newProject);
            }

            // Both checks are off because the target and every project were already validated
            // above.
            Plug(graph, target, false, false, newProjects);
        }

        private static void Plug(ISolutionGraph graph, Identifiable target, bool checkTarget, bool checkProjects, params Project[] projects)
        {
            if (null == graph)
                throw new ArgumentNullException("graph");

            if (null == target)
                throw new ArgumentNullException("target");

            if (checkProjects && (null == projects))
                throw new ArgumentNullException("projects");

            if (checkTarget && !graph.Exists(target))
                throw new SolutionGraphException("target does not exist");

            foreach (Project project in projects)
            {
                if (checkProjects && null == project)
                    throw new SolutionGraphException("elements of projects must not be null");

                if (checkProjects && !graph.Exists(project))
                    throw new SolutionGraphException("device does not exist");

                // Existing edges are skipped, so plugging the same project to the same target
                // twice leaves one edge.
                if (!graph.ExistsEdge(target, project))
                    graph.AddEdge(new IdentifiableAssociation() { Source = target, Target = project });
            }
        }
    }
}
