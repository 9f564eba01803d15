using System.Collections.Generic;
using Cyravex.Business.ValueObjects;
using Values = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.Constants.Import.AccessoryPage;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core
{
    /// <summary>
    /// Turns the values chosen for the ET 200SP base units into what the base unit optimization
    /// takes. A value that is not chosen gives no load groups and plain one-conductor plugs.
    /// </summary>
    internal static class TranslationHelper
    {
        private static readonly IDictionary<string, int> LoadGroupCounts = new Dictionary<string, int>
        {
            { Values.Et200SpLoadGroupOption.One, 1 },
            { Values.Et200SpLoadGroupOption.Two, 2 },
            { Values.Et200SpLoadGroupOption.Three, 3 },
            { Values.Et200SpLoadGroupOption.Four, 4 },
            { Values.Et200SpLoadGroupOption.Five, 5 }
        };

        /// <summary>
        /// An analog module with a conductor gets the pluggable base unit with AUX terminals.
        /// </summary>
        private static readonly IDictionary<string, PlugType> PlugTypes = new Dictionary<string, PlugType>
        {
            { Values.Et200SpDiConnectionOption.OneConductor, PlugType.OneConductor },
            { Values.Et200SpDiConnectionOption.TwoConductor, PlugType.TwoConductors },
            { Values.Et200SpDiConnectionOption.ThreeConductor, PlugType.ThreeConductors },
            { Values.Et200SpDqConnectionOption.OneConductor, PlugType.OneConductor },
            { Values.Et200SpDqConnectionOption.TwoConductor, PlugType.TwoConductors },
            { Values.Et200SpDqConnectionOption.ThreeConductor, PlugType.ThreeConductors },
            { Values.Et200SpAiConnectionOption.WithConductor, PlugType.Plugable },
            { Values.Et200SpAiConnectionOption.WithoutConductor, PlugType.OneConductor },
            { Values.Et200SpAqConnectionOption.WithConductor, PlugType.Plugable },
            { Values.Et200SpAqConnectionOption.WithoutConductor, PlugType.OneConductor }
        };

        public static int TranslateLoadGroupCount(string value)
        {
            int count;
            return LoadGroupCounts.TryGetValue(value, out count) ? count : 0;
        }

        public static PlugType TranslatePlugType(string value)
        {
            PlugType plugType;
            return PlugTypes.TryGetValue(value, out plugType) ? plugType : PlugType.OneConductor;
        }
    }
}
