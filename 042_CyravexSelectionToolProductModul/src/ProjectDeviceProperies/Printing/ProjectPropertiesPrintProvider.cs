/*
 * Supplies printable cover-sheet data for a Project. CanPrint accepts Project targets, and
 * GetPrintData builds a single ProjectPropertiesPrintObject under the "ProjectPropertiesData" key.
 * Values come from the project, and their labels come from the text component resolved in the
 * constructor. The heading is the project name prefixed with the "CoverSheet" text. Sorting is 1,
 * so this block comes before the device provider's, which sorts at 2.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Printing;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.Printing.ValueObjects;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Product.Modules.ProjectDeviceProperies.Printing
{
    public class ProjectPropertiesPrintProvider : ISingleContentPrintProvider
    {
        private ITextAppComponent _textAppComponent;

        public ProjectPropertiesPrintProvider()
        {
            DefineServices();
        }

        private void DefineServices()
        {
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
        }

        public string ProviderId
        {
            get { return "ProjectProperties"; }
        }

        public int Sorting
        {
            get { return 1; }
        }

        public bool CanPrint(object printTarget)
        {
            if (printTarget is Project)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A target that is not a Project yields null.
        /// </summary>
        public PrintData GetPrintData(object printTarget)
        {
            Project currentProject = printTarget as Project;
            if (currentProject == null)
            {
                return null;
            }

            // For example, if "CoverSheet" resolves to "Cover sheet" and the project is named
            // "Plant A", the heading is "Cover sheet: Plant A".
            string projectText = _textAppComponent.GetText("CoverSheet") + ": " + currentProject.Name;
            return new PrintData(CreateProjectPrintObject(currentProject, projectText), "ProjectPropertiesData");
        }

        /// <summary>
        /// The heading text is taken ready-made and stored as ProjectName. The editor and notes are
        /// null when the stored values are not strings. Dates use the text component's current
        /// culture format. The result always holds exactly one element.
        /// </summary>
        public IEnumerable<ProjectPropertiesPrintObject> CreateProjectPrintObject(Project project,
                                                                                  string projectText)
        {
            string featuresDescription = _textAppComponent.GetText("DeviceOverview.Properties");
            string editor = project.Properties.GetKeyValue("Editor") as string;
            string notes = project.Properties.GetKeyValue("ItemNotes") as string;
            string creationTime = project.CreationTime.ToString(_textAppComponent.CurrentCulture.DateTimeFormat);
            string lastWriteTime = project.LastWriteTime.ToString(_textAppComponent.CurrentCulture.DateTimeFormat);
            string editorDescription = _textAppComponent.GetText("PDO.OV.User");
            string creationTimeDescription = _textAppComponent.GetText("PDO.OV.CreateTime");
            string lastWriteTimeDescription = _textAppComponent.GetText("PDO.OV.LastChangeTime");
            string notesDescription = _textAppComponent.GetText("PDO.OV.Note");

            return Enumerable.Repeat(new ProjectPropertiesPrintObject
                                     {
                                         CreationTime = creationTime,
                                         CreationTimeDescription = creationTimeDescription,
                                         Editor = editor,
                                         EditorDescription = editorDescription,
                                         FeaturesDescription = featuresDescription,
                                         LastWriteTime = lastWriteTime,
                                         LastWriteTimeDescription = lastWriteTimeDescription,
                                         Notes = notes,
                                         NotesDescription = notesDescription,
                                         ProjectName = projectText
                                     }, 1);
        }

        public bool IsDefaultSelected()
        {
            return true;
        }
    }
}
