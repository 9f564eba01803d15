/*
 * Shared, ready-made FilterAction instances for the sum-current and 24 V DC infeed settings. Each
 * pairs a display predicate based on article catalogue properties with a setter that prepares the
 * grid item. The infeed setter enables the setting only when some module plugged before the
 * article on the same device passes the setting's conditions and is itself a 24 V DC output
 * module. The sum-current setter derives the maximum and default from output count × output
 * current.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.PropertyGrid;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
    internal static class FilterActions
    {
        /// <summary>
        /// Both sum-current actions share the same setter and differ only in whether they always
        /// show the setting or require 24 V DC digital outputs.
        /// </summary>
        public static readonly FilterAction SumCurrent = new FilterAction("SumCurrent", AlwaysShow, SetSumCurrent);

        public static readonly FilterAction SumCurrentS71500Et200Mp = new FilterAction("SumCurrent",
            ShowIfDc24VoltDigitalOutpout, SetSumCurrent);

        public static readonly FilterAction Dc24VInfeedS71500Et200Mp = new FilterAction("InfeedBySeparateDc24VoltPowerSupply",
            ShowIfDc24VoltDigitalOutpout, SetDc24VInfeed);

        public static readonly FilterAction Dc24VInfeed = new FilterAction("InfeedBySeparateDc24VoltPowerSupply",
            ShowDc24VInfeed, SetDc24VInfeed);

        private static bool AlwaysShow(Article article, IProductService productService, ISolutionGraph solutionGraph)
        {
            return true;
        }

        /// <summary>
        /// A module qualifies only if it passes the setting's own conditions and is also a 24 V DC
        /// output module.
        /// </summary>
        private static bool CanHaveInfeed(IProductService productService, Article a, List<Condition> conditions) => ConditionEvaluator.Evaluate(a, conditions, productService) && IsDc24VOutputModule(productService, a);

        private static double GetDoublePropertyValue(IProductService productService, Article article,
            string propertyName) => productService.GetArticlePropertyValue(article.Mlfb, propertyName).AsDouble();


        /// <summary>
        /// There are two ways to return true. The first is explicit 24 V DC digital-output values.
        /// The second is a general 24 V DC voltage on a module in the DigitalOutput or
        /// DigitalInputOutput group. The group lookups run only when the first test fails.
        /// </summary>
        private static bool IsDc24VOutputModule(IProductService productService, Article article)
        {
            var outputCount = productService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputVoltage");
            var outputFrequency = productService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputVoltageType");

            if (outputCount.NumberValueIsEqual(24.0) && outputFrequency.AsString() == "DC")
            {
                return true;
            }

            var voltage = productService.GetArticlePropertyValue(article.Mlfb, "Voltage");
            var voltageType = productService.GetArticlePropertyValue(article.Mlfb, "VoltageType");

            var isDigitalOutputModule = productService.IsMemberOfArticleGroup(article.Mlfb, "DigitalOutput")
                                        || productService.IsMemberOfArticleGroup(article.Mlfb, "DigitalInputOutput");

            return voltage.NumberValueIsEqual(24.0) && voltageType.AsString() == "DC" && isDigitalOutputModule;
        }

        /// <summary>
        /// The conditions stored for this setting key are reused to test other modules. Only
        /// modules before the article, in the order GetPluggedModulesRecursively yields them, are
        /// checked. For example, if the article is third, only the first two count. If the article
        /// is not found, every plugged module is checked.
        /// </summary>
        private static void SetDc24VInfeed(IProductService productService,
            ISolutionGraph solutionGraph, Article article, PropertyGridItem key)
        {
            var device = solutionGraph.GetDevice(article);
            var deviceFamily = productService.GetDeviceFamily(device.DeviceTypeId);
            var propertyList = productService.GetArticleProperties(deviceFamily,
                new DeviceType(device.DeviceTypeId, deviceFamily));

            // The conditions are copied to a list once, so every module test in the Any call
            // reuses them.
            var conditions = propertyList.GetKeyValue(key).ToList();

            var plugged = DeviceHelper.GetPluggedModulesRecursively(solutionGraph, device)
                .TakeWhile(a => a != article);

            key.Enabled = plugged.Any(a => CanHaveInfeed(productService, a, conditions));
        }

        /// <summary>
        /// For example, 16 outputs × 0.5 A gives a Max of "8" and a default of "4". The key must be
        /// a numeric up-down item, or the cast throws.
        /// </summary>
        private static void SetSumCurrent(IProductService productService,
            ISolutionGraph solutionGraph, Article article, PropertyGridItem key)
        {
            var outputCount = GetDoublePropertyValue(productService, article, "DigitalOutputCount");
            var outputCurrent = GetDoublePropertyValue(productService, article, "DigitalOutputCurrent");

            var numericUpDownItem = (PropertyGridNumericUpDownItem)key;
            var sum = outputCount * outputCurrent;
            numericUpDownItem.Max = sum.ToString(CultureInfo.InvariantCulture);

            var defaultValue = (sum / 2).ToString(CultureInfo.InvariantCulture);
            key.DefaultValue = defaultValue;

            // The current value is filled in only when it is empty, so a value entered before
            // survives later runs. Max and the default are still recalculated.
            if (string.IsNullOrEmpty(key.CurrentValue))
            {
                key.CurrentValue = defaultValue;
            }
        }

        private static bool ShowDc24VInfeed(Article article, IProductService productService,
            ISolutionGraph solutionGraph) => IsDc24VOutputModule(productService, article);

        /// <summary>
        /// Same test as the first route of IsDc24VOutputModule, without the voltage and group
        /// fallback.
        /// </summary>
        private static bool ShowIfDc24VoltDigitalOutpout(Article article, IProductService productService,
            ISolutionGraph solutionGraph)
        {
            var outputCount = productService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputVoltage");
            var outputFrequency = productService.GetArticlePropertyValue(article.Mlfb, "DigitalOutputVoltageType");

            return outputCount.NumberValueIsEqual(24.0) && outputFrequency.AsString() == "DC";
        }
    }
}
