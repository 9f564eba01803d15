/*
 * Builds a tree of view models that mirrors the project hierarchy of a solution graph and can
 * flatten that tree into a single sequence.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels
{
    public class ProjectViewModel
        : ViewModelBase
    {
        public ProjectViewModel(ISolutionGraph solutionGraph, Project project)
        {
            Project = project;

            // Each child constructs its own children, so the whole subtree is built here; the lazy
            // Select runs when the collection below copies it.
            var children = solutionGraph.GetDirectChildren<Project>(Project, false).Select(p => new ProjectViewModel(solutionGraph, p));
            Children = new ObservableCollection<ProjectViewModel>(children);
        }

        public ObservableCollection<ProjectViewModel> Children { get; private set; }

        public string Name => Project.Name;

        public Project Project { get; private set; }

        /// <summary>
        /// Yields depth-first in pre-order: for A with children B (holding C) and D, the order is
        /// A, B, C, D.
        /// </summary>
        public IEnumerable<ProjectViewModel> GetAsFlatList()
        {
            yield return this;

            foreach (var child in Children.SelectMany(child => child.GetAsFlatList()))
            {
                yield return child;
            }
        }
    }
}
