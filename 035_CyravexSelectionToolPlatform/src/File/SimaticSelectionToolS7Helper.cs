/*
 * Repairs the rack layout of controller devices in a solution graph and removes articles their
 * device type does not offer. For each device, it first fills in default rack article numbers,
 * then creates or updates slots from the product service's slot types, and for S7_300 also plugs a
 * module from the Im365 article group. Rack and slot changes happen at once, but article removals
 * happen only when the returned error sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Platform.File
{
    public class SimaticSelectionToolS7Helper
    {
        /// <summary>
        /// Plugs the single module from the Im365 article group found in the device's racks into
        /// slot 2 of its Central rack; with no match, several matches or no Central rack, it does
        /// nothing.
        /// </summary>
        private static void PlugIm365(ISolutionGraph graph, IProductService productService, Device device)
        {
            var cpus = DeviceHelper.GetModulesPluggedInRacks(graph, device).Where(m =>
                                                                                     productService.IsMemberOfArticleGroup(m.Mlfb, "Im365")).ToList();
            if (!cpus.Any() || cpus.Count() > 1)
                return;

            var rack = DeviceHelper.GetRacks(graph, device, false).FirstOrDefault(r => r.RackType == "Central");
            if (null == rack)
                return;

            var cpu = cpus.FirstOrDefault();
            if (null == cpu)
                return;

            var slot = RackHelper.GetSlot(graph, rack, 2);
            SlotHelper.PlugArticle(graph, slot, cpu);
        }

        /// <summary>
        /// Rectifies only devices whose DeviceTypeId is in DeviceTypes.Controller.All; the result
        /// must be enumerated for invalid articles to be removed.
        /// </summary>
        public static IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> Rectify(ISolutionGraph graph, IProductService productService)
        {
            var devices = graph.GetIdentifiables<Device>()
                .Where(d => DeviceTypes.Controller.All.Contains(d.DeviceTypeId));

            return Rectify(graph, productService, devices);
        }

        private static IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> Rectify(ISolutionGraph graph, IProductService productService, IEnumerable<Device> devices)
        {
            // Grows by Concat, so it stays a lazy chain of each device's pending
            // RemoveInvalidArticles iterator.
            IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> errors = Enumerable.Empty<SimaticSelectionToolProtocol.ErrorTuple>();

            foreach (var device in devices)
            {
                // Runs before SetSlots, which skips racks without an Mlfb, so racks given a
                // default here get their slots too.
                SetDefaultRack(graph, device);

                // Device types not listed here skip slot work and go straight to article pruning.
                switch (device.DeviceTypeId)
                {
                    case "S7_1200":
                        SetSlots(graph, productService, device);
                        break;
                    case "S7_300":
                        SetSlots(graph, productService, device);
                        PlugIm365(graph, productService, device);
                        break;
                    case "S7_400":
                        SetSlots(graph, productService, device);
                        break;
                }

                // Not run yet: this iterator removes articles only when the caller enumerates the
                // combined result.
                var deviceErrors = RemoveInvalidArticles(graph, productService, device);
                errors = errors.Concat(deviceErrors);
            }

            return errors;
        }

        /// <summary>
        /// Removes each article of the device whose Mlfb is not in the product service's list for
        /// the device type, yielding one error per article removed.
        /// </summary>
        private static IEnumerable<SimaticSelectionToolProtocol.ErrorTuple> RemoveInvalidArticles(ISolutionGraph graph, IProductService productService, Device device)
        {
            // ToList makes a separate list, so removing articles from the graph inside the loop
            // does not change the list being walked.
            var allArticlesInDeviceType = DeviceHelper
                .GetArticles<Article>(graph, device)
                .ToList();

            var articleMlfbs = productService.GetArticlesForDeviceType(device.DeviceTypeId).ToList();
            foreach (var article in allArticlesInDeviceType)
            {
                if (articleMlfbs.Contains(article.Mlfb))
                {
                }
                else
                {
                    // An article already gone from the graph is skipped and produces no error.
                    if (graph.ExistsIdentifiable(article))
                    {
                        graph.Remove(article);
                        yield return new SimaticSelectionToolProtocol.ErrorTuple(device, article,
                                                    "SimaticSelectionTool.ArticleNotInDeviceType");
                    }
                }
            }
        }

        /// <summary>
        /// Only racks with a null or empty Mlfb change: known S7 types get a type-specific default
        /// article number, and each such rack may also get a RackLength entry.
        /// </summary>
        private static void SetDefaultRack(ISolutionGraph graph, Device device)
        {
            foreach (var rack in DeviceHelper.GetRacks(graph, device))
            {
                if (String.IsNullOrEmpty(rack.Mlfb))
                {
                    // For any other device type, Mlfb stays empty, but the RackLength step below
                    // still runs.
                    switch (device.DeviceTypeId)
                    {
                        case "S7_1200":
                            rack.Mlfb = "6ES5710-8MA11";
                            break;
                        case "S7_300":
                            rack.Mlfb = "6ES7390-1AB60-0AA0";
                            break;
                        case "S7_400":
                            rack.Mlfb = "6ES7400-1TA01-0AA0";
                            break;
                    }
                    // A rack that already carries RackLength keeps its existing value.
                    if (!rack.Properties.ContainsKey("RackLength"))
                        rack.Properties.Add("RackLength", "Auto");
                }
            }
        }

        /// <summary>
        /// Matches slot types to a rack's existing slots by SlotPositionInRack. Example: with slots
        /// at positions 1 and 2 and slot types at 1, 2 and 3, two slots are updated and one is
        /// added at 3. Slots with no matching type are left as they are.
        /// </summary>
        public static void SetSlots(ISolutionGraph graph, IProductService productService, Device device)
        {
            var racks = DeviceHelper.GetRacks(graph, device).ToList();

            foreach (var rack in racks)
            {
                if (String.IsNullOrEmpty(rack.Mlfb) == false)
                {
                    var slots = RackHelper.GetSlots(graph, rack).ToList();

                    var slottypes = Enumerable.Empty<SlotType>();
                    // S7_1200 queries without the rack type and drops equal entries with Distinct;
                    // S7_300 and S7_400 pass rack.RackType. Any other type leaves the sequence
                    // empty.
                    switch (device.DeviceTypeId)
                    {
                        case "S7_1200":
                            slottypes = productService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId)
                                                      .OrderBy(item => item.SlotPositionInRack).Distinct();
                            break;
                        case "S7_300":
                        case "S7_400":
                            slottypes = productService.GetSlotTypes(rack.Mlfb, device.DeviceTypeId, rack.RackType)
                                                      .OrderBy(item => item.SlotPositionInRack);
                            break;
                    }

                    foreach (var slotType in slottypes)
                    {
                        var existingSlot = slots.FirstOrDefault(s => s.SlotPositionInRack == slotType.SlotPositionInRack);
                        if (null == existingSlot)
                        {
                            var slot = SolutionFactory.CreateSlot(slotType);
                            RackHelper.AddSlot(graph, rack, slotType.SlotPositionInRack, slot);
                        }
                        else
                        {
                            existingSlot.SlotTypeId = slotType.SlotId;
                            existingSlot.Name = slotType.SlotName;
                        }
                    }
                }
            }
        }
    }
}
