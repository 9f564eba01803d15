/*
 * Narrows the catalogue of transponder–reader pairs by the user's property choices and publishes
 * the surviving article numbers as the available values of the reader and transponder options.
 * Execute chains seven filters over the pairs returned by the service wrapper. Each filter returns
 * its input unchanged when its option is unset or its value is not one it acts on, so an empty
 * selection keeps every pair. The combined result is materialised once. Distinct numbers are then
 * sorted, put in catalogue order and assigned, and the transponder and reader page is hidden when
 * either list comes out empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    using IModelInitializer = Cyravex.Talnedor.Base.UserSelection.Engine.Core.IModelInitializer;

    internal class TransponderReaderMlfbs : IdentTriggeredActionBase
    {
        /// <summary>
        /// These are the boundaries between the three size bands used by FilterBySize, compared
        /// against the transponder's "Depth" and "Width" values.
        /// </summary>
        private const double TransponderMinSize = 0.02;
        private const double TransponderMaxSize = 0.05;

        public TransponderReaderMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "ReadDistance";
                yield return "TransponderMemory";
                yield return "TransponderSize";
                yield return "TransponderTemperature";
                yield return "MultitagMode";
                yield return "ExplosionZone";
                yield return "System";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            IEnumerable<TransponderReaderTuple> tuples = ServiceWrapper.GetTransponderReaderTuples();
            // Every filter is a lazy Where, so no property lookup runs until the ToList below. The
            // filters are all conjunctions, so their order does not change which pairs survive.
            tuples = FilterByReadDistance(model, tuples);
            tuples = FilterByMemory(model, tuples);
            tuples = FilterByTemperature(model, tuples);
            tuples = FilterBySize(model, tuples);
            tuples = FilterByMultitag(model, tuples);
            tuples = FilterByExZone(model, tuples);
            var filteredTuples = FilterBySystem(model, tuples).ToList();

            // Both queries are deferred over the materialised list. Enumerating them again,
            // through Any and OrderByCatalog, gives the same results without re-running the
            // filters.
            var readerMlfbs = filteredTuples.Select(t => t.ReaderMlfb).Distinct().OrderBy(mlfb => mlfb);
            var transponderMlfbs = filteredTuples.Select(t => t.TransponderMlfb).Distinct().OrderBy(mlfb => mlfb);

            var transponderAndReaderPage = UserSelectionStructureHelper.GetPage(model, "TransponderAndReaderPage");
            // The page is visible only when at least one reader and at least one transponder
            // survive. When every pair is filtered out, the page is hidden.
            var isPageVisible = readerMlfbs.Any() && transponderMlfbs.Any();
            transponderAndReaderPage.Visible = isPageVisible;

            var readerMlfbOption = RfidStructureHelper.GetReaderMlfbOption(model);
            // The alphabetically sorted numbers are passed through OrderByCatalog with the
            // "RfidSystems" key before being set on the option.
            SetAvailableValuesAndTrySelectValue(readerMlfbOption, ServiceWrapper.OrderByCatalog(readerMlfbs, "RfidSystems"));

            var transponderMlfbOption = RfidStructureHelper.GetTransponderMlfbOption(model);
            SetAvailableValuesAndTrySelectValue(transponderMlfbOption, ServiceWrapper.OrderByCatalog(transponderMlfbs, "RfidSystems"));
        }

        private IEnumerable<TransponderReaderTuple> FilterByExZone(IGraph model, IEnumerable<TransponderReaderTuple> tuples)
        {
            var explosionZoneOption = RfidStructureHelper.GetTransponderExZoneOption(model);
            // Only an explicit true filters the pairs; false or no value keeps them all. Surviving
            // transponders must have a true "ExZone" property.
            return explosionZoneOption.ValueIsEqualTo(true)
                ? tuples.Where(t => ServiceWrapper.GetBoolPropertyValue(t.TransponderMlfb, "ExZone"))
                : tuples;
        }

        private IEnumerable<TransponderReaderTuple> FilterByMemory(IGraph model, IEnumerable<TransponderReaderTuple> tuples)
        {
            var memoryOption = RfidStructureHelper.GetTransponderMemoryOption(model);
            if (!memoryOption.HasValue)
            {
                return tuples;
            }

            // The memory value is a minimum. For example, a request of 64 drops a transponder
            // reporting 32 and keeps one reporting 64.
            return tuples.Where(t => ServiceWrapper.GetIntPropertyValue(t.TransponderMlfb, "TransponderMemory") >= memoryOption.Value);
        }

        private IEnumerable<TransponderReaderTuple> FilterByMultitag(IGraph model, IEnumerable<TransponderReaderTuple> tuples)
        {
            var multitagOption = RfidStructureHelper.GetMultitagModeOption(model);
            // The lookup runs on every call, even when the filter is not applied, so this key must
            // always be present in the mapping.
            var rfSystem = DatabaseMappings.SystemToArticleGroupMapping["RfidConfigurator.PropertiesPage.System.RF600"];
            // A true value left on a hidden multitag option does not filter. Both visibility and
            // true are needed before readers are restricted to the RF600 group.
            return multitagOption.Visible && multitagOption.ValueIsEqualTo(true)
                ? tuples.Where(t => ServiceWrapper.IsMemberOfArticleGroup(t.ReaderMlfb, rfSystem))
                : tuples;
        }

        private static IEnumerable<TransponderReaderTuple> FilterByReadDistance(IGraph model, IEnumerable<TransponderReaderTuple> tuples)
        {
            var readDistanceOption = RfidStructureHelper.GetReadDistanceOption(model);
            if (!readDistanceOption.HasValue)
            {
                return tuples;
            }

            // The distance is a minimum and is compared with the pair's own MaxReadDistance, with
            // no service lookup. For example, a request of 10 keeps a pair with 12 and drops one
            // with 8.
            return tuples.Where(t => t.MaxReadDistance >= readDistanceOption.Value);
        }

        private IEnumerable<TransponderReaderTuple> FilterBySize(IGraph model, IEnumerable<TransponderReaderTuple> tuples)
        {
            var sizeOption = RfidStructureHelper.GetTransponderSizeOption(model);
            // The three bands are recognised here; any other value, or no value, keeps all pairs.
            if (sizeOption.ValueIsEqualTo("RfidConfigurator.PropertiesPage.TransponderSize.UpTo20X20"))
            {
                // The first band has only an upper limit, so depth and width must both be at most
                // 0.02.
                return tuples.Where(tuple => HasTransponderSize(tuple, null, TransponderMinSize));
            }

            if (sizeOption.ValueIsEqualTo("RfidConfigurator.PropertiesPage.TransponderSize.UpTo50X50"))
            {
                // The middle band needs a depth of at least 0.02 and a width above 0.02, with both
                // at most 0.05. For example, a width of exactly 0.02 falls in the first band, not
                // this one.
                return tuples.Where(tuple => HasTransponderSize(tuple, TransponderMinSize, TransponderMaxSize));
            }

            if (sizeOption.ValueIsEqualTo("RfidConfigurator.PropertiesPage.TransponderSize.MoreThan50X50"))
            {
                // The top band has only a lower limit, so depth must be at least 0.05 and width
                // above 0.05.
                return tuples.Where(tuple => HasTransponderSize(tuple, TransponderMaxSize, null));
            }

            return tuples;
        }

        private IEnumerable<TransponderReaderTuple> FilterBySystem(IGraph model, IEnumerable<TransponderReaderTuple> tuples)
        {
            var systemOption = RfidStructureHelper.GetSystemOption(model);
            if (!systemOption.HasValue)
            {
                return tuples;
            }

            // The selected system value must be a key of the mapping; readers are then kept only
            // if they belong to the mapped article group.
            var articleGroupName = DatabaseMappings.SystemToArticleGroupMapping[systemOption.Value];
            return tuples.Where(t => ServiceWrapper.IsMemberOfArticleGroup(t.ReaderMlfb, articleGroupName));
        }

        private IEnumerable<TransponderReaderTuple> FilterByTemperature(IGraph model, IEnumerable<TransponderReaderTuple> tuples)
        {
            var temperatureOption = RfidStructureHelper.GetTransponderTemperatureOption(model);
            // The limit is strict, so a transponder with TemperatureMax 100 is dropped and one
            // with 101 is kept.
            return temperatureOption.ValueIsEqualTo("RfidConfigurator.PropertiesPage.TransponderTemperature.MoreThan100")
                ? tuples.Where(t => ServiceWrapper.GetIntPropertyValue(t.TransponderMlfb, "TemperatureMax") > 100)
                : tuples;
        }

        private bool HasTransponderSize(TransponderReaderTuple transponderReader, double? minSize, double? maxSize)
        {
            // At least one limit is required; the three calls in FilterBySize always pass one.
            if (!minSize.HasValue && !maxSize.HasValue)
            {
                throw new ArgumentException("minSize and maxSize are not set.");
            }

            var transponderDepth = ServiceWrapper.GetDoublePropertyValue(transponderReader.TransponderMlfb, "Depth");
            var transponderWidth = ServiceWrapper.GetDoublePropertyValue(transponderReader.TransponderMlfb, "Width");
            // A transponder whose depth and width are both zero is excluded from every band. If
            // only one of them is zero, the normal checks apply.
            if (Math.Abs(transponderDepth) < double.Epsilon && Math.Abs(transponderWidth) < double.Epsilon)
            {
                return false;
            }

            if (minSize.HasValue)
            {
                var minimumSizeLimit = minSize.Value;
                // Depth may equal the lower limit, but width must exceed it. With a limit of 0.02,
                // depth 0.02 and width 0.03 passes, while depth 0.03 and width 0.02 fails.
                if (transponderDepth < minimumSizeLimit || transponderWidth <= minimumSizeLimit)
                {
                    return false;
                }
            }

            if (maxSize.HasValue)
            {
                var maximumSizeLimit = maxSize.Value;
                // The upper limit is inclusive for both dimensions, so 0.05 by 0.05 stays in the
                // middle band.
                if (transponderDepth > maximumSizeLimit || transponderWidth > maximumSizeLimit)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
