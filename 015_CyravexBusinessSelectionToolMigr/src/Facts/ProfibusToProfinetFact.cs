/*
 * Fact with one flag, named for migrating Profibus to Profinet, that is set in the constructor and
 * can still be written afterwards.
 */
namespace Cyravex.Business.SelectionTool.Migration.Facts
{
    using Cyravex.Rule.Fact;

    public class ProfibusToProfinetFact : IFact
    {
        public ProfibusToProfinetFact(bool migrateProfibusToProfinet)
        {
            this.MigrateProfibusToProfinet = migrateProfibusToProfinet;
        }

        public bool MigrateProfibusToProfinet { get; set; }
    }
}
