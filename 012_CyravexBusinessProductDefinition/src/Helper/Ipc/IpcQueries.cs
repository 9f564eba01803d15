/*
 * Matches an MLFB string against the configurable components of an IPC type group and selects the
 * option list values it encodes. SelectListValuesForMlfbConfiguration normalizes the input and
 * checks its length against the base MLFB. It then matches the base-length part digit by digit in
 * SelectListValuesForPlainMlfb and hands the "-Z" tail to SelectListValuesForZOptions as
 * three-character codes. With checkMlfbDoNotSelect set, matching runs without changing any
 * selection. IpcQueriesSubString repeats the flow without normalization or failure details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Text;
using Cyravex.Business.ProductDefinition.Exceptions;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Collections;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.Business.ProductDefinition.Helper.Ipc
{
    public class IpcQueries
    {
        /// <summary>
        /// Strips a leading "-Z", removes spaces and cuts the rest into three-character codes, so
        /// "-Z A01 B02" yields "A01" and "B02". A short tail stays a short chunk.
        /// </summary>
        public static IEnumerable<string> GetIndividualZOptionsFromZOptionsString(string zOptionsString)
        {
            if (zOptionsString.StartsWith("-Z"))
                zOptionsString = zOptionsString.Substring(2).Trim();
            zOptionsString = zOptionsString.Replace(" ", "");
            return SplitIntoChunks(zOptionsString, 3);
        }

        /// <summary>
        /// The stored position is zero-based and shown one-based, so index 4 ends in " (#5)".
        /// </summary>
        public static string GetSearchFailureAsText(ITextAppComponent translationManager, IpcSearchFailure searchFailure)
        {
            return translationManager.GetText("IpcSearchFailure_" + searchFailure.FailureType) +
                   string.Format(" (#{0})", searchFailure.FailurePositionInMlfb + 1);
        }

        /// <summary>
        /// The detail text is a format string that receives the one-based position.
        /// </summary>
        public static string GetSearchFailureAsTextDetailed(ITextAppComponent translationManager, IpcSearchFailure searchFailure)
        {
            return string.Format(translationManager.GetText("IpcSearchFailure_Detail"), searchFailure.FailurePositionInMlfb + 1) +
                   Environment.NewLine + translationManager.GetText("IpcSearchFailure_" + searchFailure.FailureType);
        }

        /// <summary>
        /// Returns the value found most often across all recorded candidate lists, or null if there
        /// are none. OrderBy is stable, so ties go to the group seen last. A single digit's
        /// candidates all tie, which gives its last candidate.
        /// </summary>
        private static OptionListValue MultiOptionToSet(Dictionary<int, List<OptionListValue>> optionToMultiDigit)
        {
            var multiOption = optionToMultiDigit.SelectMany(kvp => kvp.Value)
                .GroupBy(kvp => kvp)
                .OrderBy(x => x.Count())
                .LastOrDefault();

            return multiOption == null ? null : multiOption.Key;
        }

        /// <summary>
        /// Without shortMlfbAllowed, input under 13 characters yields an empty string, which
        /// callers treat as invalid.
        /// </summary>
        public static string NormalizeMlfb(string mlfb, bool shortMlfbAllowed = false)
        {
            if (mlfb.Length < 13 && !shortMlfbAllowed)
                return string.Empty;

            mlfb = mlfb.ToUpper();
            mlfb = mlfb.Trim();
            mlfb = mlfb.Replace(" ", string.Empty);
            // Only a "-Z" starting after index 13 marks Z options.
            var isZOptionInMLFB = (mlfb.IndexOf("-Z") > 13); // we cannot replace "-Z" with "", as it might appear twice
            // The dashes are then put back at fixed places, so "AAAAAAABBBBBCCCC" becomes
            // "AAAAAAA-BBBBB-CCCC".
            mlfb = mlfb.Replace("-", string.Empty);

            if (mlfb.Length >= 7)
                mlfb = mlfb.Insert(7, "-");
            if (mlfb.Length >= 13)
                mlfb = mlfb.Insert(13, "-");


            if (isZOptionInMLFB)
                mlfb = NormalizeZOptionsInMlfb(mlfb);
            return mlfb;
        }

        /// <summary>
        /// Expects at least 18 dashed characters of base MLFB, with the Z left at index 18. For
        /// example, "AAAAAAA-BBBBB-CCCCZA01B02" gives "AAAAAAA-BBBBB-CCCC-Z A01 B02".
        /// </summary>
        private static string NormalizeZOptionsInMlfb(string dashedMlfb)
        {
            var mlfbWithoutZOptions = dashedMlfb.Substring(0, 18);
            // 22 is the 18-character base, the Z and one three-character code.
            if (dashedMlfb.Length < 22)
                return mlfbWithoutZOptions;

            var zOptions = GetIndividualZOptionsFromZOptionsString(dashedMlfb.Substring(19));
            var normalizedMlfb = mlfbWithoutZOptions + "-Z";
            foreach (var zOption in zOptions)
            {
                // The first code that is not a letter plus two digits is dropped, along with all
                // later codes.
                if (!IpcZOptionsHelper.IsValidZOption(zOption))
                    break;
                normalizedMlfb += " " + zOption;
            }
            return normalizedMlfb;
        }

        /// <summary>
        /// Restores the default user value, then clears each value of the list.
        /// </summary>
        private static void ResetZOptionsSelection(IProductDefinitionGraph graph, OptionList optionList)
        {
            ProcessorValueHelper.SetUserValueToDefaultValue(graph, optionList);
            graph.GetOptionListValuesFromOption(optionList)
                .ForEach(old => ProcessorValueHelper.SetOptionValue(graph, optionList, false, old, 0, true));
        }

        public static bool SelectListValuesForMlfbConfiguration(IProductDefinitionGraph graph, Group ipcTypeGroup, string mlfb)
        {
            IpcSearchFailure searchFailure;
            return SelectListValuesForMlfbConfiguration(graph, ipcTypeGroup, mlfb, out searchFailure);
        }

        /// <summary>
        /// On success the out value is a FailureType.None instance, not null.
        /// </summary>
        public static bool SelectListValuesForMlfbConfiguration(IProductDefinitionGraph graph, Group ipcTypeGroup, string mlfb, out IpcSearchFailure searchFailure, bool checkMlfbDoNotSelect = false)
        {
            mlfb = NormalizeMlfb(mlfb);
            if (string.IsNullOrEmpty(mlfb))
            {
                searchFailure = new IpcSearchFailure(0, FailureType.InvalidMlfb);
                return false;
            }

            var logger = ServiceLocator.Current.GetInstance<Logging.ILogger>();
            logger.Info("Searching for IPC Mlfb: " + mlfb, graph);
            var configurableIpcComponents = IpcHelper.GetConfigurableIpcComponents(graph, ipcTypeGroup);
            var zOptionsGroup = configurableIpcComponents.FirstOrDefault(IpcZOptionsHelper.IsZOptionsGroup);
            var baseMlfb = IpcHelper.GetBaseMlfb(graph, ipcTypeGroup);

            // Characters beyond the base MLFB length are allowed only when a Z-options group can
            // take them.
            if (mlfb.Length > baseMlfb.Length && zOptionsGroup == null)
            {
                searchFailure = new IpcSearchFailure(0, FailureType.InputTooLong);
                return false;
            }

            // Digit matching gets only the base-length prefix, while the Z step reads the full
            // string.
            var plainMlfb = mlfb.Substring(0, Math.Min(baseMlfb.Length, mlfb.Length));
            searchFailure = SelectListValuesForPlainMlfb(graph, ipcTypeGroup, plainMlfb, checkMlfbDoNotSelect, baseMlfb, logger);

            if (searchFailure != null)
                return false;

            if (zOptionsGroup != null)
            {
                var zOptionsList = IpcHelper.GetOptionListForConfigurableIpcComponent(graph, zOptionsGroup);

                if (zOptionsList == null)
                    throw new IpcException("No OptionList found for configurable IPC component");

                // Clears every Z option first so that only the codes in this MLFB remain selected.
                if (!checkMlfbDoNotSelect)
                    graph.GetOptionListValuesFromOption(zOptionsList).ForEach(olv => olv.Selected = false);
                SelectListValuesForZOptions(graph, zOptionsList, mlfb, checkMlfbDoNotSelect);
            }

            logger.Info("Mlfb found, configuration set to IPC", graph);
            searchFailure = new IpcSearchFailure();
            return true;
        }

        /// <summary>
        /// Returns null when every character matches, or else a failure for the first failing
        /// index. Indices missing from the digit lookup must repeat the base MLFB character. A
        /// value that spans several digits appears as overlapping candidates at consecutive
        /// indices. These collect in multiMlfbLnToListValue until a digit that shares none of them
        /// ends the run, and the run's most frequent candidate is then selected.
        /// </summary>
        internal static IpcSearchFailure SelectListValuesForPlainMlfb(IProductDefinitionGraph graph, Group ipcTypeGroup, string mlfb, bool checkMlfbDoNotSelect,
            string baseMlfb, Logging.ILogger logger)
        {
            var ipcComponents = IpcHelper.GetConfigurableIpcComponents(graph, ipcTypeGroup);
            var mlfbDigitToComponent = IpcHelper.MlfbDigitToComponentLookup(graph, ipcComponents);
            var mlfbIndices = mlfbDigitToComponent.Keys;

            var multiMlfbLnToListValue = new Dictionary<int, List<OptionListValue>>();
            OptionList multiMlfbCurrentList = null;

            for (var i = 0; i < mlfb.Length; i++)
            {
                var currentMlfbChar = mlfb.CharAt(i);

                if (!mlfbIndices.Contains(i)) // non-configurable element
                {
                    if (currentMlfbChar != baseMlfb.CharAt(i))
                        return new IpcSearchFailure(i, FailureType.NonConfigurableAtIndex);
                    else continue;
                }

                OptionList currentList;
                var possibleListValues =
                    IpcHelper.FindListOptionValuesSettingMlfbCharacter(graph, ipcComponents, currentMlfbChar, i, mlfbDigitToComponent, out currentList)
                        .ToList();

                var matchingListValue = possibleListValues.FirstOrDefault();
                if (matchingListValue == null)
                    return new IpcSearchFailure(i, FailureType.OptionDoesNotExist);

                // True when this digit shares no candidate with the collected ones, so the
                // previous run has ended.
                var isValidMultiMlfb =
                    !multiMlfbLnToListValue.SelectMany(kvp => kvp.Value).Distinct()
                        .Intersect(possibleListValues)
                        .Any();

                // Example: index 5 offers {V1, V2} and index 6 offers {V1, V3}, so both stay
                // collected. Index 7 offers {W1}, which ends the run. If index 7 belongs to
                // another list, V1, counted twice, is set on index 6's list.
                if (multiMlfbLnToListValue.Count > 0 && isValidMultiMlfb)
                {
                    var isMultiMlfbForCurrentList = multiMlfbLnToListValue.Count > 1 && multiMlfbCurrentList == currentList;
                    if (multiMlfbLnToListValue.Count > 1 && multiMlfbCurrentList != currentList)
                    {
                        var multiMlfbList = MultiOptionToSet(multiMlfbLnToListValue);
                        if (!checkMlfbDoNotSelect)
                            ProcessorValueHelper.SetOptionValue(graph, multiMlfbCurrentList, true, multiMlfbList, 0, true);
                    }

                    // When a multi-digit run ended on this same list, the run's most frequent
                    // value replaces this digit's first candidate.
                    if (isMultiMlfbForCurrentList)
                        matchingListValue = MultiOptionToSet(multiMlfbLnToListValue);

                    multiMlfbLnToListValue.Clear();
                }

                if (matchingListValue != null)
                    multiMlfbLnToListValue[i] = possibleListValues;

                // Each digit selects its first candidate at once, so a run holds a provisional
                // value until it is resolved.
                multiMlfbCurrentList = currentList;
                if (!checkMlfbDoNotSelect)
                    ProcessorValueHelper.SetOptionValue(graph, currentList, true, matchingListValue, 0, true);
            }

            // Resolves the run still open after the last character, on the list that owns the
            // chosen value.
            var finalMlfbList = MultiOptionToSet(multiMlfbLnToListValue);
            if (finalMlfbList != null && !checkMlfbDoNotSelect)
                ProcessorValueHelper.SetOptionValue(graph, graph.GetOptionList(finalMlfbList), true, finalMlfbList, 0, true);
            return null;
        }

        /// <summary>
        /// Without a Z part, the list is reset to its default with all values cleared. Otherwise
        /// codes are selected up to the first one with no matching value, and earlier selections
        /// are kept.
        /// </summary>
        internal static void SelectListValuesForZOptions(IProductDefinitionGraph graph, OptionList zOptionList, string mlfb, bool checkMlfbDoNotSelect)
        {
            var zOptionString = IpcZOptionsHelper.GetZOptionsString(mlfb);
            if (string.IsNullOrEmpty(zOptionString))
            {
                if (!checkMlfbDoNotSelect)
                    ResetZOptionsSelection(graph, zOptionList);
                return;
            }

            foreach (var zOption in GetIndividualZOptionsFromZOptionsString(zOptionString))
            {
                var matchingListValue = IpcHelper.FindListOptionValueSettingZOption(graph, zOption, zOptionList);
                if (matchingListValue == null)
                    return;
                if (!checkMlfbDoNotSelect)
                    ProcessorValueHelper.SetOptionValue(graph, zOptionList, true, matchingListValue, 0, true);
            }
        }

        /// <summary>
        /// Lazily yields pieces of chunkSize characters, the last possibly shorter. An empty string
        /// yields none.
        /// </summary>
        private static IEnumerable<string> SplitIntoChunks(string inputString, int chunkSize)
        {
            int index = 0;
            while (index < inputString.Length)
            {
                yield return inputString.Substring(index, Math.Min(chunkSize, inputString.Length - index));
                index += chunkSize;
            }
        }
    }

    /// <summary>
    /// Hides the base three-argument overload with a variant that skips NormalizeMlfb, returns no
    /// failure details and always applies selections.
    /// </summary>
    public class IpcQueriesSubString : IpcQueries
    {
        public new static bool SelectListValuesForMlfbConfiguration(IProductDefinitionGraph graph, Group ipcTypeGroup, string mlfb)
        {
            // The input is used as given, so its characters are compared with the base MLFB
            // without any change to case, spaces or dashes.
            if (string.IsNullOrEmpty(mlfb)) return false;

            var logger = ServiceLocator.Current.GetInstance<Logging.ILogger>();
            var baseMlfb = IpcHelper.GetBaseMlfb(graph, ipcTypeGroup);
            var configurableIpcComponents = IpcHelper.GetConfigurableIpcComponents(graph, ipcTypeGroup);
            var zOptionsGroup = configurableIpcComponents.FirstOrDefault(IpcZOptionsHelper.IsZOptionsGroup);

            if (mlfb.Length > baseMlfb.Length && zOptionsGroup == null)
            {
                return false;
            }

            var plainMlfb = mlfb.Substring(0, Math.Min(baseMlfb.Length, mlfb.Length));
            var searchFailure = SelectListValuesForPlainMlfb(graph, ipcTypeGroup, plainMlfb, false, baseMlfb, logger);

            if (searchFailure != null)
                return false;


            if (zOptionsGroup != null)
            {
                var zOptionsList = IpcHelper.GetOptionListForConfigurableIpcComponent(graph, zOptionsGroup);

                if (zOptionsList == null)
                    throw new IpcException("No OptionList found for configurable IPC component");

                graph.GetOptionListValuesFromOption(zOptionsList).ForEach(olv => olv.Selected = false);
                // GetZOptionsString normalizes the full string itself, so the Z part is still
                // found.
                SelectListValuesForZOptions(graph, zOptionsList, mlfb, false);
            }

            return true;
        }

    }

}
