/*
 * Value holding one migration message: its level, a text id and, optionally, the identifiable it
 * came from plus the names of the objects involved.
 */
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.ValueObjects
{
    public class InfoEntry 
    {
        /// <summary>
        /// Leaves SourceIdentifiable and InvolvedObjects null.
        /// </summary>
        public InfoEntry(MigrationInformationType errorLevel, string textId)
        {
            Level = errorLevel;
            TextId = textId;
        }

        /// <summary>
        /// When the last argument is omitted, InvolvedObjects is null. Only Level is fixed after
        /// construction; the other properties stay settable.
        /// </summary>
        public InfoEntry(MigrationInformationType errorLevel, string textId, Identifiable sourceIdentifiable, string[] involvedObjects = null)
        {
            Level = errorLevel;
            TextId = textId;
            SourceIdentifiable = sourceIdentifiable;
            InvolvedObjects = involvedObjects;
        }

        public string[] InvolvedObjects { get; set; }

        public MigrationInformationType Level { get; private set; }

        public Identifiable SourceIdentifiable { get; set; }

        public string TextId { get; set; }
    }
}
