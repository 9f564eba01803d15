namespace SearchEngine.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// The search box (StringSearchViewModel): its search text, start and clear, and the hint of a found article
    /// number with the navigation to its configuration.
    /// </summary>
    public partial class StringSearchView : UserControl
    {
        public StringSearchView()
        {
            InitializeComponent();
        }
    }
}
