/*
 * Holds a smart filter criterion: a key, a name, a comment and a value with unit.
 */
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Model.SmartFilters
{
    public class SmartFilterCriterion
    {
		#region Constructors

        /// <summary>
        /// Chains to the full constructor with ValueWithUnit.CreateNull(Unit.String), so a
        /// criterion made without a value gets that value instead of being left unset.
        /// </summary>
        public SmartFilterCriterion(string pmdTak, string name, string comment) : this(pmdTak, name, comment, ValueWithUnit.CreateNull(Unit.String))
		{
        }

        public SmartFilterCriterion(string pmdTak, string name, string comment, ValueWithUnit value)
		{
			PmdTak = pmdTak;			
			Name = name;
			Comment = comment;
			Value = value;			
		}

		#endregion

		#region Public properties

		public string Comment { get; set; }

		public string Name { get; set; }

		public string PmdTak { get; set; }

		public ValueWithUnit Value { get; set; }

		#endregion

		/// <summary>
		/// These are short type codes compared as text; for example, a numeric criterion uses
		/// "num".
		/// </summary>
		public struct PmdTypes
		{
			public const string Bool = "bool";
			public const string Number = "num";
			public const string Text = "text";
			public const string Header = "header";
		}
	}
}
