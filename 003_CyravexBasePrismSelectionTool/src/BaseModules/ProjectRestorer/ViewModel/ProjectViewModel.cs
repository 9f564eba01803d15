/*
 * Holds one saved project entry as read-only values: name, timestamp, a preformatted timestamp
 * string and file path, all fixed at construction.
 */
using System;
using System.Globalization;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer.ViewModel
{
    public class ProjectViewModel:ViewModelBase
    {
        public ProjectViewModel(string name,DateTime dateTime,string filePath)
        {
            Name = name;
            DateTime = dateTime;
            // The string is formatted once with the culture current at construction, so a later
            // culture change does not alter it.
            DateTimeString= dateTime.ToString( CultureInfo.CurrentCulture);
            FilePath = filePath;
            
        }

        public DateTime DateTime { get; }
        public string DateTimeString { get; }
        public string FilePath { get; }
        public string Name { get; }
    }
}
