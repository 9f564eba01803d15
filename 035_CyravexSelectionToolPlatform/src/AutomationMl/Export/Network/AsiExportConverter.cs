using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Network
{
    /// <summary>
    /// Converter zur Konvertierung von Solutiongraph zu AutomationML mit Netzwerk und ASI Ebene
    /// </summary>
    class AsiExportConverter : NetworkExportConverterBase
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public AsiExportConverter(ISolutionGraph solutionGraph, CAEXFile caexFile) : base(solutionGraph, caexFile)
        {
        }

        /// <summary>
        /// Fügt die ASI InternalLinks zum Automation Projekt hinzu
        /// </summary>
        private void AddAsiLayerLinks()
        {
            // InternalLinks prüfen
            CheckInternalLinks();

            // ASI Verbindungen ergänzen
            var internalLinks = AutomationProject.InternalLink.ToList();
            var links = TstStructureHelper.GetAsiConnections(SolutionGraph);
            // Connections for which CreateNodeLink returns null are dropped here, so the project
            // array never holds null entries.
            var asiConns = links.Select(CreateNodeLink).Where(asiConn => asiConn != null).ToList();
            internalLinks.AddRange(asiConns);
            // The array is replaced as a whole: existing links keep their order and the ASI links
            // follow. Nothing checks for duplicates, so each call appends again.
            AutomationProject.InternalLink = internalLinks.ToArray();
        }

        /// <summary>
        /// Neue Elemente hinzufügen.
        /// </summary>
        public override void AddItems()
        {
            // This converter adds only the ASI layer links.
            AddAsiLayerLinks();
        }
    }
}
