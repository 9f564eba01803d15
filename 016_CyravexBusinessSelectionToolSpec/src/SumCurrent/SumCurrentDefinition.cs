/*
 * Looks up, per article number, a table of maximum summed currents by mounting orientation and
 * temperature. ForMlfb parses the JSON held for a known number into Definition records, and
 * GetMaxSumCurrent picks the first range for the orientation whose maximum temperature covers the
 * given one. Unknown numbers and unparsable data both yield the shared NullDefinition, which
 * IsValid reports as false.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using Cyravex.Units;
using Newtonsoft.Json;

namespace Cyravex.Business.SelectionTool.Specific.SumCurrent
{
    internal class SumCurrentDefinition
    {
        private static readonly ValueWithUnit Definition1 =
        ValueWithUnit.Create(
            "[{orientation:\"horizontal\",ranges:[{max:\"40\",value:\"3\"},{max:\"50\",value:\"2.5\"},{max:\"60\",value:\"2\"}]},{orientation:\"vertical\",ranges:[{max:\"50\",value:\"2\"}]}]", Unit.String,
            null);

        private static readonly SumCurrentDefinition NullDefinition =
            new SumCurrentDefinition(new Definition[0]);

        private static Dictionary<string, ValueWithUnit> MlfbDefinitions { get; } =
            new Dictionary<string, ValueWithUnit>
            {
                {"6ES7136-6DC00-0CA0", Definition1}
            };

        private readonly Definition[] _definitions;

        private SumCurrentDefinition(Definition[] definitions)
        {
            _definitions = definitions;
        }

        /// <summary>
        /// Validity is checked by reference identity with the empty sentinel, so a parsed table
        /// with no entries still counts as valid.
        /// </summary>
        public bool IsValid => !ReferenceEquals(this, NullDefinition);

        public static SumCurrentDefinition ForMlfb(string mlfb)
        {
            return MlfbDefinitions.ContainsKey(mlfb) ? Parse(MlfbDefinitions[mlfb]) : NullDefinition;
        }

        public ValueWithUnit GetMaxSumCurrent(string orientation, ValueWithUnit maxTemperature)
        {
            var definition = _definitions.FirstOrDefault(d => d.Orientation == orientation);
            if (definition == null) return 0.As(Unit.Ampere);

            // Ranges are scanned in stored order, so they must ascend by maximum. With the table
            // above, horizontal at 45 °C skips the 40 range and returns 2.5 A, while above 60 °C
            // no range matches and the result is 0 A.
            var range = definition.Ranges.FirstOrDefault(d => d.MaxTemperature >= maxTemperature);
            return range != null ? range.Current : 0.As(Unit.Ampere);
        }

        public static SumCurrentDefinition Parse(ValueWithUnit data)
        {
            try
            {
                return new SumCurrentDefinition(JsonConvert.DeserializeObject<Definition[]>(data.ToString(CultureInfo.InvariantCulture)));
            }
            catch
            {
                // Any exception from converting or deserialising the data falls back to the empty
                // sentinel instead of propagating.
                return NullDefinition;
            }
        }

        [DataContract]
        private class Definition
        {
            [DataMember(Name = "orientation")]
            public string Orientation { get; set; }

            [DataMember(Name = "ranges")]
            public List<Range> Ranges { get; set; }
        }

        [DataContract]
        private class Range
        {
            public ValueWithUnit Current => Value.As(Unit.Ampere);

            [DataMember(Name = "max")]
            public string Max { get; set; }

            public ValueWithUnit MaxTemperature => Max.As(Unit.DegreeCentiGrade);

            [DataMember(Name = "value")]
            public string Value { get; set; }
        }
    }
}
