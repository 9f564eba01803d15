/*
 * Runs the promotion tool's commands against a fresh change set and checks both what lands in it
 * and the id of the transaction context committed last. Commands are built without arguments, yet
 * their changes show up in the graph that Env registers and hands to the service locator. Each
 * test therefore builds its own Env before any command runs.
 */
using System.Linq;
using Business.ProductDefinition.Extension.Factories;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;
using IpcPromotionTool.Base.IpcPromotionTool.Commands;
using IpcPromotionTool.Base.IpcPromotionTool.Text;
using Xunit;

namespace IpcPromotionTool.Base.IpcPromotionTool.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test starts with its own container and
        /// change set.
        /// </summary>
        private readonly Env _env = new Env();

        /// <summary>
        /// The id of the current transaction's context, compared with the text ids below; it is
        /// null when there is no context.
        /// </summary>
        private string Committed => _env.Manager.Transaction.Context?.Id;

        private TransactionState State => ((ITransactionState)_env.Manager.Transaction).State;

        [Fact]
        public void RegionalPriceGroups_AreCreatedUnderOneRootAndTheRootGoesWithTheLastOne()
        {
            new CreateRegionalPriceGroupCommand().Execute(null);
            new CreateRegionalPriceGroupCommand().Execute(null);

            // Both creations share one PriceGroups root.
            var root = ChangeSetHelper.GetChangeSetRoots<PriceGroups>(_env.Graph).Single();
            var groups = PriceGroupsHelper.GetRegionalPriceGroups(_env.Graph).ToList();
            Assert.Equal(2, groups.Count);
            Assert.Equal(TextIds.PriceGroups.Create, Committed);
            Assert.Equal(TransactionState.Completed, State);

            var remove = new RemoveRegionalPriceGroupCommand();
            // Without a regional group set, the command cannot execute.
            Assert.False(remove.CanExecute(null));
            foreach (var group in groups)
            {
                remove.RegionalPriceGroup = group;
                // Before each removal the same root is still there; it goes only with the last
                // group.
                Assert.Same(root, ChangeSetHelper.GetChangeSetRoots<PriceGroups>(_env.Graph).Single());
                remove.Execute(null);
            }
            Assert.Empty(ChangeSetHelper.GetChangeSetRoots<PriceGroups>(_env.Graph));
        }

        [Fact]
        public void TwoRootsOrMissingGroups_ThrowBeforeATransactionBegins()
        {
            // With two roots added directly, every command below is expected to throw a
            // CommandException, and none may leave a transaction in the Started state.
            ChangeSetHelper.AddChangeSetRoots(_env.Graph, BusinessFactory.CreatePriceGroups(), BusinessFactory.CreatePriceGroups());

            Assert.Throws<CommandException>(() => new CreateRegionalPriceGroupCommand().Execute(null));
            Assert.Throws<CommandException>(() => new RemoveRegionalPriceGroupCommand { RegionalPriceGroup = BusinessFactory.CreateRegionalPriceGroup() }.Execute(null));
            Assert.Throws<CommandException>(() => new ChangePriceGroupRelationCommand { RegionalPriceGroup = BusinessFactory.CreateRegionalPriceGroup() }.Execute(null));
            Assert.Throws<CommandException>(() => new EditLPriceCommand().Execute(null));
            Assert.NotEqual(TransactionState.Started, State);
        }

        [Fact]
        public void PriceGroupRelation_IsAddedAndRemoved()
        {
            new CreateRegionalPriceGroupCommand().Execute(null);
            var regional = PriceGroupsHelper.GetRegionalPriceGroups(_env.Graph).Single();
            var headquarter = new PriceGroup("A", "note", true, "#fff");
            var command = new ChangePriceGroupRelationCommand { RegionalPriceGroup = regional, HeadquaterPriceGroup = headquarter, RelationChangeAction = RelationChangeActions.Add };

            command.Execute(null);
            Assert.Same(headquarter, PriceGroupsHelper.GetHeadquaterPriceGroups(_env.Graph, regional).Single());
            Assert.Equal(TextIds.PriceGroups.RelationChange, Committed);

            // The same command removes the relation once its action is switched.
            command.RelationChangeAction = RelationChangeActions.Remove;
            command.Execute(null);
            Assert.Empty(PriceGroupsHelper.GetHeadquaterPriceGroups(_env.Graph, regional));
        }

        [Fact]
        public void LPrice_IsCreatedChangedAndRemovedInCents()
        {
            var target = BusinessFactory.CreateRegionalPriceGroup();
            var command = new EditLPriceCommand { BasisBusinessObject = target, NewPrice = 12.5 };

            command.Execute(null);
            // 12.5 times 100 gives 1250 cents.
            Assert.Equal(1250, PricesHelper.GetChangedSinglePrice(_env.Graph, target).PriceCents);
            Assert.Equal(TextIds.SinglePrice.Create, Committed);

            command.NewPrice = 0.07;
            command.Execute(null);
            // 0.07 times 100 is 7.000000000000001 in double arithmetic, which still ends up as 7
            // cents.
            Assert.Equal(7, PricesHelper.GetChangedSinglePrice(_env.Graph, target).PriceCents);
            Assert.Equal(TextIds.SinglePrice.Change, Committed);

            // A null price removes the changed price, committed under its own text id.
            command.NewPrice = null;
            command.Execute(null);
            Assert.Null(PricesHelper.GetChangedSinglePrice(_env.Graph, target));
            Assert.Equal(TextIds.SinglePrice.Remove, Committed);

            // Nothing to remove: no transaction is begun.
            var begun = 0;
            // Subscribed only now, so only the final Execute, with nothing left to remove, is
            // counted.
            _env.Manager.Transaction.TransactionStarted += () => begun++;
            command.Execute(null);
            Assert.Equal(0, begun);
        }

        [Fact]
        public void GlobalSettings_AreCreatedOnceThenChanged()
        {
            new EditGlobalSettingsCommand { Key = GlobaleSettings.Keys.Currency, Value = "EUR" }.Execute(null);
            Assert.Equal(TextIds.GlobalSettings.Create, Committed);
            // A second command on the same key changes the setting instead of creating another.
            new EditGlobalSettingsCommand { Key = GlobaleSettings.Keys.Currency, Value = "USD" }.Execute(null);

            Assert.Equal(TextIds.GlobalSettings.Change, Committed);
            Assert.Equal("USD", ChangeSetHelper.GetChangeSetRoots<GlobaleSettings>(_env.Graph).Single().GetProperty(GlobaleSettings.Keys.Currency));
        }

        [Fact]
        public void PropertiesAndAssemblyCenter_AreRecordedInTheChangeSet()
        {
            new PropertiesChangedCommand { BusinessObjectName = "N12", PropertyKey = "Delivery", PropertyValue = "true" }.Execute(null);
            new PropertiesChangedCommand { BusinessObjectName = "N13", PropertyKey = "Delivery", PropertyValue = "false" }.Execute(null);
            var properties = InputElementsHelper.GetInputElementProperties(_env.Graph).ToList();
            Assert.Equal(2, properties.Count);
            Assert.Equal("true", properties[0].GetProperty("Delivery"));
            // Each new object name adds its own properties element, so the last commit is still a
            // creation.
            Assert.Equal(TextIds.InputElementProperties.Create, Committed);

            var center = new AssemblyCenter { ResponsibleAssemblyCenter = AssemblyCenter.China };
            new SetAssemblyCenterCommand { AssemblyCenter = center }.Execute(null);
            Assert.Same(center, AssemblyCenterHelper.GetAssemblyCenter(_env.Graph));
            // Without an assembly center, the command removes the one set before.
            new SetAssemblyCenterCommand().Execute(null);
            Assert.Null(AssemblyCenterHelper.GetAssemblyCenter(_env.Graph));
        }
    }
}
