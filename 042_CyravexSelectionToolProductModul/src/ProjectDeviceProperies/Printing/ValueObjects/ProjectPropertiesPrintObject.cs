/*
 * Holds the already formatted strings for one project print block: each value property pairs with
 * a …Description property carrying its localized label, FeaturesDescription is the section title
 * and ProjectName is the full heading.
 */
namespace Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.Printing.ValueObjects
{
    public class ProjectPropertiesPrintObject
    {
        public string CreationTime { get; set; }

        public string CreationTimeDescription { get; set; }

        public string Editor { get; set; }

        public string EditorDescription { get; set; }

        public string FeaturesDescription { get; set; }

        public string LastWriteTime { get; set; }

        public string LastWriteTimeDescription { get; set; }

        public string Notes { get; set; }

        public string NotesDescription { get; set; }

        public string ProjectName { get; set; }
    }
}
