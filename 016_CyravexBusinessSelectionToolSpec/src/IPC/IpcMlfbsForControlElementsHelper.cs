/*
 * Decides from an industrial PC's article number whether it needs control elements, and whether it
 * supports them for a given device type. Both checks are regular expression matches. A null
 * article number makes Regex.IsMatch throw ArgumentNullException.
 */
namespace Cyravex.Business.SelectionTool.Specific.IPC
{
    using System.Text.RegularExpressions;

    using Cyravex.Business.SelectionTool.Model;

    public static class IpcMlfbsForControlElementsHelper
    {
        public static bool DoesIpcNeedControlElements(string ipcMlfb)
        {
            // The $ anchor belongs only to the second alternative, so the first can match anywhere
            // in the string. Multiline lets $ also match before a line break.
            return Regex.IsMatch(ipcMlfb, @"(?:6AV7250-.(?:D|G|K).{3}-.{4})|(?:6AV7863-(?:3|4)MA16-0AA0)$", RegexOptions.Multiline);
        }

        /// <summary>
        /// Returns false when the device type has no pattern. Otherwise it returns true only when
        /// the article number does not match the pattern.
        /// </summary>
        public static bool DoesIpcSupportControlElements(string ipcMlfb, Device device)
        {
            string controlElementPattern = GetControlElementsPattern(device);
            if (string.IsNullOrEmpty(controlElementPattern))
            {
                return false;
            }
            
            return !Regex.IsMatch(ipcMlfb, controlElementPattern, RegexOptions.Multiline);
        }

        private static string GetControlElementsPattern(Device device)
        {
            // Only two device types have a pattern. Every other type gets an empty string, which
            // the caller treats as "not supported".
            switch (device.DeviceTypeId)
            {
                case KeyValueCollection.PanelIpc477DPro:
                    return @"(?:6AV7250-.(?:B|E|H).{3}-.{4})|(?:6AV7863-(?:3|4)MA15-0AA0)$";
                case KeyValueCollection.IndustrialFlatPanelWide:
                    return @"\w{7}-\w{4}[^4|^6]-\w*";
                default:
                    return string.Empty;
            }
        }
    }
}
