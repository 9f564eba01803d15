using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200Sp;
using Cyravex.Business.SelectionTool.Specific.SumCurrent;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.IoSystems.Sp
{
    /// <summary>
    /// Enthält Methoden, die für alle ET200SP spezifischen Anwendungen benötigt werden.
    /// </summary>
    public static class Et200SpHelper
    {
        #region Fields

        private const int FirstSlotName = 0;
        private const int FirstEt200AlSlotName = 66;
        private const int DefaultSlotQuantity = 33;
        private const int DefaultEt200AlSlotQuantity = 16;

        #endregion

        #region Methods

        /// <summary>
        /// Returns half of the given maximum as an ampere value rounded to one decimal place, e.g.
        /// a maximum of 4.5 A gives 2.3 A or 2.2 A depending on the rounding mode of Round.
        /// </summary>
        public static ValueWithUnit CalculateDefaultSumCurrent(ValueWithUnit maxSumCurrent)
        {
            return
                (maxSumCurrent/ValueWithUnit.Create(2, Unit.Number)).AsUnit(Unit.Ampere)
                                                                    .Round(1);
        }

        /// <summary>
        ///     Bestimmt den Maximal möglichen Summenstrom des Geräts.
        /// </summary>
        /// <param name="device"> Das Gerät. </param>
        /// <param name="productService"> Der Produkt-Service. </param>
        /// <param name="mlfb"> Die Mlfb, zu der der Summenstrom bestimmt werden soll. </param>
        /// <returns> Den Maximal möglichen Summenstrom des Geräts. </returns>
        public static ValueWithUnit CalculateMaxSumCurrent(Device device, string mlfb,
                                                           IProductService productService)
        {
            if(null == device)
                throw new ArgumentNullException("device");

            if(mlfb == null)
                throw new ArgumentNullException("mlfb");

            if(productService == null)
                throw new ArgumentNullException("productService");

            // The 4A group is checked before the general specific group, so an article in both
            // always gets a fixed 4 A and never the temperature curve.
            if(productService.IsMemberOfArticleGroup(mlfb, "SumCurrentSpecific4A"))
                return 4.As(Unit.Ampere);

            if(productService.IsMemberOfArticleGroup(mlfb, "SumCurrentSpecific"))
                return CalculateMaxSumCurrentSpecific(device);

            // From here on the catalogue value is the base; a null value yields 0 A instead of an
            // exception.
            var maxSumCurrent = productService.GetArticlePropertyValue(mlfb, "MaxSumCurrent");

            if(maxSumCurrent.IsNull)
                return 0.As(Unit.Ampere);

            // Articles in this list keep their catalogue value regardless of temperature or
            // mounting position.
            if(Electronicmodule.MaxCurrentSpecial.Contains(mlfb))
                return maxSumCurrent;

            var temperatureMaxText = device.GetProperty("TemperatureMax") as string;

            // Without a stored maximum temperature no derating is possible, so the catalogue value
            // is returned unchanged.
            if(temperatureMaxText == null)
                return maxSumCurrent;

            var temperatureMax = temperatureMaxText.As(Unit.DegreeCentiGrade);

            var installationPositionText = device.GetProperty("InstallationPosition") as string;

            // Any position other than the exact string "vertical", including null, is treated as
            // horizontal below.
            var installationPositionIsVertical = "vertical" == installationPositionText;

            var sumCurrentDefinition = SumCurrentDefinition.ForMlfb(mlfb);

            // A valid per-article definition takes precedence over the linear derating that
            // follows.
            if(sumCurrentDefinition.IsValid)
                return sumCurrentDefinition.GetMaxSumCurrent(installationPositionText, temperatureMax);

            if(installationPositionIsVertical)
            {
                ValueWithUnit thresholdTemperature = 30.As(Unit.DegreeCentiGrade);

                if(temperatureMax <= thresholdTemperature)
                    return maxSumCurrent;

                // Linear derating to half the current over 20 degrees above 30 °C, e.g. 8 A at 40
                // °C gives 8 - 4*(10/20) = 6 A; above 50 °C the result falls below half and keeps
                // falling.
                var temperatureAboveThreshold = maxSumCurrent/2.0*
                                                ((temperatureMax - thresholdTemperature)/
                                                 20.As(Unit.DegreeCentiGrade));

                return maxSumCurrent - temperatureAboveThreshold;
            }
                
            // Horizontal mounting allows 10 degrees more before derating, e.g. 8 A at 50 °C gives
            // 8 - 4*(10/20) = 6 A.
            ValueWithUnit thresholdTemperatureHorizontal = 40.As(Unit.DegreeCentiGrade);

            if(temperatureMax <= thresholdTemperatureHorizontal)
                return maxSumCurrent;

            var temperatureAboveThresholdHorizontal = maxSumCurrent/2.0*
                                                      ((temperatureMax - thresholdTemperatureHorizontal)/
                                                       20.As(Unit.DegreeCentiGrade));

            return maxSumCurrent - temperatureAboveThresholdHorizontal;
        }

        /// <summary>
        /// Berechnet den maximalen Summenstrom für das Gerät basierend auf der Einbaulage und der Temperatur.
        /// </summary>
        /// <param name="device"> Das Gerät. </param>
        /// <returns> Der maximalen Summenstrom für das Gerät basierend auf der Einbaulage und der Temperatur. </returns>
        private static ValueWithUnit CalculateMaxSumCurrentSpecific(Device device)
        {
            var installationPosition = device.GetProperty("InstallationPosition") as string;

            // Bei vertikaler Einbaulage besteht keine Temp.-Abhängigkeit.
            if(installationPosition == "vertical")
                return 4.As(Unit.Ampere);

            // Unlike the general path, a missing temperature is converted to 0 here and so lands
            // in the 6 A band.
            var temperatureMax = Convert.ToInt32(device.GetProperty("TemperatureMax"), CultureInfo.InvariantCulture);

            // Steps: up to 40 °C 6 A, up to 50 °C 5 A, above that 4 A.
            if(temperatureMax <= 40)
                return 6.As(Unit.Ampere);

            if(temperatureMax <= 50)
                return 5.As(Unit.Ampere);

            return 4.As(Unit.Ampere);
        }

        /// <summary>
        /// Erstellt den ET200AL Rack Artikel.
        /// </summary>
        /// <param name="solutionGraph">Der Graph, in dem der Artikel und der Bacplonesteckplatz angelegt werden sollen.</param>
        /// <param name="device">Das Geraet in dem der Artikel und der Bacplonesteckplatz angelegt werden sollen.</param>
        private static Rack CreateEt200AlRack(ISolutionGraph solutionGraph, Device device)
        {
            var rack = solutionGraph.CreateRack(device, "ET-200AL-Rack");

            // The extension rack is created with an order quantity of 0, so it adds no order line
            // of its own.
            rack.ProposedOrderQuantity = 0;
            rack.RackType = "Extension";

            return rack;
        }

        /// <summary>
        /// Erstellt einen ET200AL-Rack-Artikel und 16 Slot's.
        /// </summary>
        /// <param name="solutionGraph">Der Graph, in dem der Artikel und die Bacplonesteckplätze angelegt werden sollen.</param>
        /// <param name="device">Das Geraet in dem der Artikel und die Bacplonesteckplätze angelegt werden sollen.</param>
        public static Rack CreateEt200AlRackAndSlots(ISolutionGraph solutionGraph, Device device)
        {
            var rack = CreateEt200AlRack(solutionGraph, device);
            // ET200AL slots are named "66" to "81", so they follow the numbering of the main rack.
            var slotNames = CreateSlotNames(FirstEt200AlSlotName, DefaultEt200AlSlotQuantity);

            solutionGraph.CreateSlots(rack, slotNames);

            return rack;
        }

        /// <summary>
        /// Erstellt den Rack-Artikel.
        /// </summary>
        /// <param name="solutionGraph">Der Graph, in dem der Artikel und der Bacplonesteckplatz angelegt werden sollen.</param>
        /// <param name="device">Das Geraet in dem der Artikel und der Bacplonesteckplatz angelegt werden sollen.</param>
        public static Rack CreateRack(ISolutionGraph solutionGraph, Device device)
        {
            // Order quantity 0 keeps this rack out of the order list, and the length is sized
            // automatically.
            var rack = solutionGraph.CreateRack(device, "6ES5710-8MA11");

            rack.ProposedOrderQuantity = 0;
            rack.Properties.Add("RackLength", "Auto");

            return rack;
        }

        /// <summary>
        /// Erstellt einen Rack-Artikel und 33 Slot's.
        /// </summary>
        /// <param name="device">Das Geraet in dem der Artikel und die Bacplonesteckplätze angelegt werden sollen.</param>
        /// <param name="solutionGraph">Der Graph, in dem der Artikel und die Bacplonesteckplätze angelegt werden sollen.</param>
        public static Rack CreateRackAndSlots(Device device, ISolutionGraph solutionGraph)
        {
            var rack = CreateRack(solutionGraph, device);
            var slotNames = CreateSlotNames(FirstSlotName, DefaultSlotQuantity);

            solutionGraph.CreateSlots(rack, slotNames);

            return rack;
        }

        /// <summary>
        ///     Erstellt eine Sequenz von Slot-Namen.
        /// </summary>
        /// <param name="start">Erster Wert</param>
        /// <param name="quantity">Anzahl der Slot-Namen</param>
        public static IEnumerable<string> CreateSlotNames(int start = FirstSlotName,
                                                          int quantity = DefaultSlotQuantity)
        {
            // Names are plain decimals without padding; a quantity of zero or less yields no
            // names.
            for(int end = start + quantity, i = start; i < end; i++)
                yield return string.Format("{0:d}", i);
        }

        public static bool IsBaSendModule(IProductService productService, string mlfb)
        {
            // An empty string is rejected the same way as null.
            if(string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            return productService.IsMemberOfArticleGroup(mlfb, "BA-Send");
        }

        public static bool IsCpuModule(IProductService productService, string mlfb)
        {
            if(string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            return productService.IsMemberOfArticleGroup(mlfb, "Cpu");
        }

        /// <summary>
        /// Ueberprueft, ob der Artikel dem angegebenen Produkttyp "ET200_AL" entspricht.
        /// </summary>
        /// <param name="productService">Der PRoduktservice, der mit dem Artikel arbeitet.</param>
        /// <param name="mlfb">Die Mlfb des Artikels.</param>
        public static bool IsEt200AlModule(IProductService productService, string mlfb)
        {
            if(string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            return
                productService.GetDeviceTypesForArticle(mlfb).Any(deviceType => deviceType.ProductType == "ET200_AL");
        }

        public static bool IsFanAlreadyIncludedForArticle(IProductService productService, string mlfb)
        {
            if(string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            return productService.IsMemberOfArticleGroup(mlfb, "FanIncluded");
        }

        public static bool IsFanRecomendForArticle(IProductService productService, string mlfb)
        {
            if(string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            return productService.IsMemberOfArticleGroup(mlfb, "FanRecommend");
        }

        public static bool IsInterfaceModule(IProductService productService, string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            return productService.IsMemberOfArticleGroup(mlfb, "Interfacemodule");
        }

        public static bool IsServerModule(string mlfb)
        {
            if(string.IsNullOrEmpty(mlfb))
                throw new ArgumentNullException("mlfb");

            // Identified by a fixed article number, not by catalogue group, so no product service
            // is needed.
            return mlfb == "6ES7193-6PA00-0AA0";
        }

        #endregion
    }
}
