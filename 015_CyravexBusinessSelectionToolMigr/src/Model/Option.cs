namespace Cyravex.Business.SelectionTool.Migration.Model
{
    /// <summary>
    ///  Basis aller Auswahloptionen, die einer <see cref="OptionGroup"/> hinzugefügt werden.
    /// </summary>
    public abstract class Option : TextIdentifiable
    {
        #region Ctor
        /// <summary>
        ///  Erstellt eine neue Instanz von <see cref="Option"/> mit der angegebenen Id und dem Text-Schlüssel.
        /// </summary>
        protected Option(Ids id, string textId)
            : base(id, textId)
        {
        }
        #endregion Ctor
    }
}
