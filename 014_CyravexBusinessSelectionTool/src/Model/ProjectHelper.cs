/*
 * Links devices to a project in an ISolutionGraph through project-to-device association edges, and
 * reads or removes those devices. AddDevice inserts new device nodes, then wires them through the
 * private Plug with its checks off. The public Plug wires devices that must already be in the
 * graph. The readers return devices reached from the project, optionally ordered by name.
 */
namespace Cyravex.Business.SelectionTool.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Cyravex.Graph;

    public static class ProjectHelper
    {
        /// <summary>
        /// Each device is checked and added inside the loop. If a later element is null or already
        /// present, the earlier ones remain as nodes with no edge to the project. An empty array
        /// changes nothing.
        /// </summary>
        public static void AddDevice(ISolutionGraph graph, Project project, params Device[] devices)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == project)
            {
                throw new ArgumentNullException("project");
            }

            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            if (!graph.Exists(project))
            {
                throw new SolutionGraphException("project does not exist");
            }
            
            foreach (var d in devices)
            {
                if (null == d)
                {
                    throw new SolutionGraphException("elements of devices must not be null");
                }

                if (graph.Exists(d))
                {
                    throw new SolutionGraphException("device exists");
                }

                graph.AddNode(d);
            }

            Plug(graph, project, false, false, devices);
        }

        public static IEnumerable<Device> GetDevices(ISolutionGraph graph, Project project, bool nameSorted = false)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == project)
            {
                throw new ArgumentNullException("project");
            }

            // Sorting is by Name ascending; without it, the order is whatever the graph returns.
            // This method does not check that the project is in the graph.
            if (nameSorted)
            {
                return graph.GetNodesFromOutgoingEdges<Device>(project).OrderBy(device => device.Name);
            }

            return graph.GetNodesFromOutgoingEdges<Device>(project);
        }

        /// <summary>
        /// Same contract as GetDevices, but it reads from GetDirectChildren instead of outgoing
        /// edges.
        /// </summary>
        public static IEnumerable<Device> GetDirectDevices(this ISolutionGraph graph, Project project, bool nameSorted = false)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == project)
            {
                throw new ArgumentNullException("project");
            }

            if (nameSorted)
            {
                return graph.GetDirectChildren<Device>(project, false).OrderBy(d => d.Name);
            }

            return graph.GetDirectChildren<Device>(project, false);
        }

        public static void Plug(ISolutionGraph graph, Project project, params Device[] devices)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == project)
            {
                throw new ArgumentNullException("project");
            }

            Plug(graph, project, true, true, devices);
        }

        /// <summary>
        /// With both flags on, the project and every device must exist, and no device may be null.
        /// AddDevice turns both flags off after validating and adding the devices itself. An edge
        /// is added only where none already joins the project and the device, so plugging the same
        /// device again adds no second edge.
        /// </summary>
        private static void Plug(ISolutionGraph graph, Project project, bool checkProject, bool checkDevices, params Device[] devices)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == project)
            {
                throw new ArgumentNullException("project");
            }

            if (checkDevices && devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            if (checkProject && !graph.Exists(project))
            {
                throw new SolutionGraphException("project does not exist");
            }

            foreach (var d in devices)
            {
                if (checkDevices && null == d)
                {
                    throw new SolutionGraphException("elements of devices must not be null");
                }

                if (checkDevices && !graph.Exists(d))
                {
                    throw new SolutionGraphException("device does not exist");
                }
                
                if (!graph.ExistsEdge(project, d))
                {
                    graph.AddEdge(new IdentifiableAssociation { Source = project, Target = d });
                }
            }
        }

        public static void RemoveAllDevices(ISolutionGraph graph, Project project)
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            if (null == project)
            {
                throw new ArgumentNullException("project");
            }

            // GetDevices does not require the project to exist. ToList finishes reading the
            // devices before Remove changes the graph.
            var children = GetDevices(graph, project).ToList();
            graph.Remove(children);
        }
    }
}
