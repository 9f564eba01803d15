/*
 * Turns a line-based hardware configuration export into a list of import devices, each holding
 * modules, networks and key/value properties. Parse reads the whole file into memory and walks it
 * with one line index that each helper takes as its start and hands back through an out parameter
 * or return value. Header lines with rack, slot or subsystem keywords start a device or a module.
 * AddModule reads a block up to its END line, handing address lines to AddNetwork and parameter
 * blocks to AddParameters. SplitImportedProperties and the two regex-based parsers turn single
 * lines into properties. PROFIBUS subnet blocks are kept in a pending list until AddDevice
 * attaches them to the next device it creates.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Cyravex.SelectionTool.Platform.HwConfig.Import
{
    /// <summary>
    /// Holds no fields: all working state, including the shared line position and the pending
    /// network list, travels through parameters.
    /// </summary>
    public static class HwConfigParse
    {
        /// <summary>
        /// Builds a device from a header line whose second-to-last comma field holds quoted order
        /// text and whose last field is the device name. It then parses the same line and its block
        /// as the device's first module. On return, currentLineIndex points one line past that
        /// block's END line.
        /// </summary>
        private static HwConfigImportDevice AddDevice(int lineIndex, IList<string> fileLines, out int currentLineIndex, IProductService productService, ref List<HwConfigImportNetwork> networks, bool isMaster = false)
        {
            var networkLines = fileLines[lineIndex].Split(',');
            // deviceLines[1] is the text between the first pair of quotes in that field. LATEST is
            // removed from it below, and quotes are removed from the name.
            var deviceLines = networkLines[networkLines.Count() - 2].Split('"');
            var name = networkLines[networkLines.Count() - 1];
            var currentDeviceItem = new HwConfigImportDevice(deviceLines[1].Replace("LATEST", "").Replace("\"", ""), name.Replace("\"", ""));

            //To determine what we need to add Rack0 as property in the case "FIA completed" devices of the master
            if (isMaster)
            {
                currentDeviceItem.IsMaster = true;
            }

            // AddModule starts again at the header line, so the device header is also parsed as a
            // module. AddModule returns on the block's END line, and the increment below steps
            // past it.
            currentDeviceItem.AddModule(AddModule(currentDeviceItem, lineIndex, fileLines, out lineIndex, productService));
            lineIndex++;
            currentLineIndex = lineIndex;

            if (networks.Any())
            {
                // The pending networks move to this device. A new list is then assigned through
                // ref, so the next device starts with no pending networks.
                currentDeviceItem.MasterNetworks.AddRange(networks);
                networks = new List<HwConfigImportNetwork>();
            }

            return currentDeviceItem;
        }

        /// <summary>
        /// Parses one module. The header line at lineIndex goes through SplitImportedProperties,
        /// and each following line up to the next line containing END becomes a property.
        /// currentLineIndex returns the END line itself, not the line after it. AddDevice steps
        /// past it itself, while Parse leaves it to its next pass.
        /// </summary>
        private static HwConfigImportModule AddModule(HwConfigImportDevice currentDeviceItem, int lineIndex, IList<string> fileLines, out int currentLineIndex, IProductService productService)
        {
            var currentHwConfigModuleItem = new HwConfigImportModule();
            SplitImportedProperties(currentHwConfigModuleItem, fileLines[lineIndex], productService);
            lineIndex++;
            // A module with a DP address also marks the device. The first DPADDRESS seen is kept
            // on the device. A slot entry such as key SLOT with value 3 becomes a device key "SLOT
            // 3" with an empty value.
            if (currentHwConfigModuleItem.Properties.ContainsKey("DPADDRESS"))
            {
                if (!currentDeviceItem.Properties.ContainsKey("DPADDRESS"))
                {
                    currentDeviceItem.Properties.SetKeyValue("DPADDRESS", currentHwConfigModuleItem.Properties.GetKeyValue("DPADDRESS") as String);
                }

                var slotKey = currentHwConfigModuleItem.Properties.Keys.FirstOrDefault(key => key.Contains("SLOT"));
                if (slotKey != null)
                {
                    currentDeviceItem.Properties.Add(slotKey + " " + currentHwConfigModuleItem.Properties.GetKeyValue(slotKey), "");
                }
            }

            // Contains matches END anywhere in a line, not only a line that is END alone.
            while (!fileLines[lineIndex].Contains("END"))
            {
                var currentLine = fileLines[lineIndex];

                var isSameIpIssue = false;

                if (currentLine.Contains("IPADDRESS"))
                {
                    // AddNetwork consumes the lines up to and past its END and moves lineIndex
                    // there. Stepping back two lines lets the increment at the end of the loop
                    // land on that END, which then ends this loop, as after a parameter block.
                    // The checks below still use currentLine, which was read before the move.
                    currentDeviceItem.MasterNetworks.Add(AddNetwork(currentDeviceItem, lineIndex, fileLines, out lineIndex, currentHwConfigModuleItem));
                    lineIndex -= 2;
                }

                if (currentLine.Contains("PARAMETER"))
                {
                    // AddParameters returns the line just before the block's END, so the increment
                    // below lands on that END and ends this loop. The PARAMETER line itself is
                    // still stored as a property below.
                    lineIndex = AddParameters(fileLines, lineIndex, currentHwConfigModuleItem, currentDeviceItem);
                }
                else if (currentLine.Contains("LOCAL_IN_ADDRESSES"))
                {
                    // Lines naming LOCAL_IN_ADDRESSES are not stored as properties.
                    isSameIpIssue = true;
                }

                if (!isSameIpIssue)
                {
                    // skipping these lines with macros and options
                    if (!currentLine.Contains("BEGIN") && !currentLine.Contains("AUTOCREATED")) // needs to be skipped due to text blocks
                    {
                        // For example, DPADDRESS 5 gives key DPADDRESS with value 5. Only the
                        // first value per key is kept, and later lines with the same key are
                        // dropped.
                        var property = ParsePropertiesBlankSplitted(currentLine);
                        if (!currentHwConfigModuleItem.Properties.ContainsKey(property.Key))
                            currentHwConfigModuleItem.Properties.Add(property);
                    }
                }
                lineIndex++;
            }

            currentLineIndex = lineIndex;
            return currentHwConfigModuleItem;
        }

        /// <summary>
        /// Reads a network block from lineIndex up to the next END line. IP address and subnet mask
        /// values go to both the network and the device, while a DP address goes only to the
        /// device. currentLineIndex comes back one past the END line, so callers need no extra
        /// step.
        /// </summary>
        private static HwConfigImportNetwork AddNetwork(HwConfigImportDevice device, int lineIndex, IList<string> configFileLines, out int currentLineIndex, HwConfigImportModule hwConfigModule = null)
        {
            var networkItem = new HwConfigImportNetwork();

            if (hwConfigModule != null)
            {
                // With a module given, its slot entry is written to the device as a key such as
                // "SLOT 3" with an empty value.
                var slotKey = hwConfigModule.Properties.Keys.FirstOrDefault(key => key.Contains("SLOT"));
                if (slotKey != null)
                {
                    device.Properties.SetKeyValue(slotKey + " " + hwConfigModule.Properties.GetKeyValue(slotKey), "");
                }

            }

            while (!configFileLines[lineIndex].Contains("END"))
            {
                if (configFileLines[lineIndex].Contains("IPADDRESS"))
                {
                    // The stored value is the text after the last space on the line.
                    var splitBlanks = configFileLines[lineIndex].Split(' ');
                    networkItem.Properties.SetKeyValue("IPADDRESS", splitBlanks.LastOrDefault());
                    device.Properties.SetKeyValue("IPADDRESS", splitBlanks.LastOrDefault());
                }
                else if (configFileLines[lineIndex].Contains("SUBNETMASK"))
                {
                    var splitBlanks = configFileLines[lineIndex].Split(' ');
                    networkItem.Properties.SetKeyValue("SUBNETMASK", splitBlanks.LastOrDefault());
                    device.Properties.SetKeyValue("SUBNETMASK", splitBlanks.LastOrDefault());
                }
                else if (configFileLines[lineIndex].Contains("DPADDRESS"))
                {
                    var splitBlanks = configFileLines[lineIndex].Split(' ');
                    device.Properties.SetKeyValue("DPADDRESS", splitBlanks.LastOrDefault());
                }

                // As in AddModule, the returned index makes the increment below land on the
                // parameter block's END, which also ends this network loop.
                if (configFileLines[lineIndex].Contains("PARAMETER"))
                {
                    // The parameter block goes to hwConfigModule. In the calls from Parse this
                    // argument is null, so a temporary module takes the parameters instead.
                    lineIndex = AddParameters(configFileLines, lineIndex, hwConfigModule ?? new HwConfigImportModule(), device);
                }
                else
                {
                    // Every line except a PARAMETER line also has each comma field stored as a
                    // network key with an empty value, including the address lines above. Fields
                    // keep their blanks and quotes as written.
                    foreach (var s in configFileLines[lineIndex].Split(','))
                    {
                        if (!networkItem.Properties.ContainsKey(s))
                            networkItem.Properties.Add(s, "");
                    }
                }

                lineIndex++;
            }

            currentLineIndex = lineIndex;
            currentLineIndex++;
            return networkItem;
        }

        /// <summary>
        /// Expects lineIndex on the PARAMETER line and reads the lines after it, up to the next
        /// END, as quoted key/value pairs. It returns the index of the line before END so the
        /// caller's own increment lands on END. If END directly follows, that is the PARAMETER line
        /// itself.
        /// </summary>
        private static int AddParameters(IList<string> fileLines, int lineIndex, HwConfigImportModule hwConfigImportModule, HwConfigImportDevice hwConfigImportDevice)
        {
            lineIndex++;
            while (!fileLines[lineIndex].Contains("END"))
            {
                var property = ParsePropertiesCommaSplitted(fileLines[lineIndex]);
                // The first value per key wins on the module. Only keys newly added here can be
                // copied to the device.
                if (!hwConfigImportModule.Properties.ContainsKey(property.Key))
                {
                    hwConfigImportModule.Properties.Add(property);

                    //The Configuration strings_are also necessary for device_selection (DE/YES etc.)
                    if (HwConfigConstants.GetAllConfiguaritionControlStrings.Contains(property.Key.Trim()))
                    {
                        hwConfigImportDevice.Properties.Add(property);
                    }
                }
                lineIndex++;
            }

            lineIndex--;
            return lineIndex;
        }

        private static bool ContainsGsd(string value)
        {
            return value.Contains("GSDML-");
        }

        /// <summary>
        /// Decides whether a header piece is an identifier the product service knows. changedMlfb
        /// always comes back as the input, unchanged. Empty text, text containing any excluded
        /// keyword, and text that parses as an int, such as "3", give false. The power-supply words
        /// give true without asking the service.
        /// </summary>
        private static bool ContainsProfibusGsd(string importMlfb, IProductService productService, out string changedMlfb)
        {
            // exculding other possible keywords
            var keywords = new List<string>()
                {
                    "DPSUBSYSTEM",
                    "DPADDRESS",
                    "SLOT",
                    "IOADDRESS",
                    "IOSUBSYSTEM",
                    "RACK",
                    "CPU",
                    ".GS",
                    "Controller-"
                };


            var powerSupplyKeywords = new List<String>
                {
                    "Leistungsstatus",
                    "IM-Kopfmodul",
                    "Servermodule"
                };


            int number;
            changedMlfb = importMlfb;

            if (string.IsNullOrEmpty(importMlfb) ||
                keywords.Any(importMlfb.Contains) ||
                int.TryParse(importMlfb, out number))
            {
                return false;
            }

            var containsPowerSuppy = powerSupplyKeywords.Any(importMlfb.Contains);
            if(containsPowerSuppy)
            {
                return true;
            }


            // inculding mlfbs with Q-Id
            if (!string.IsNullOrEmpty(productService.GetMlfbByGsdIdBlanked(null, importMlfb)) ||
                !string.IsNullOrEmpty(productService.GetMlfbByGsdIdBlanked(null, importMlfb.Replace("QI", "").Trim())))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an empty list when the file does not exist. Each branch either consumes a block
        /// through a helper that moves index, or advances index by one. A device joins the result
        /// only when the next device starts or the file ends, so the last one is added after the
        /// loop.
        /// </summary>
        public static IEnumerable<HwConfigImportDevice> Parse(String filename, IProductService productService, CultureInfo currentCulture)
        {
            HwConfigImportDevice currentDeviceItem = null;
            var devices = new List<HwConfigImportDevice>();
            var networks = new List<HwConfigImportNetwork>();
            var index = 0; //current line

            var configFileLines = ReadFile(filename, currentCulture);
            if (configFileLines == null)
                return devices;

            while (index < configFileLines.Count())
            {
                // This RACK test ignores case, but the tests inside are case-sensitive. A line
                // with only a lowercase rack therefore reaches the END-scanning block below.
                if (configFileLines[index].ToUpper().Contains("RACK"))
                {
                    // A slot line belongs to the current device. With no device yet, it falls
                    // through to the tests below.
                    if (configFileLines[index].Contains("SLOT") && !configFileLines[index].Contains("SUBSLOT") && currentDeviceItem != null)
                    {
                        currentDeviceItem.AddModule(AddModule(currentDeviceItem, index, configFileLines, out index, productService));
                    }
                    else if (!configFileLines[index].Contains("SUBSLOT") && configFileLines[index].Contains("RACK 0"))
                    {
                        if (currentDeviceItem != null)
                            devices.Add(currentDeviceItem);
                        currentDeviceItem = AddDevice(index, configFileLines, out index, productService, ref networks, true);
                    }
                    else
                    {
                        // Other racks become modules of the current device. continue restarts the
                        // outer loop on the END line that AddModule returned.
                        if (!configFileLines[index].Contains("SUBSLOT") && configFileLines[index].Contains("RACK") && !configFileLines[index].Contains("RACK 0"))
                        {
                            currentDeviceItem.AddModule(AddModule(currentDeviceItem, index, configFileLines, out index, productService));
                            continue;
                        }

                        // The remaining RACK lines, those with SUBSLOT or a lowercase-only rack,
                        // start a scan up to the next END. The scan copies RACK, address and DP
                        // subsystem lines onto the current device, starting with this line itself.
                        // index is left on END for the next pass.
                        while (!configFileLines[index].Contains("END"))
                        {
                            // Empty lines are skipped, as are lines that equal an ignored word
                            // once their commas are removed.
                            if (!string.IsNullOrEmpty(configFileLines[index]) && !HwConfigConstants.IgnoredWords.Contains(configFileLines[index].Replace(",", "")))
                            {
                                if (configFileLines[index].Contains("RACK"))
                                {
                                    currentDeviceItem.Properties.Add(ParsePropertiesCommaSplitted(configFileLines[index]));
                                }
                                else if (configFileLines[index].Contains("IPADDRESS") ||
                                    configFileLines[index].Contains("SUBNETMASK"))
                                {
                                    var property = ParsePropertiesBlankSplitted(configFileLines[index]);
                                    if (!currentDeviceItem.Properties.ContainsKey(property.Key))
                                        currentDeviceItem.Properties.Add(property);
                                }
                                else if (configFileLines[index].Contains("DPSUBSYSTEM"))
                                {
                                    var property = ParsePropertiesBlankSplitted(configFileLines[index]);
                                    if (!currentDeviceItem.Properties.ContainsKey(property.Key))
                                        currentDeviceItem.Properties.Add(property);
                                }
                            }
                            index++;
                        }
                    }
                }
                else if (configFileLines[index].Contains("IOSUBSYSTEM") && configFileLines[index].Contains("IOADDRESS") && !configFileLines[index].Contains("SUBSLOT"))
                {
                    if (configFileLines[index].Contains("SLOT"))
                    {
                        currentDeviceItem.AddModule(AddModule(currentDeviceItem, index, configFileLines, out index, productService));
                    }
                    else
                    {
                        if (currentDeviceItem != null)
                            devices.Add(currentDeviceItem);
                        currentDeviceItem = AddDevice(index, configFileLines, out index, productService, ref networks);
                    }
                }
                else if (configFileLines[index].Contains("DPSUBSYSTEM") && configFileLines[index].Contains("DPADDRESS") && !configFileLines[index].Contains("SUBSLOT"))
                {
                    if (configFileLines[index].Contains("SLOT"))
                    {
                        currentDeviceItem.AddModule(AddModule(currentDeviceItem, index, configFileLines, out index, productService));
                    }
                    else
                    {
                        if (currentDeviceItem != null)
                            devices.Add(currentDeviceItem);
                        currentDeviceItem = AddDevice(index, configFileLines, out index, productService, ref networks);
                    }
                }
                else if (configFileLines[index].Contains("IOSUBSYSTEM") && !configFileLines[index].Contains("IOADDRESS"))
                {
                    currentDeviceItem.MasterNetworks.Add(AddNetwork(currentDeviceItem, index, configFileLines, out index));
                }
                else if (configFileLines[index].Contains("DPSUBSYSTEM") && !configFileLines[index].Contains("DPADDRESS"))
                {
                    currentDeviceItem.MasterNetworks.Add(AddNetwork(currentDeviceItem, index, configFileLines, out index));
                }
                else if (configFileLines[index].Contains("SUBNET") && configFileLines[index].Contains("PROFIBUS"))
                {
                    // The PROFIBUS subnet is held in networks until AddDevice attaches it to the
                    // next device. Its address values are still written to the current device
                    // passed here.
                    networks.Add(AddNetwork(currentDeviceItem, index, configFileLines, out index));
                }
                else
                {
                    index++;
                }
            }
            if (currentDeviceItem != null)
                devices.Add(currentDeviceItem);
            return devices;
        }

        /// <summary>
        /// Splits a line into words and quoted text. Because the pattern's groups capture,
        /// Regex.Split returns the matched pieces, and the blanks between them are filtered out.
        /// The first piece is the key and the second, without quotes, is the value: KEY "a b" gives
        /// key KEY and value a b. \w+ stops at punctuation, so an unquoted 1.2 yields only 1. A
        /// single piece gives a null value.
        /// </summary>
        private static KeyValuePair<String, Object> ParsePropertiesBlankSplitted(string line)
        {
            if (String.IsNullOrEmpty(line))
                return new KeyValuePair<String, Object>("", null);

            var split = Regex.Split(line, @"(?<Key>\w+)|(?<TextLineEnd>\"".+\"")").Where(s => !string.IsNullOrEmpty(s.Trim())).ToArray();
            if (split.ToList().Count > 1)
                return new KeyValuePair<String, Object>(split[0].Trim(), split[1].Trim().Replace("\"", ""));
            return new KeyValuePair<String, Object>(split[0].Trim(), null);
        }

        private static KeyValuePair<String, Object> ParsePropertiesCommaSplitted(string line)
        {
            if (String.IsNullOrEmpty(line))
                return new KeyValuePair<String, Object>("", null);

            // For a line "A", "B", the first alternative takes the quoted text up to the last
            // quote-comma and the second takes the trailing quoted text. Once quotes and commas
            // are removed, this gives key A and value B.
            var split = Regex.Split(line, @"(?<Key>\"".+\""\,)|(?<TextLineEnd>\"".+\"")").Where(s => !string.IsNullOrEmpty(s.Trim())).ToArray();
            if (split.ToList().Count > 1)
                return new KeyValuePair<String, Object>(split[0].Trim().Replace("\"", "").Replace(",", ""), split[1].Trim().Replace("\"", ""));
            return new KeyValuePair<String, Object>(split[0].Trim().Replace("\"", "").Replace(",", ""), null);
        }

        /// <summary>
        /// Returns null rather than an empty list for a missing file. Text is decoded with the
        /// culture's ANSI code page unless a byte order mark names another encoding.
        /// </summary>
        private static IList<string> ReadFile(string filename, CultureInfo currentCulture)
        {
            var fi = new FileInfo(filename);
            if (!fi.Exists)
                return null;

            var lines = new List<string>();

            using (var reader = new StreamReader(fi.FullName, Encoding.GetEncoding(currentCulture.TextInfo.ANSICodePage), true))
            {
                string currentLine;

                while ((currentLine = reader.ReadLine()) != null)
                {
                    lines.Add(currentLine);
                }
            }
            return lines;
        }

        /// <summary>
        /// Turns a module header line into properties. The line is cut into pieces of three forms:
        /// an upper-case word, number and comma (such as SLOT 3,); quoted text with a comma; or
        /// trailing quoted text. Each piece is tested in order as an order number, a GSDML entry, a
        /// colon-prefixed order number and a service-known identifier. The first piece that yields
        /// an MLFB stops the scan, so pieces after it are not stored.
        /// </summary>
        private static void SplitImportedProperties(KeyValueContainer<String, Object> propertyItem, string line, IProductService productService)
        {
            Regex reg = new Regex(@"<(.+)>");
            var splittedString = Regex.Split(line, @"(?<TextNumber>[A-Z]+\s[0-9]+\,)|(?<Text>\"".+\""\,)|(?<TextLineEnd>\"".+\"")").Where(s => !string.IsNullOrEmpty(s) && s != " ").ToArray();
            foreach (var currentItem in splittedString)
            {
                var value = string.Empty;
                var unmodifiedValue = currentItem.Replace("LATEST", "");
                string valueWithColonBefore;

                if (Mlfbs.Check(unmodifiedValue.Replace("\"", ""), true) || HwConfigImportHelper.IsHwConfigMlfb(unmodifiedValue.Replace("\"", "").Replace(" ", "").Replace(",", "").Trim(), productService))
                {
                    // The MLFB is the first word between the first pair of quotes, and the version
                    // is the second word. With no version, the stored value ends in a space.
                    var blanks = unmodifiedValue.Split('"')[1].Split(' ');
                    var mlfb = blanks[0].Replace("\"", "");
                    var version = string.Empty;
                    if (blanks.Count() > 1)
                    {
                        version = blanks[1].Replace("\"", "");
                    }

                    propertyItem.Properties.Add("MLFB", mlfb + " " + version);
                    break;
                    // no else necessary, Mlfbs.Check(value) is needed in the IF, otherwise the reading is failed
                }

                if (ContainsGsd(currentItem))
                {
                    var dps = unmodifiedValue.Split('"')[1];
                    // Text such as name<ID> stores only the part inside the angle brackets.
                    // Otherwise the whole quoted text is stored.
                    if (reg.IsMatch(dps))
                    {
                        var mlfb = reg.Match(dps).Groups.OfType<Group>().Skip(1).First().Value;
                        propertyItem.Properties.Add("MLFB", mlfb);
                    }
                    else
                    {
                        propertyItem.Properties.Add("MLFB", dps);
                    }
                    break;
                }

                if (HwConfigImportHelper.ContainsMlfbWithColonBefore(unmodifiedValue.Replace("\"", "").Replace(",", "").Trim(), out valueWithColonBefore))
                {
                    if (valueWithColonBefore.Contains(" "))
                    {
                        var parts = valueWithColonBefore.Split(' ');
                        var mlfb = parts[0].Replace("\"", "");
                        var version = string.Empty;
                        if (parts.Count() > 1)
                        {
                            version = parts[1].Replace("\"", "");
                        }

                        propertyItem.Properties.Add("MLFB", mlfb + " " + version);
                        break;
                    }

                    propertyItem.Properties.Add("MLFB", valueWithColonBefore);
                    break;
                }

                if (ContainsProfibusGsd(currentItem.Replace("\"", "").Replace(",", "").Trim(), productService, out valueWithColonBefore))
                {

                    // The result is stored only when no MLFB exists yet. Otherwise the piece falls
                    // through to the generic split below.
                    if (!propertyItem.Properties.ContainsKey("MLFB"))
                    {
                        propertyItem.Properties.Add("MLFB", valueWithColonBefore);
                        break;
                    }
                }
                // Generic case: the piece is split into quoted text, upper-case words and digit
                // runs, dropping blanks and commas. SLOT 3, gives SLOT and 3, stored as SLOT = 3.
                var splittedByLinefeed = Regex.Split(unmodifiedValue, @"(?<TextLineEnd>\"".+\"")|(?<Key>[A-Z]+)|(?<Value>[0-9]+)").Where(s => !string.IsNullOrEmpty(s) && s != " " && s != ",").ToArray();
                foreach (var splittedValue in splittedByLinefeed)
                {
                    var splittedByLinefeedList = splittedByLinefeed.ToList();
                    // Only the first token is handled: with one token the loop ends by itself, and
                    // with more it breaks after storing the first pair. A lone token becomes Name
                    // when the line's last piece contains it. Otherwise it becomes a key with an
                    // empty value.
                    if (splittedByLinefeedList.Count == 1)
                    {
                        if (splittedString[splittedString.Count() - 1].Contains(splittedByLinefeedList[0]))
                            propertyItem.Properties.Add("Name", splittedValue);
                        else
                            propertyItem.Properties.Add(splittedByLinefeed[0], "");
                    }
                    else
                    {
                        propertyItem.Properties.Add(splittedByLinefeed[0], splittedByLinefeed[1]);
                        break;
                    }
                }
            }
        }
    }
}
