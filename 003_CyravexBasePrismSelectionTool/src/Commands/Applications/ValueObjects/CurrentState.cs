namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects
{
    /// <summary>
    /// The app module and the view of the current application state.
    /// </summary>
    public class CurrentState
    {
        public CurrentState(string appModule, string view)
        {
            AppModule = appModule;
            View = view;
        }

        public string AppModule { get; }

        public string View { get; }
    }
}
