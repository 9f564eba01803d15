/*
 * Rule fact collecting migration candidates, each pairing a source with a solution graph.
 * Candidates are added through two overloads, with no null or duplicate checks, and are removed by
 * source.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    public class MigratedSolutionGraphFact : IFact
    {
        #region Fields
        private readonly List<MigrationCandidate> _migrationCandidates;
        #endregion

        #region Constructors
        public MigratedSolutionGraphFact()
        {
            _migrationCandidates = new List<MigrationCandidate>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the list itself, so enumerating it after later additions sees them.
        /// </summary>
        public IEnumerable<MigrationCandidate> MigrationCandidates => _migrationCandidates;
        #endregion

        #region Methods
        public void AddMigrationCandidate(MigrationCandidate migrationCandidate)
        {
            _migrationCandidates.Add(migrationCandidate);
        }

        public void AddMigrationCandidate(Identifiable source, ISolutionGraph solutionGraph)
        {
            _migrationCandidates.Add(new MigrationCandidate(source, solutionGraph));
        }

        public void RemoveMigrationCandidatesForSourceDevice(Identifiable source)
        {
            // Removes every candidate whose Source == source, so duplicates added earlier are all
            // removed together.
            _migrationCandidates.RemoveAll(candidate => candidate.Source == source);
        }
        #endregion
    }
}
