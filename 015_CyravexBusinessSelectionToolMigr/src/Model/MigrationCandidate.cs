using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Business.SelectionTool.Migration.Model
{
    /// <summary>
    ///  Ein Migrationsergebnis: der Graph mit dem migrierten Gerät zu einem Quellgerät.
    /// </summary>
    public class MigrationCandidate
    {
        #region Ctor
        public MigrationCandidate(Identifiable source, ISolutionGraph solutionGraph)
        {
            Source = source;
            SolutionGraph = solutionGraph;
        }
        #endregion Ctor

        #region Properties
        /// <summary>
        ///  Das Quellgerät, aus dem der Kandidat erzeugt wurde.
        /// </summary>
        public Identifiable Source { get; }

        /// <summary>
        ///  Der Graph, der das migrierte Gerät enthält.
        /// </summary>
        public ISolutionGraph SolutionGraph { get; }
        #endregion Properties
    }
}
