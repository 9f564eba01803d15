/*
 * Reads and writes the Z-option markers on graph elements, and extracts and checks the "-Z" part
 * of an MLFB.
 */
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Graph;
using Cyravex.Text;

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    public class IpcZOptionsHelper
    {
        public static string GetSuffixForListValue(OptionListValue zOptionListValue)
        {
            return zOptionListValue.GetProperty("ZOptionMlfbSuffixProperty") == null
                ? null
                : zOptionListValue.GetProperty("ZOptionMlfbSuffixProperty").ToString();
        }

        public static string GetZOptionsString(string mlfb)
        {
            mlfb = IpcQueries.NormalizeMlfb(mlfb);

            // In the normalized form the second dash sits at index 13, so only a later "-Z"
            // counts. Input too short to normalize becomes empty and also ends here.
            var indexOfLastZOption = mlfb.LastIndexOf("-Z");
            if (indexOfLastZOption <= 13)
                return string.Empty;

            return mlfb.Substring(indexOfLastZOption);
        }
        
        public static bool IsValidZOption(string zOption)
        {
            // A valid code is one letter followed by two digits, such as "A01".
            if (zOption.Length != 3)
                return false;
            return char.IsLetter(zOption[0]) && char.IsDigit(zOption[1]) && char.IsDigit(zOption[2]);
        }

        public static bool IsZOption(OptionListValue optionListValue)
        {
            return !string.IsNullOrEmpty(GetSuffixForListValue(optionListValue));
        }

        public static bool IsZOptionsGroup(IGraphElement element)
        {
            // A property that is not a string reads as absent. A non-empty string that is not a
            // boolean literal makes bool.Parse throw FormatException.
            return !string.IsNullOrEmpty(element.GetProperty("ZOptionsGroup") as string)
                   && bool.Parse((string)element.GetProperty("ZOptionsGroup"));
        }

        public static void SetSuffixForListValue(OptionListValue zOptionListValue, string suffix)
        {
            zOptionListValue.SetProperty("ZOptionMlfbSuffixProperty", suffix, true);
        }
    }
}
