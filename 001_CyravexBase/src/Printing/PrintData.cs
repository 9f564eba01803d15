namespace Cyravex.Base.Printing
{
    /// <summary>
    ///  The content a print provider hands over for printing: the content object is registered in the
    /// report under its content name, and an empty template path means the default template.
    /// </summary>
    public class PrintData
    {
        public PrintData(object content, string contentName, string templatePath = null)
        {
            Content = content;
            ContentName = contentName;
            TemplatePath = templatePath;
        }

        /// <summary>
        ///  The object the report binds to.
        /// </summary>
        public object Content { get; private set; }

        /// <summary>
        ///  Must match the data source name the template expects.
        /// </summary>
        public string ContentName { get; private set; }

        public string TemplatePath { get; private set; }
    }
}
