/*
 * Builds pin-assignment print content for a Device. CanPrint looks for a pin-assignment marker on
 * the articles plugged into the device's racks, and GetPrintData then builds one
 * PinAssignmentObject per rack. For each rack, CreateMlfbAccessoryRelations pairs each filled
 * slot's module with an accessory that has pin-assignment data, and PinAssignmentHelper turns
 * those pairs into rows with localized texts. GetPrintData expects CanPrint to have accepted the
 * same target first.
 */
namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Business.SelectionTool.Model;
    using Core;
    using Base.Printing;
    using Base.SelectionTool.Printing;
    using Units;
    using ValueObjects;
    internal class PinAssignmentPrintProvider : ISingleContentPrintProvider
    {
        public string ProviderId => "PinAssignment";

        /// <summary>
        /// Sort key among print providers; the slot list provider uses 8.
        /// </summary>
        public int Sorting => 9;

        public bool IsDefaultSelected()
        {
            return true;
        }

        public bool CanPrint(object printTarget)
        {
            if (!(printTarget is Device))
            {
                return false;
            }

            var device = (Device)printTarget;
            // Deferred query: article numbers are produced while the loop below runs, so the
            // property lookups stop at the first match.
            var articleMlfbs = DeviceHelper.GetArticlesPluggedInRacks(ServiceHelper.SolutionGraph, device).Select(article => article.Mlfb);

            foreach (var mlfb in articleMlfbs)
            {
                var additionalInfos = ServiceHelper.ProductService.GetArticlePropertyValues(mlfb, "AdditionalInfo");
                // Matches only the string-unit value "AdditionalInfo_PinAssignment"; a device none
                // of whose articles carries it cannot be printed here.
                if (additionalInfos.Contains(ValueWithUnit.Create("AdditionalInfo_PinAssignment", Unit.String)))
                {
                    return true;
                }
            }

            return false;
        }

        public PrintData GetPrintData(object printTarget)
        {
            // Direct cast: a target that is not a Device throws here, so callers must check
            // CanPrint first.
            var device = (Device)printTarget;
            var devicePartlyText = ServiceHelper.LocaleText.GetText("PinAssignment") + ": " + PrintingHelper.GetIdentifiableText(device, ServiceHelper.SolutionGraph);

            var racks = DeviceHelper.GetRacks(ServiceHelper.SolutionGraph, device, false);
            var slotText = ServiceHelper.LocaleText.GetText("MDC.CO.Slot");
            var pinAssignmentObjects = new List<PinAssignmentObject>();

            // Every rack yields one entry, even when none of its slots pairs a module with a
            // qualifying accessory; that entry then holds no rows.
            foreach (var rack in racks)
            {
                var slotsWithModule = RackHelper.GetSlots(ServiceHelper.SolutionGraph, rack).Where(slot => SlotHelper.HasModule(ServiceHelper.SolutionGraph, slot));
                var mlfbAccessoryRelations = CreateMlfbAccessoryRelations(slotsWithModule);
                var pinAssignments = PinAssignmentHelper.CreatePinAssignmentsWithSlots(mlfbAccessoryRelations);
                // Lazy projection: the article-text lookups run only when the rows are enumerated.
                // Item1 and Item2 are looked up as module and accessory article numbers, and Item3
                // gets the localized slot label in brackets, e.g. "3 (Slot)".
                var pinAssignmentPrintObjects = pinAssignments.Select(pinAssignment => new PinAssignmentPrintObject(pinAssignment.Item1, pinAssignment.Item2, pinAssignment.Item4)
                {
                    ArticleText = ServiceHelper.ProductService.GetArticleText(pinAssignment.Item1, ServiceHelper.LocaleText.CurrentCulture, null),
                    AccessoryText = ServiceHelper.ProductService.GetArticleText(pinAssignment.Item2, ServiceHelper.LocaleText.CurrentCulture, null),
                    Slot = pinAssignment.Item3 + " (" + slotText + ")"
                });

                var pinAssignmentObject = new PinAssignmentObject(pinAssignmentPrintObjects)
                {
                    IdentifiableText = devicePartlyText
                };

                pinAssignmentObjects.Add(pinAssignmentObject);
            }

            return new PrintData(pinAssignmentObjects, "PinAssignmentData");
        }

        /// <summary>
        /// Yields at most one (module Mlfb, accessory Mlfb, slot name) triple per slot. A slot is
        /// skipped if it has no articles, no Module, or no Accessory whose pin-assignment lookup
        /// returns anything. When several accessories qualify, the first in SlotHelper's order
        /// wins.
        /// </summary>
        private static List<Tuple<string, string, string>> CreateMlfbAccessoryRelations(IEnumerable<Slot> slots)
        {
            var mlfbAccessoryRelations = new List<Tuple<string, string, string>>();
            foreach (var slot in slots)
            {
                var articles = SlotHelper.GetArticles(ServiceHelper.SolutionGraph, slot, false, false).ToList();
                if (!articles.Any())
                {
                    continue;
                }

                var parentModule = articles.FirstOrDefault(item => item is Module);

                if (parentModule == null)
                {
                    continue;
                }

                var accessory = articles.OfType<Accessory>().FirstOrDefault(acc => ServiceHelper.ProductService.GetArticlePinAssignment(acc.Mlfb).Any());

                if (accessory == null)
                {
                    continue;
                }

                mlfbAccessoryRelations.Add(new Tuple<string, string, string>(parentModule.Mlfb, accessory.Mlfb, slot.Name));
            }

            return mlfbAccessoryRelations;
        }
    }
}
