/*
 * Rebuilds the connection cable group between a reader and its communication partner. Execute
 * first needs a reader article from the subclass and a visible, non-empty communication module
 * from the base. It then hides every list in the group. Depending on the preassembled-cable flag,
 * it shows either preassembled cables and accessories, or plugs, foreign plugs, unassembled
 * cables, foreign unassembled cables and accessories. After that it sets the information text and
 * the no-cables notice. Subclasses supply DeviceType, the reader article and the per-choice
 * information text id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    internal abstract class ConnectionCablesBase : UpdateCableGroupBase
    {
        protected ConnectionCablesBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer,
            ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// Passed as the first argument of the article group lookup for "ReaderSideAssembledCable"
        /// cables.
        /// </summary>
        protected abstract string DeviceType { get; }

        /// <summary>
        /// Any change to the connection type, module, cable group, preassembled flag or
        /// communication device reruns the whole rebuild.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return CommonConstants.PropertyName.ConnectionType;
                yield return CommonConstants.PropertyName.CommunicationModuleMlfb;
                yield return CommonConstants.PropertyName.ConnectionCableGroup;
                yield return CommonConstants.PropertyName.UsePreassembledCable;
                yield return CommonConstants.PropertyName.IdentCommunicationDevice;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition cableGroup = CommonStructureHelper.GetConnectionCableGroup(model);
            string mlfb = GetReaderMlfb(model);
            // Without a reader the method returns before hiding anything, so the group keeps
            // whatever it showed before.
            if (mlfb == null)
            {
                return;
            }

            Tuple<string, bool> communicationModule = GetCommunicationModuleAndVisiblity(model);
            // Item1 is the module article and Item2 its visibility. A hidden or empty module also
            // returns early, leaving the lists untouched.
            if (!communicationModule.Item2 || string.IsNullOrEmpty(communicationModule.Item1))
            {
                return;
            }
            string communicationModuleMlfb = communicationModule.Item1;

            UserSelectionConfiguratorOptionalBool usePreassembledCable =
                CommonStructureHelper.GetUsePreassembledCableOption(model, cableGroup);

            // Hiding must come before the Show calls. Otherwise lists from the other preassembled
            // choice would stay visible after the user switches.
            HideAllListsOfCableGroup(model, cableGroup);

            // With the flag unset, all lists stay hidden and the information option is not
            // touched, but the no-cables notice is still updated.
            if (usePreassembledCable.HasValue)
            {
                if (usePreassembledCable.Value)
                {
                    ShowPreassembledCables(model, cableGroup, mlfb, communicationModuleMlfb);
                }
                else
                {
                    ShowUnassembledCables(model, cableGroup, mlfb, communicationModuleMlfb);
                }

                UpdateInformationOption(model, cableGroup, mlfb, communicationModuleMlfb, usePreassembledCable.Value);
            }

            // This runs last, after the branch has filled or left hidden the group's lists.
            UpdateNoCablesInformation(model, cableGroup);
        }

        /// <summary>
        /// Yields up to two fixed foreign plugs. The 12-pin M16 female plug is yielded for
        /// MV420-group readers. The 9-pin sub-D plug is yielded when the communication article is
        /// in that plug group, unless the reader is in the RF210M group. Being an iterator, the
        /// service calls run only when the result is enumerated.
        /// </summary>
        private IEnumerable<ForeignArticleData> GetForeignPlugs(string readerMlfb, string communicationMlfb)
        {
            if (ServiceWrapper.IsMemberOfArticleGroup(readerMlfb, CommonConstants.ArticleGroup.ReaderMv420))
            {
                yield return CommonConstants.ForeignArticleDatas.Plug12PinM16Female;
            }

            if (ServiceWrapper.IsMemberOfArticleGroup(communicationMlfb,
                    CommonConstants.ArticleGroup.Plug9PinSubminDm) &&
                !ServiceWrapper.IsMemberOfArticleGroup(readerMlfb,
                    CommonConstants.ArticleGroup.ReaderRf210M))
            {
                yield return CommonConstants.ForeignArticleDatas.Plug9PinSubminDm;
            }
        }

        private IEnumerable<ForeignArticleData> GetForeignUnassembledCables(IGraph model)
        {
            // This checks the option derived from the connection rather than the module field that
            // Execute validated.
            Tuple<string, bool> communicationModule = GetCommunicationOptionFromConnection();
            if (IsSiemensIoLinkMaster(model, communicationModule))
            {
                yield return CommonConstants.ForeignArticleDatas.UnassembledCableIoLinkMaster;
            }
        }

        /// <summary>
        /// Mobile code readers always get the fixed "use assembled cables" text; every other reader
        /// falls back to the base choice.
        /// </summary>
        protected override string GetInformationTextId(IGraph model)
        {
            string readerMlfb = GetReaderMlfb(model);
            if (ServiceWrapper.IsMemberOfArticleGroup(readerMlfb, CommonConstants.ArticleGroup.MobileCodeReader))
            {
                return CommonConstants.RfidConfigurator.CableGroup.UseAssembledCables;
            }
            return base.GetInformationTextId(model);
        }

        /// <summary>
        /// Used by UpdateInformationOption. A null or empty id hides the cable information option.
        /// </summary>
        protected abstract string GetInformationTextId(string readerMlfb, string communicatonMlfb, bool preassembled);

        private IEnumerable<string> GetPlugs(IGraph model, string readerMlfb,
            string communicationMlfb)
        {
            // An IP20 IO-Link master gets no ordered plugs. Foreign plugs are decided separately
            // in GetForeignPlugs and are still shown.
            if (IsIp20IoLinkMaster(model))
            {
                return Enumerable.Empty<string>();
            }

            return ServiceWrapper.GetConnectionCablePlugs(readerMlfb, communicationMlfb);
        }

        protected abstract string GetReaderMlfb(IGraph model);

        /// <summary>
        /// For an IO-Link master, reader-side assembled cables from DeviceType's article group come
        /// first, followed by the regular unassembled cables. Both lookups run lazily when the
        /// result is enumerated.
        /// </summary>
        private IEnumerable<string> GetUnassembledCables(IGraph model, string readerMlfb,
            string communicationMlfb)
        {
            Tuple<string, bool> communicationModule = GetCommunicationOptionFromConnection();
            if (IsSiemensIoLinkMaster(model, communicationModule))
            {
                foreach (string mlfb in
                    ServiceWrapper.GetArticleGroupMembers(DeviceType, "ReaderSideAssembledCable"))
                {
                    yield return mlfb;
                }
            }
            foreach (
                string mlfb in
                    ServiceWrapper.GetUnassembledConnectionCables(readerMlfb, communicationMlfb))
            {
                yield return mlfb;
            }
        }

        /// <summary>
        /// This is true only when the IO-Link master check passes, the option carries a visible,
        /// non-empty article, and that article's SafetyClass property equals "IP20". A master
        /// recognized only through the connection type therefore never counts as IP20.
        /// </summary>
        private bool IsIp20IoLinkMaster(IGraph model)
        {
            Tuple<string, bool> communicationOption = GetCommunicationOption(model);

            if (!IsSiemensIoLinkMaster(model, communicationOption))
            {
                return false;
            }

            if (string.IsNullOrEmpty(communicationOption.Item1) || !communicationOption.Item2)
            {
                return false;
            }

            return ServiceWrapper.GetStringPropertyValue(communicationOption.Item1,
                       CommonConstants.Properties.SafetyClass) == "IP20";
        }

        /// <summary>
        /// The connection-derived option wins when it is visible and non-empty. Otherwise the
        /// module option is used, with an empty string standing in for an unset value, paired with
        /// its visibility.
        /// </summary>
        private Tuple<string, bool> GetCommunicationOption(IGraph model)
        {
            Tuple<string, bool> communicationOptionFromConnection = GetCommunicationOptionFromConnection();

            if (!string.IsNullOrEmpty(communicationOptionFromConnection.Item1) &&
                communicationOptionFromConnection.Item2)
            {
                return communicationOptionFromConnection;
            }

            UserSelectionConfiguratorOptionalString communicationModule =
                CommonStructureHelper.GetCommunicationModuleMlfbOption(model);

            return Tuple.Create(communicationModule.HasValue ? communicationModule.Value : string.Empty,
                communicationModule.Visible);
        }

        /// <summary>
        /// With a visible, non-empty article, membership in the IoLinkMaster article group decides.
        /// Otherwise the decision falls back to the connection type option being visible and equal
        /// to the IO-Link master connection type constant.
        /// </summary>
        private bool IsSiemensIoLinkMaster(IGraph model, Tuple<string, bool> communicationOption)
        {
            if (!string.IsNullOrEmpty(communicationOption.Item1) && communicationOption.Item2)
            {
                return ServiceWrapper.ProductService.IsMemberOfArticleGroup(communicationOption.Item1,
                    CommonConstants.ArticleGroup.IoLinkMaster);
            }

            UserSelectionConfiguratorOptionalString connectionType =
                CommonStructureHelper.GetConnectionTypeOption(model);

            return connectionType.Visible && connectionType.ValueIsEqualTo(CommonConstants.CommunicationPage.ConnectionType.SiemensIoLinkMaster);
        }

        private void ShowPreassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup,
            string readerMlfb,
            string communicationMlfb)
        {
            // The preassembled path fills cables and accessories only; the plug lists stay hidden
            // from Execute.
            UpdatePreassembledCables(model, cableGroup, readerMlfb, communicationMlfb);
            UpdateAccessories(model, cableGroup, readerMlfb, communicationMlfb);
        }

        private void ShowUnassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup,
            string readerMlfb,
            string communicationMlfb)
        {
            // The unassembled path fills plugs, cables and accessories, each with its own
            // foreign-article companions where present.
            UpdatePlugs(model, cableGroup, readerMlfb, communicationMlfb);
            UpdateUnassembledCables(model, cableGroup, readerMlfb, communicationMlfb);
            UpdateAccessories(model, cableGroup, readerMlfb, communicationMlfb);
        }

        private void UpdateAccessories(IGraph model, UserSelectionConfiguratorComposition cableGroup,
            string readerMlfb, string communicationMlfb)
        {
            UserSelectionConfiguratorList optionalList =
                CommonStructureHelper.GetOrderedCableAccessoryList(model, cableGroup);
            IEnumerable<string> accessories =
                ServiceWrapper.GetConnectionCableAccessories(readerMlfb, communicationMlfb);

            UpdateOrderedArticleList(model, optionalList, accessories);
        }

        private void UpdateInformationOption(IGraph model, UserSelectionConfiguratorComposition cableGroup,
            string readerMlfb,
            string communicatonMlfb, bool preassembled)
        {
            UserSelectionConfiguratorOptionalString informationOption =
                CommonStructureHelper.GetCableInformationOption(model, cableGroup);
            // Value is assigned even when empty, in which case the option is hidden.
            string infoTextId = GetInformationTextId(readerMlfb, communicatonMlfb, preassembled);
            informationOption.Visible = !string.IsNullOrEmpty(infoTextId);
            informationOption.Value = infoTextId;
        }

        private void UpdatePlugs(IGraph model, UserSelectionConfiguratorComposition cableGroup, string readerMlfb,
            string communicationMlfb)
        {
            UserSelectionConfiguratorList optionalList =
                CommonStructureHelper.GetOrderedPlugsList(model, cableGroup);
            IEnumerable<string> mlfbs = GetPlugs(model, readerMlfb, communicationMlfb);

            // Inherited helper that writes these ordered plug articles into the group's plug list.
            UpdateOrderedArticleList(model, optionalList, mlfbs);


            UserSelectionConfiguratorList foreignArticleOption =
                CommonStructureHelper.GetForeignPlugList(model, cableGroup);
            IEnumerable<ForeignArticleData> foreignArticleDatas = GetForeignPlugs(readerMlfb, communicationMlfb);

            UpdateForeignArticleList(model, foreignArticleOption, foreignArticleDatas);
        }

        private void UpdatePreassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup,
            string readerMlfb, string communicationMlfb)
        {
            // The list is materialized because it is filtered twice and compared again below.
            var mlfbs = ServiceWrapper.GetPreassembledConnectionCables(readerMlfb, communicationMlfb).ToList();
            var extensionCables = mlfbs.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb,
                CommonConstants.ArticleGroup.ExtensionCable)).ToList();
            var adaptingCables = mlfbs.Where(mlfb => ServiceWrapper.IsMemberOfArticleGroup(mlfb,
                CommonConstants.ArticleGroup.AdaptingCable)).ToList();
            // Except also drops duplicates, so otherCables holds distinct articles that are
            // neither extension nor adapting cables.
            var otherCables = mlfbs.Except(extensionCables).Except(adaptingCables).ToList();

            UserSelectionConfiguratorOptionalString preassembledCablesOption =
                CommonStructureHelper.GetPreassembledCablesOption(model, cableGroup);
            // The split happens only when extension cables exist next to other or adapting cables.
            // For example, E1, A1, O1 puts O1 in the main list, E1 in extensions and A1 in
            // adapting. With only E1 and E2, everything goes into the main list and both extra
            // options are hidden.
            if (extensionCables.Any() && (otherCables.Any() || adaptingCables.Any()))
            {
                UpdateArticleList(preassembledCablesOption, otherCables);

                UserSelectionConfiguratorOptionalString extensionCableComposition =
                    CommonStructureHelper.GetExtensionCablesOption(model, cableGroup);
                UpdateArticleList(extensionCableComposition, extensionCables);

                UserSelectionConfiguratorOptionalString adaptingCablesComposition =
                    CommonStructureHelper.GetAdaptingCablesOption(model, cableGroup);
                UpdateArticleList(adaptingCablesComposition, adaptingCables);
            }
            else
            {
                // In this branch the main list may also contain adapting cables, for example A1
                // and O1 with no extension cable.
                UpdateArticleList(preassembledCablesOption, mlfbs);

                UserSelectionConfiguratorOptionalString extensionCableComposition =
                    CommonStructureHelper.GetExtensionCablesOption(model, cableGroup);
                extensionCableComposition.Visible = false;

                UserSelectionConfiguratorOptionalString adaptingCablesComposition =
                    CommonStructureHelper.GetAdaptingCablesOption(model, cableGroup);
                adaptingCablesComposition.Visible = false;
            }
        }

        private void UpdateUnassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup,
            string readerMlfb, string communicationMlfb)
        {
            UserSelectionConfiguratorOptionalString optionalString =
                CommonStructureHelper.GetUnassembledCablesOption(model, cableGroup);
            IEnumerable<string> mlfbs = GetUnassembledCables(model, readerMlfb, communicationMlfb);

            // Ordered unassembled cables go into a single value option; foreign ones go into a
            // separate list below.
            UpdateArticleList(optionalString, mlfbs);


            UserSelectionConfiguratorList foreignArticleOption =
                CommonStructureHelper.GetForeignUnassembledCableList(model, cableGroup);
            IEnumerable<ForeignArticleData> foreignArticleDatas = GetForeignUnassembledCables(model);

            // The foreign list is only non-empty for an IO-Link master, matching the extra cables
            // added in GetUnassembledCables.
            UpdateForeignArticleList(model, foreignArticleOption, foreignArticleDatas);
        }
    }
}
