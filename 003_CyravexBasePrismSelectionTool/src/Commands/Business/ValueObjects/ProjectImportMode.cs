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
        ReplaceItems,

        /// <summary>
        /// Imports conflicting devices into a new group, as NewGroup does.
        /// </summary>
        ImportIntoNewGroup,

        /// <summary>
        /// The import of the conflicting devices is cancelled: no import of them takes place, as
        /// for NoImport.
        /// </summary>
        Cancelled,

        /// <summary>
        /// Replaces the conflicting devices by the imported ones, as ReplaceItems does.
        /// </summary>
        ReplaceAndImport
    }
}
