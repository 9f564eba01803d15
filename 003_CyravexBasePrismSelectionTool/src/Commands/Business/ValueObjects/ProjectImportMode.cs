namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public enum ProjectImportMode
    {
        /// <summary>
        /// How an imported project is merged. NotDefined and NoImport mean no merge mode has been
        /// chosen or no import takes place.
        /// </summary>
        NewGroup,
        NewSolution,
        NotDefined,
        NoImport,
        ReplaceItems
    }
}
