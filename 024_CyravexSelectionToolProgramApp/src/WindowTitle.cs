namespace Cyravex.SelectionTool.Program.App
{
    /// <summary>
    ///     The main window's title: the application name, preceded by the open document's name when
    ///     there is one, e.g. "Plant - Selection Tool".
    /// </summary>
    public class WindowTitle
    {
        public string ApplicationName { get; set; }

        public string DocumentName { get; set; }

        public override string ToString()
        {
            if ( string.IsNullOrEmpty(this.DocumentName) )
            {
                return this.ApplicationName;
            }

            return string.Format("{0} - {1}", this.DocumentName, this.ApplicationName);
        }
    }
}
