namespace Cyravex.SelectionTool.MainUIModule.View {
    /// <summary>
    /// The project view (<see cref="ViewModel.ProjectViewModel"/>): the solution and module navigation.
    /// </summary>
    public partial class ProjectView {
        public ProjectView() {
            InitializeComponent();
        }
    }
}
