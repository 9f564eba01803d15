/*
 * Replaces the power-supply articles of a device with articles of a new Mlfb and brings the
 * device's rack in line with its type. Convert runs only when NeedBeConverted reports a mismatch.
 * It then reuses or creates a rack for SitopPsu8600 devices and creates one new article per old
 * power supply. Each old article's network-interface associations move onto its new article, along
 * with IsOrder. Only afterwards are the old articles removed and, for other device types, the
 * racks.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;

// ReSharper disable PossibleMultipleEnumeration

namespace Cyravex.Business.SelectionTool.Specific.SitopPsu8600
{
    public class PowerSupplyConverter
    {
        private readonly ISolutionGraph _solutionGraph;
        private readonly IProductService _productService;

        public PowerSupplyConverter(ISolutionGraph solutionGraph, IProductService productService)
        {
            _solutionGraph = solutionGraph;
            _productService = productService;
        }

        private Rack AddRack(Device device)
        {
            if (!ShouldHaveRack(device))
            {
                return null;
            }

            if (HasRack(device))
            {
                // An existing rack is reused; only the first one is taken.
                return _solutionGraph.GetArticles<Rack>(device).First();
            }

            var rack = Psu8600Helper.CreateRack(_solutionGraph, device);
            Psu8600Helper.CreateSlots(_solutionGraph, rack);

            return rack;
        }

        public void Convert(Device device, string newMlfb)
        {
            if (!NeedBeConverted(device, newMlfb))
            {
                return;
            }

            var rack = AddRack(device);
            // The list is a snapshot taken before new articles are added, so the loop and the
            // later Remove touch only the old power supplies.
            var powerSupplies = _solutionGraph.GetArticles<Article>(device)
                .Where(Dc24VoltNetworkHelper.IsPowerSupply).ToList();

            foreach (var mlfb in powerSupplies)
            {
                var newArticle = CreateNewArticle(device, newMlfb, rack);

                SwitchNetworkInterfaces(mlfb, newArticle);

                newArticle.IsOrder = mlfb.IsOrder;
            }

            _solutionGraph.Remove(powerSupplies);

            RemoveRacks(device);
        }

        private Article CreateNewArticle(Device device, string newMlfb, Rack rack)
        {
            var newArticle = SolutionProductHelper.CreateArticle(newMlfb, _productService,
                device.DeviceTypeId);

            if (null != rack)
            {
                // With a rack, each new article goes into the rack's first slot; First throws if
                // the rack has no slots.
                var slot = _solutionGraph.GetSlots(rack).First();
                SlotHelper.AddArticle(_solutionGraph, slot, newArticle);
            }
            else
            {
                DeviceHelper.AddArticle(_solutionGraph, device, newArticle);
            }

            return newArticle;
        }

        private bool HasRack(Device device)
        {
            return _solutionGraph.GetRacks(device).Any();
        }

        private bool IsModule(string mlfb)
        {
            return _productService.GetArticleType(mlfb) == "M";
        }

        public bool NeedBeConverted(Device device, string newMlfb)
        {
            var currentHasRack = HasRack(device);
            var shouldHaveRack = ShouldHaveRack(device);

            if (currentHasRack != shouldHaveRack)
            {
                return true;
            }

            // True when the new Mlfb's article type is not "M". Example: a new type "M" while a
            // current power supply is an Accessory compares false against true, so conversion is
            // needed. The Mlfb itself is never compared, only its type and the rack state.
            var shouldBeModule = !IsModule(newMlfb);

            var accessoriesInsteadModules = (_solutionGraph.GetArticles<Article>(device)
                .Where(Dc24VoltNetworkHelper.IsPowerSupply).ToList()).Any(s => s is Accessory);

            if (shouldBeModule != accessoriesInsteadModules)
            {
                return true;
            }

            return false;
        }

        private void RemoveRacks(Device device)
        {
            // Racks are removed only for device types that should not have one, and only if racks
            // exist.
            if (ShouldHaveRack(device) || !HasRack(device))
            {
                return;
            }

            var racks = _solutionGraph.GetArticles<Rack>(device).ToList();

            foreach (var rack in racks)
            {
                _solutionGraph.Remove(rack);
            }
        }

        private static bool ShouldHaveRack(Device device)
        {
            return device.DeviceTypeId == "SitopPsu8600";
        }

        private void SwitchNetworkInterfaces(Article source, Article target)
        {
            var networkInterfaces = NetworkHelper.GetNetworkInterfaces(_solutionGraph, source,
                NetworkHelper.ConnectionMode.All);

            foreach (var ni in networkInterfaces)
            {
                // Edges are collected before their Source is changed, because rewiring them alters
                // the source's outgoing associations during enumeration.
                var edges = _solutionGraph.GetOutgoingAssociations(source)
                    .Where(edge => edge.Target as NetworkInterface == ni).ToList();

                foreach (var edge in edges)
                {
                    edge.Source = target;
                }
            }
        }
    }
}
