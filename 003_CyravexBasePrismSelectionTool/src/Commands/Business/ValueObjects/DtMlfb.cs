/*
 * Two value types for an article entry. DtUserInput holds one user text together with its row
 * type. DtMlfb holds an article number with a quantity, Z options, user inputs and a group name.
 * DtMlfb normalises the Mlfb on assignment, never returns null collections, and can build a full
 * article string with the Z options appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects
{
    public class DtUserInput
    {
        #region public methods
        public string KagName { get; set; }
        public RowTypes RowType { get; set; }
        public string UserText { get; set; }

        /// <summary>
        /// Parses a row type name. Null, empty or unparsable text gives RowTypes.Invalid instead of
        /// an exception. Enum.Parse is case-sensitive here and also accepts numeric strings.
        /// </summary>
        public static RowTypes Convert(string rowType) {
            if (string.IsNullOrEmpty(rowType))
            {
                return RowTypes.Invalid;
            }
            try {
                return (RowTypes)Enum.Parse(typeof(RowTypes), rowType);
            }
            catch (Exception) {
                return RowTypes.Invalid;
            }
        }
        #endregion

        public override string ToString() {
            return string.Format("KagName: {0}|RowType: {1}|UserText: {2}", KagName, RowType, UserText);
        }
    }
    public class DtMlfb
    {
        private IEnumerable<DtUserInput> _userInputs;
        private IEnumerable<string> _zOption;

        #region public methods
        public string Id { get; set; }

        private string _mlfb;
        public string Mlfb
        {
            get { return _mlfb; }
            // A value that passes Mlfbs.Check is stored unchanged; any other value is stored in
            // the form FormatMlfbForTst returns.
            set { _mlfb = Mlfbs.Check(value, false) ? value : Mlfbs.FormatMlfbForTst(value); }
        }

        public int Quantity { get; set; } = 1;

        public IEnumerable<DtUserInput> UserInputs
        {
            // An unset value reads as a new empty list, and assigning null stores an empty list.
            get { return _userInputs ?? new List<DtUserInput>(); }
            set { _userInputs = value ?? new List<DtUserInput>(); }
        }

        public IEnumerable<string> ZOptions
        {
            get { return _zOption ?? new List<string>(); }
            set { _zOption = value ?? new List<string>(); }
        }
        public string MallGroup { get; set; }

        public string GetFullMlfb()
        {
            if (string.IsNullOrEmpty(Mlfb))
            {
                return null;
            }
            string result = Mlfb;
            // Without Z options the plain Mlfb is returned.
            if (!ZOptions.Any()) return result;
            var sb = new StringBuilder();
            foreach (var zOption in ZOptions)
            {
                sb.Append(zOption + "+");
            }
            // Z options follow the Mlfb after a space and are joined by '+'. For example, Mlfb M
            // with options X and Y gives "M X+Y". TrimEnd strips every trailing '+', including one
            // that ends the last option itself.
            return string.Format("{0} {1}", result, sb.ToString().TrimEnd(new []{'+'}));
        }
        #endregion

        /// <summary>
        /// Lists the Mlfb, then each Z option and each user input on its own line, with both
        /// numbered from 0.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Mlfb: " + Mlfb);
            int count = 0;
            foreach (var zOption in ZOptions)
            {
                sb.AppendLine(string.Format("Z-Option {0}: {1}", count, zOption));
                count++;
            }
            count = 0;
            foreach (var dtUserInput in UserInputs)
            {
                sb.AppendLine(string.Format("User-Input {0}: {1}", count, dtUserInput));
                count++;
            }
            return sb.ToString();
        }
    }
}
