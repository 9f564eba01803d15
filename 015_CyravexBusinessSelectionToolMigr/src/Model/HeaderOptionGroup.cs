namespace Cyravex.Business.SelectionTool.Migration.Model
{
    /// <summary>
    ///  Stellt eine Gruppe von Auswahloptionen dar, die mit einer Überschrift innerhalb einer anderen Gruppe angezeigt wird.
    /// </summary>
    public class HeaderOptionGroup : OptionGroup
    {
        #region Ctor
        /// <summary>
        ///  Erstellt eine neue Instanz von <see cref="HeaderOptionGroup"/> mit der angegebenen Id und dem Text-Schlüssel.
        /// </summary>
        public HeaderOptionGroup(Ids id, string textId) : base(id, textId)
        {
        }
        #endregion Ctor
    }
}
