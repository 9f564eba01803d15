/*
 * Creates racks under a given device from a list of article entries and returns them all in one
 * transaction context. CheckExecuteParameter rejects a missing device, an empty list, or any entry
 * whose multiplier is below 1, whose Mlfb is empty or whose properties are null. ExecuteInternal
 * then runs CreateRacks over every entry and flattens the results, so each entry yields Multiplier
 * racks. Each rack copies the entry's properties except Id, gets a generated name and the device's
 * IsOrder flag, and the device is returned as the result's fact.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System.Collections.Generic;
    using System.Linq;
    using static Base.SelectionTool.GlobalConstants;
    using Base.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Commands.Exceptions;
    using Commands.Logging;
    using Messaging;
    using Text;
    using Transaction;
    using ValueObjects;

    /// <summary>
    ///     This command creates a new <see cref="Rack" /> as child of a given <see cref="Device" /> (Target)
    /// </summary>
    public class CreateRacksCommand : BusinessCommand
    {
        private const string RackCreate = "SGA.RackCreate";

        private IList<ArticleMetaInfo> _articleMetaInfos;

        /// <summary>
        ///     Additional informations about racks to create.
        /// </summary>
        /// <remarks>
        ///     These informations are collected in the regarded command factory.
        /// </remarks>
        /// <value>A list of all collected additional informations</value>
        public IList<ArticleMetaInfo> ArticleMetaInfos
        {
            // Created lazily and handed out by reference; there is no setter, so callers fill this
            // same list directly.
            get { return _articleMetaInfos ?? (_articleMetaInfos = new List<ArticleMetaInfo>()); }
        }

        /// <inheritdoc />
        protected override string CommandActionContext
        {
            get { return "Create racks"; }
        }

        /// <summary>
        /// The device to which a new racks will be added
        /// </summary>
        public Device Device { get; set; }

        /// <inheritdoc />
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <inheritdoc />
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <inheritdoc />
        protected override bool CheckExecuteParameter()
        {
            if (null == Device)
            {
                throw new CommandException("device not set as command property");
            }

            // A single invalid entry rejects the whole command, not just that entry.
            if (!ArticleMetaInfos.Any() || ArticleMetaInfos.Any(a => a.Multiplier < 1 || string.IsNullOrEmpty(a.Mlfb) || a.Properties == null))
            {
                throw new CommandException("ArticleMetaInfos not set as command property");
            }
            return true;
        }

        /// <summary>
        /// Builds the base text plus a numeric suffix, starting at _1, by scanning the device's
        /// racks once in the order returned and bumping the suffix whenever the current candidate
        /// equals the rack at that position. Example: with existing racks named X_1 and then X_2,
        /// the candidate goes from X_1 to X_2 to X_3.
        /// </summary>
        private string CreateRackName()
        {
            string rackName = TextAppComponent.GetText("SGA.CR.1");
            // Read fresh on every call, since the name is generated once per new rack.
            List<Rack> racks = DeviceHelper.GetRacks(SolutionGraph, Device, false).ToList();

            string name = rackName + "_1";
            int suffix = 1;
            for (int i = 0; i < racks.Count(); i++)
            {
                if (name == racks[i].Name)
                {
                    suffix++;
                    name = rackName + "_" + suffix;
                }
            }
            return name;
        }

        private IEnumerable<Rack> CreateRacks(ArticleMetaInfo rackMetaInfo)
        {
            // Repeats the checks from CheckExecuteParameter, so an invalid entry yields an empty
            // list here instead of throwing.
            if (null == Device || string.IsNullOrEmpty(rackMetaInfo.Mlfb) || rackMetaInfo.Properties == null || rackMetaInfo.Multiplier < 1)
            {
                return new List<Rack>();
            }

            var result = new List<Rack>();

            for (int i = 0; i < rackMetaInfo.Multiplier; i++)
            {
                Rack newRack = SolutionGraph.CreateRack(Device, rackMetaInfo.Mlfb);
                foreach (KeyValuePair<string, object> property in rackMetaInfo.Properties)
                {
                    // The source entry's Id is never copied onto the new rack.
                    if (property.Key == "Id")
                    {
                        continue;
                    }
                    newRack.Properties.Add(property.Key, property.Value);
                }
                newRack.Name = CreateRackName();
                newRack.IsOrder = Device.IsOrder;
                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(newRack, SolutionGraph, ProductService);

                result.Add(newRack);
            }

            // Runs once per entry, after all of its racks are made, however large Multiplier is.
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Device);

            return result;
        }

        /// <inheritdoc />
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // Example: two entries with multipliers 2 and 3 give one list of five racks, and both
            // messages below refer to that same list.
            var racks = ArticleMetaInfos.SelectMany(CreateRacks).ToList();

            var rackCreatedMessage = new RackCreatedMessage(this, racks);
            var rackRemovedMessage = new RackRemovedMessage(this, racks);

            TransactionContext transactionContext = new TransactionContext(RackCreate, rackCreatedMessage, rackRemovedMessage);

            return new CommandResult {TransactionContext = transactionContext, Facts = new[] {Device}};

        }
    }
}
