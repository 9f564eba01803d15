/*
 * Computes 24 V DC current consumption for a device's modules, for two supply kinds: 1L and 2L
 * network interfaces. Subclasses set which articles may take their own 2L infeed, through
 * inclusion and exclusion article groups, and which modules are supplied over 1L or 2L. The shared
 * rack routine walks the device's plugged modules in order, cuts out the segment that starts at
 * the interface's module and sums per-module currents. Per-module values come from product data
 * looked up by Mlfb. The 2L load instead comes from an article property that SetLoadCurrent2L
 * writes and GetLoadCurrent2L reads back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;
using JetBrains.Annotations;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
    internal abstract class Dc24VoltCalculatorBase
    {
        /// <summary>
        /// Key of the article property that holds the summed 2L load current as invariant-culture
        /// text; SetLoadCurrent2L and GetLoadCurrent2L must keep the same text format.
        /// </summary>
        private const string PropertyKeySumCurrent2L = "SumCurrent";

        protected Dc24VoltCalculatorBase(IProductService productService)
        {
            ProductService = productService;
        }

        [NotNull]
        public IProductService ProductService { get; }

        [NotNull]
        protected virtual IEnumerable<string> InfeedExclusion => Enumerable.Empty<string>();

        [NotNull]
        protected virtual IEnumerable<string> InfeedInclusion => Enumerable.Empty<string>();

        public abstract bool AreCurrentsDefinedByUser { get; }

        public abstract bool SupportsDetailedCalculation { get; }

        /// <summary>
        /// True only when the article is in at least one inclusion group and in no exclusion group;
        /// with the base's empty inclusion list Any is false, so no article qualifies unless a
        /// subclass lists groups.
        /// </summary>
        public virtual bool CanHaveInfeed2L([NotNull] ISolutionGraph solutionGraph, [NotNull] Article article)
        {
            var isMemberOfAnyInfeedArticleGroup = InfeedInclusion.Any(articleGroup => ProductService.IsMemberOfArticleGroup(article.Mlfb, articleGroup));
            var isMemberOfAnyInfeedDenyGroup = InfeedExclusion.Any(articleGroup => ProductService.IsMemberOfArticleGroup(article.Mlfb, articleGroup));

            return isMemberOfAnyInfeedArticleGroup && !isMemberOfAnyInfeedDenyGroup;
        }

        /// <summary>
        /// By default every article may carry a 2L load; when an override returns false,
        /// GetLoadCurrent2L gives 0 for that article.
        /// </summary>
        protected virtual bool CanHaveLoadCurrent2L([NotNull] ISolutionGraph graph, [NotNull] Article article)
        {
            return true;
        }

        [NotNull]
        public virtual IEnumerable<Article> GetArticlesWithMandatorySeparateInfeed([NotNull] ISolutionGraph solutionGraph, Device device)
        {
            return DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device)
                .Where(a => CanHaveInfeed2L(solutionGraph, a))
                .Take(1);
        }

        [NotNull]
        public IEnumerable<Article> GetArticlesWithOptionalSeparateInfeed([NotNull] ISolutionGraph solutionGraph, Device device)
        {
            var allModules = DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device);
            var defaultInfeedArticles = GetArticlesWithMandatorySeparateInfeed(solutionGraph, device);

            return allModules
                .Where(a => CanHaveInfeed2L(solutionGraph, a))
                .Except(defaultInfeedArticles);
        }

        [Pure]
        protected static bool GetBoolFromArticleProperties(Article article, [NotNull] string propertyKey)
        {
            // A missing property reads as false.
            return Convert.ToBoolean(article.GetProperty(propertyKey) ?? bool.FalseString, CultureInfo.InvariantCulture);
        }

        public abstract double GetCurrentConsumption([NotNull] ISolutionGraph solutionGraph, [NotNull] NetworkInterface networkInterface);

        /// <summary>
        /// Prefers the typical value: CurrentConsumtion when positive, else CurrentConsumptionMax
        /// when positive, else InrushCurrent. Example: typical 0, max 0.2, inrush 0.8 gives 0.2;
        /// all three at 0 gives 0.
        /// </summary>
        public virtual double GetCurrentConsumption1L(Article article)
        {
            var inrush = GetDoubleFromProductData(article, "InrushCurrent");
            var maximum = GetDoubleFromProductData(article, "CurrentConsumptionMax");
            var typ = GetDoubleFromProductData(article, "CurrentConsumtion");

            var currentConsumption1L = typ > 0.0
                ? typ
                : maximum > 0.0
                    ? maximum
                    : inrush;

            return currentConsumption1L;
        }

        /// <summary>
        /// For a 1L interface the segment runs from the interface's module to the end of the
        /// plugged list and counts only modules supplied by 1L. For a 2L interface it stops before
        /// the next module with its own infeed and adds each module's stored 2L load. Any other
        /// interface type gives 0.
        /// </summary>
        [Pure]
        protected virtual double GetCurrentConsumptionInRack([NotNull] ISolutionGraph solutionGraph, [NotNull] NetworkInterface networkInterface,
            [NotNull] Func<Article, double> consumption1LSelector)
        {
            // This module is the segment start and is always inside the segment, even though it
            // has its own infeed.
            var module = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);

            if (IsNetworkInterface1L(networkInterface))
            {
                // 1L: Berechne den Strom aller Module im Segment, die 1L[5] verbrauchen
                var totalConsumption1L =

                    // 1.) Hole die Module im aktuellen Segment
                    GetSegmentOfPluggedModules(solutionGraph, module, m => true).Sum(
                        a =>
                            // 1.1.) Wenn das Modul 1L-Strom terminieren würde 
                            // (entweder genutzt oder an den letzten Master in der linie angeschlossen), 
                            // rechne den Strom (1L, oder default)
                            IsSuppliedBy1L(solutionGraph, a) ? consumption1LSelector(a) :

                            // 1.2.) Ansonsten ist der Stromverbrauch gleich 0
                            0);

                return totalConsumption1L;
            }

            // Example: plugged order A (start), B, C, D (own infeed) gives segment A, B, C; with
            // all three supplied by 2L at 0.2, 0.1 and 0.1 and a stored load of 0.5 on C only, the
            // sum is 0.9.
            if (IsNetworkInterface2L(networkInterface))
            {
                // Summiere mit "for 2L" auf alle nachgelagerten, passiven (Load-Only) Module

                // 2L: Berechne den Strom aller Module von diesem SM bis zum nächsten SM mit Einspeisung, die 2L[1] verbrauchen
                var totalConsumption2L =

                    // 1.) Hole die Module im aktuellen Segment
                    GetSegmentOfPluggedModules(solutionGraph, module, m => !HasInfeed2L(m)).Sum(
                        a =>
                            // 1.1.) Wenn das Modul 2L-Strom terminieren würde
                            (IsSuppliedBy2L(solutionGraph, a) ? consumption1LSelector(a) : 0) +

                            // 1.2.) Wenn das Modul selbst 2L-Last hat
                            GetLoadCurrent2L(solutionGraph, a));

                return totalConsumption2L;
            }

            return 0.0;
        }
        
        /// <summary>
        /// Same walk as the overload above, for selectors that also take the graph, such as
        /// GetCurrentConsumptionMax1L; a change to the segment or summing rules must be made in
        /// both overloads.
        /// </summary>
        protected virtual double GetCurrentConsumptionInRack([NotNull] ISolutionGraph solutionGraph, [NotNull] NetworkInterface networkInterface,
            [NotNull] Func<Article, ISolutionGraph, double> consumption1LSelector)
        {
            var module = NetworkHelper.GetArticleForNetworkInterface(solutionGraph, networkInterface);

            if (IsNetworkInterface1L(networkInterface))
            {
                // 1L: Berechne den Strom aller Module im Segment, die 1L[5] verbrauchen
                var totalConsumption1L =

                    // 1.) Hole die Module im aktuellen Segment
                    GetSegmentOfPluggedModules(solutionGraph, module, m => true).Sum(
                        a =>
                            // 1.1.) Wenn das Modul 1L-Strom terminieren würde 
                            // (entweder genutzt oder an den letzten Master in der linie angeschlossen), 
                            // rechne den Strom (1L, oder default)
                            IsSuppliedBy1L(solutionGraph, a) ? consumption1LSelector(a, solutionGraph) :

                            // 1.2.) Ansonsten ist der Stromverbrauch gleich 0
                            0);

                return totalConsumption1L;
            }

            if (IsNetworkInterface2L(networkInterface))
            {
                // Summiere mit "for 2L" auf alle nachgelagerten, passiven (Load-Only) Module

                // 2L: Berechne den Strom aller Module von diesem SM bis zum nächsten SM mit Einspeisung, die 2L[1] verbrauchen
                var totalConsumption2L =

                    // 1.) Hole die Module im aktuellen Segment
                    GetSegmentOfPluggedModules(solutionGraph, module, m => !HasInfeed2L(m)).Sum(
                        a =>
                            // 1.1.) Wenn das Modul 2L-Strom terminieren würde
                            (IsSuppliedBy2L(solutionGraph, a) ? consumption1LSelector(a, solutionGraph) : 0) +

                            // 1.2.) Wenn das Modul selbst 2L-Last hat
                            GetLoadCurrent2L(solutionGraph, a));

                return totalConsumption2L;
            }

            return 0.0;
        }

        /// <summary>
        /// Prefers the worst case: InrushCurrent when positive, else CurrentConsumptionMax when
        /// positive, else 1.5 times the typical CurrentConsumtion. Example: inrush 0, max 0,
        /// typical 0.2 gives 0.3.
        /// </summary>
        public virtual double GetCurrentConsumptionMax1L([NotNull] Article article, [NotNull] ISolutionGraph solutionGraph)
        {
            var inrush = GetDoubleFromProductData(article, "InrushCurrent");
            var maximum = GetDoubleFromProductData(article, "CurrentConsumptionMax");
            var typ = GetDoubleFromProductData(article, "CurrentConsumtion");

            var currentConsumption1LMax = inrush > 0.0
                ? inrush
                : maximum > 0.0
                    ? maximum
                    : 1.5 * typ;

            return currentConsumption1LMax;
        }

        public abstract double GetCurrentConsumptionMax([NotNull] ISolutionGraph solutionGraph, [NotNull] NetworkInterface networkInterface);

        [Pure]
        [NotNull]
        protected double GetDoubleFromProductData(Article article, [NotNull] string propertyKey)
        {
            return ProductService.GetPropertyValueById(article.Mlfb, propertyKey, false).AsDouble();
        }
        
        [Pure]
        protected static double GetDoubleFromPropertiesContainer(Identifiable identifiable, [NotNull] string propertyKey)
        {
            // A missing property reads as 0; the text is parsed with the invariant culture,
            // matching how SetLoadCurrent2L writes it.
            return Convert.ToDouble(identifiable.GetProperty(propertyKey) ?? "0.0", CultureInfo.InvariantCulture);
        }

        [Pure]
        protected int GetIntFromProductData(Article article, [NotNull] string propertyKey)
        {
            return ProductService.GetPropertyValueById(article.Mlfb, propertyKey, false).AsInt();
        }

        [Pure]
        public double GetLoadCurrent2L([NotNull] ISolutionGraph graph, Article article)
        {
            // Returns the value last stored by SetLoadCurrent2L, or 0 when none was stored or the
            // subclass rules out a 2L load.
            if (!CanHaveLoadCurrent2L(graph, article)) return 0.0;

            return GetDoubleFromPropertiesContainer(article, PropertyKeySumCurrent2L);
        }

        [Pure]
        [NotNull]
        protected static IEnumerable<Article> GetSegment([NotNull] IEnumerable<Article> articles, Article segmentStart, Func<Article, bool> allowedArticleSelector)
        {
            // Skips modules until segmentStart (compared with ==), then keeps it and each
            // following module the selector allows, stopping at the first rejected one. Example:
            // A, B, C, D with start B and D rejected gives B, C; if segmentStart is absent the
            // result is empty.
            return articles
                .SkipWhile(m => m != segmentStart)
                .TakeWhile(m => m == segmentStart || allowedArticleSelector(m));
        }

        [Pure]
        [NotNull]
        protected static IEnumerable<Article> GetSegmentOfPluggedModules([NotNull] ISolutionGraph solutionGraph, Article segmentStart, Func<Article, bool> allowedArticleSelector)
        {
            // The segment is cut from the device's full recursive plugged-module list, so that
            // list's order decides which modules fall between two infeeds.
            var device = solutionGraph.GetDevice(segmentStart);

            var allPluggedModules = DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device);

            return GetSegment(allPluggedModules, segmentStart, allowedArticleSelector);
        }

        [Pure]
        protected ValueWithUnit GetStringFromProductData([NotNull] Article article, [NotNull] string propertyKey)
        {
            return ProductService.GetPropertyValueById(article.Mlfb, propertyKey, false);
        }

        [Pure]
        protected static bool HasInfeed2L(Article article)
        {
            // A true flag ends a 2L segment; a missing property means the module has no infeed of
            // its own.
            return GetBoolFromArticleProperties(article, "InfeedBySeparateDc24VoltPowerSupply");
        }
        
        [Pure]
        protected bool IsCpu(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "Cpu");
        }

        [Pure]
        public virtual bool IsDataValid(Device device)
        {
            return true;
        }

        [Pure]
        protected bool IsIm(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "Interfacemodule");
        }

        [Pure]
        protected static bool IsNetworkInterface1L(NetworkInterface networkInterface)
        {
            // Matches only a string property equal to this text; a missing or non-string property
            // gives false.
            return networkInterface.GetProperty("Dc24VoltInterfaceType") as string == "Dc24Volt1L";
        }

        [Pure]
        protected static bool IsNetworkInterface2L(NetworkInterface networkInterface)
        {
            return networkInterface.GetProperty("Dc24VoltInterfaceType") as string == "Dc24Volt2L";
        }

        [Pure]
        protected bool IsPowerModule(Article article)
        {
            return ProductService.IsMemberOfArticleGroup(article.Mlfb, "Powermodule");
        }

        [Pure]
        public abstract bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article);

        /// <summary>
        /// By default no module draws selector current over 2L, so the base 2L sum counts only
        /// stored 2L loads.
        /// </summary>
        [Pure]
        public virtual bool IsSuppliedBy2L(ISolutionGraph solutionGraph, Article article)
        {
            return false;
        }
        
        [Pure]
        public abstract bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article);

        public void SetLoadCurrent2L([NotNull] Article article, double value)
        {
            // Written as invariant-culture text so GetDoubleFromPropertiesContainer parses it back
            // under any current culture.
            article.SetProperty(PropertyKeySumCurrent2L, value.ToString(CultureInfo.InvariantCulture), true);
        }

        [Pure]
        public virtual bool NeedsNetworkInterface1L([NotNull] ISolutionGraph solutionGraph, [NotNull] Article article)
        {
            return false;
        }
    }
}
