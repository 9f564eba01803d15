/*
 * Rebuilds the regional price groups of the change set from the headquarter price groups of the
 * currently configured family. It reloads the family structure from the configured file through
 * the IPC service and opens a transaction. It then drops the existing regional relations under the
 * single PriceGroups root. Next it creates one regional group per headquarter group and links each
 * to a copy of its headquarter group. The old and the new regional groups are reported together in
 * the committed message.
 */
using Cyravex.Business.Messages;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Prices;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;
using Cyravex.ServiceLocation;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Services;
using IpcPromotionTool.Base.IpcPromotionTool.Settings;
using Business.ProductDefinition.Extension.Structure;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Factories;


namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class CreateRegionalPriceGroupsCommand : ChangeSetCommand
    {
        public override void Execute(object parameter)
        {
            var priceGroups = ChangeSetHelper.GetChangeSetRoots<PriceGroups>(ChangeSetGraph).ToList();
            if (priceGroups.Count > 1)
            {
                throw new CommandException("More than one priceGroup, This is not specified.");
            }
           
            // Lade Familie neu um die aktuell eingestellten HQ-Preisgruppen zu bekommen
            var appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();
            var service = ServiceLocator.Current.GetInstance<IIpcService>();
            // The as-cast yields null when the service returns anything other than an
            // IProductDefinitionGraph. The check below then throws before any transaction is
            // opened.
            var familyGraph = service.GetIpcFamilyStructure(appSettings.IpcCapdFilePath, true) as IProductDefinitionGraph;
            if (null == familyGraph)
            {
                throw new CommandException("familyGraph not found");
            }

            BeginTransaction("ChangeSet -> Create regional price groups from headquater price groups");

            var priceGroup = priceGroups.FirstOrDefault();
            if(!priceGroups.Any())
            {
                priceGroup = BusinessFactory.CreatePriceGroups();
                ChangeSetHelper.AddChangeSetRoots(ChangeSetGraph, priceGroup);
            }

            // Holds both the previous regional groups and the newly created ones, so the single
            // list in the context covers every group touched.
            var newRegionalPriceGroups = new List<RegionalPriceGroup>();

            // vorherige regionale Preisgruppen mitsenden - "Entfernt"
            var oldRegionalpriceGroups = PriceGroupsHelper.GetRegionalPriceGroups(ChangeSetGraph).ToList();
            newRegionalPriceGroups.AddRange(oldRegionalpriceGroups);
            // vorherige regionalheitsrelationen entfernen
            PriceGroupsHelper.RemoveRegionalPriceGroups(ChangeSetGraph, priceGroup);

            // alle hq Preisgruppen holen
            var headquarterPriceGroups = PriceGroupHelper.GetAllAvailablePriceGroups(familyGraph);
            // Ordering by name fixes the creation order. For example, headquarter groups named B,
            // A and C yield regional groups A, B and C, in that order in the graph and in the
            // message list.
            foreach (var headquarterPriceGroup in headquarterPriceGroups.OrderBy(group => group.Name))
            {
                // A new PriceGroup is built from the headquarter group's name, note, headquarter
                // flag and color. This copy, not the family graph's object, is what gets linked
                // beneath the regional group.
                var headquarterPriceGroupCopy = new PriceGroup(headquarterPriceGroup.Name, headquarterPriceGroup.Note, headquarterPriceGroup.IsHeadquarter, headquarterPriceGroup.HexColor);
                var regionalPriceGroup = BusinessFactory.CreateRegionalPriceGroup();
                regionalPriceGroup.Name = headquarterPriceGroupCopy.Name;
                // Each new regional group starts with factor 1, the headquarter group's name and
                // color, and the headquarter flag cleared.
                regionalPriceGroup.Factor = 1;
                regionalPriceGroup.HexColor = headquarterPriceGroupCopy.HexColor;
                regionalPriceGroup.IsHeadquarter = false;
                PriceGroupsHelper.Add(ChangeSetGraph, priceGroup, regionalPriceGroup);
                // The regional group is attached to the root first, and only then is the
                // headquarter copy attached beneath it.
                PriceGroupsHelper.Add(ChangeSetGraph, regionalPriceGroup, headquarterPriceGroupCopy);
                newRegionalPriceGroups.Add(regionalPriceGroup);
            }

            // Changeset neu setzen
            var context = new TransactionContext("TextIds.PriceGroups.Create", new IdentifiableCreatedMessage(this, newRegionalPriceGroups), new IdentifiableRemovedMessage(this, newRegionalPriceGroups));

            CommitTransaction(context);
        }
    }
}
