using System.Linq;
using System.Linq.Expressions;
using Cyravex.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.DeviceChooser
{
    /// <summary>
    /// Represents one item in the project list.
    /// </summary>
    public class ProjectItemViewModel : ViewModelBase
    {
        #region fields

        private Project _project;
        private ConfiguratorCore _configuratorCore;
        private bool _isCheckBoxSelected;

        #endregion //fields

        #region constructor

        /// <summary>
        /// Creates a new project item view model.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="configuratorCore"></param>
        public ProjectItemViewModel(Project project, ConfiguratorCore configuratorCore)
        {
            _project = project;
            _configuratorCore = configuratorCore;
            // The checkbox starts from the core's selection, matched by Id rather than by
            // reference, so a different Project instance with the same Id still shows as checked.
            _isCheckBoxSelected = _configuratorCore.SelectedProjects.Any(item => item.Id == project.Id);
        }

        #endregion //constructor

        #region properties

        /// <summary>
        /// Gets the device count.
        /// </summary>
        public int DeviceCount
        {
            get
            {
                // Returns zero once Reset has cleared the project; ProjectName has no such guard
                // and throws after Reset.
                if (null == _project)
                {
                    return 0;
                }
                var directDevices = ProjectHelper.GetDirectDevices(_configuratorCore.SolutionGraph, _project, false);
                return directDevices.Count();
            }
        }

        /// <summary>
        /// Gets or sets the is selected value to current project.
        /// </summary>
        public bool IsCheckBoxSelected
        {
            get { return _isCheckBoxSelected; }
            set
            {
                // The setter always adds or removes, even when the value is unchanged; setting
                // true twice adds the project twice to SelectedProjects, and each change fires
                // that collection's CollectionChanged.
                _isCheckBoxSelected = value;
                if (_isCheckBoxSelected)
                {
                    _configuratorCore.SelectedProjects.Add(_project);
                }
                else
                {
                    _configuratorCore.SelectedProjects.Remove(_project);
                }
                RaisePropertyChanged(() => IsCheckBoxSelected);
            }
        }

        /// <summary>
        /// Gets the project name.
        /// </summary>
        public string ProjectName
        {
            get { return _project.Name; }
        }

        #endregion //properties

        #region IDisposable Members

        /// <summary>
        /// Resets the view model.
        /// </summary>
        public override void Reset()
        {
            // Dropping the core here also means the count and the checkbox setter cannot be used
            // after Reset.
            _configuratorCore = null;
            _project = null;
        }

        #endregion //IDisposable Members
    }
}
