/*
 * Helpers for handing a configuration to an external sizing program and taking its result back
 * into the solution graph. A basis package is built in stages that share fixed file names in one
 * working folder: the folder is created, MetaData.xml is written, the XML is zipped into
 * BasisConfiguration.sztst, and the archive is returned as Base64 text. Each stage quietly does
 * nothing if the previous stage's output is missing, so they must run in that order, and
 * ClearAndDeleteFolder removes the folder afterwards. On return, Base64 text is written back to a
 * file, unpacked, and Configuration.xml is deserialized into a graph. Other methods resolve the
 * selected sizer device from the state machine and record usage statistics.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Graph;
using Cyravex.IO.Zip;
using Cyravex.State;

namespace Cyravex.Talnedor.Product.SizerConfigurator.Helpers
{
    internal static class SizerHelper
    {
        /// <summary>
        /// Marks a device whose group has no sizer devices, which counts as a match without looking
        /// at other projects.
        /// </summary>
        private const string NoSizerDevices = "0";

        /// <summary>
        /// Returns false when the device has no SizerDevicesCount property. Otherwise it finds the
        /// first child project of the device's parent project that carries that property and
        /// compares the two counts as strings. For example, "3" matches only a project whose count
        /// is also "3", and a missing counterpart gives false.
        /// </summary>
        public static bool CheckSizerGroup(IGraphElement device, ISolutionGraph solutionGraph)
        {
            var sizerDeviceCountObject = device.GetProperty("SizerDevicesCount");
            if (sizerDeviceCountObject == null)
            {
                return false;
            }

            var sizerDeviceCount = sizerDeviceCountObject as string;

            if (sizerDeviceCount == NoSizerDevices)
            {
                return true;
            }

            var deviceProject = solutionGraph.GetParent<Project>(device);
            var siblingProjects = solutionGraph.GetChildren<Project>(deviceProject, false);
            var siblingWithCount = siblingProjects.FirstOrDefault(project => project.GetProperty("SizerDevicesCount") != null);
            if (siblingWithCount == null)
            {
                return false;
            }

            return siblingWithCount.GetProperty("SizerDevicesCount") as string == sizerDeviceCount;
        }
        /// <summary>
        /// Removes only the files at the top level before deleting the folder. Directory.Delete
        /// without recursion requires the folder to be empty, so any subfolder left inside makes
        /// the call throw.
        /// </summary>
        public static void ClearAndDeleteFolder(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(directory))
            {
                File.Delete(file);
            }

            Directory.Delete(directory);
        }

        /// <summary>
        /// The folder is resolved against the process's current working directory, so its location
        /// moves if that directory changes between calls.
        /// </summary>
        public static string CreateAndGetTempFolder()
        {
            var tempFolderPath = Path.Combine(Directory.GetCurrentDirectory(), "temp");
            if (!Directory.Exists(tempFolderPath))
            {
                Directory.CreateDirectory(tempFolderPath);
            }

            return tempFolderPath;
        }

        /// <summary>
        /// Writes MetaData.xml, which holds one caller element carrying the application version,
        /// into an existing folder. If the folder is absent, nothing is written and the later zip
        /// step is skipped too.
        /// </summary>
        public static void CreateBasisSizerConfigurationXml(string tempFolderPath, IAppSettings appSetting)
        {
            if (!Directory.Exists(tempFolderPath))
            {
                return;
            }

            var tstVersion = appSetting.AppVersion;

            var xmlDocument = new XmlDocument();
            var declaration = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDocument.AppendChild(declaration);

            var root = xmlDocument.CreateElement("xs", "siemensIndustryConfiguration", "http://siemens.com");
            xmlDocument.AppendChild(root);

            var xmlCaller = xmlDocument.CreateElement("xs", "caller", "http://siemens.com");
            xmlCaller.SetAttribute("name", "TIA Selection Tool");
            xmlCaller.SetAttribute("version", tstVersion);
            xmlCaller.SetAttribute("xmlVersion", "1.0");
            root.AppendChild(xmlCaller);

            var xmlPath = Path.Combine(tempFolderPath, "MetaData.xml");
            xmlDocument.Save(xmlPath);
        }

        /// <summary>
        /// Reads the file at projectPath as Base64 and hands it, with the device and project from
        /// the tuple, to an UpdateSizerCommand that is run straight away.
        /// </summary>
        public static void CreateDevicesAndArticlesInSolution(ISolutionGraph subGraph, string projectPath, Tuple<Device, Project> sizerDeviceAndProject)
        {
            var device = sizerDeviceAndProject.Item1;
            var project = sizerDeviceAndProject.Item2;
            var encryptedConfiguration = EncryptConfiguration(projectPath);
            var sizerCompositeCommand = new UpdateSizerCommand()
            {
                SubGraph = subGraph,
                CurrentProject = project,
                LinkedSizerProjectDevice = device,
                EncryptedConfiguration = encryptedConfiguration
            };

            sizerCompositeCommand.Execute(null);
        }

        /// <summary>
        /// Packs only MetaData.xml into BasisConfiguration.sztst. The archive sits in the same
        /// folder, so clearing that folder removes it as well.
        /// </summary>
        public static void CreateSizerBasisConfigurationZip(string tempFolderPath, IZipService zipService)
        {
            var xmlPath = Path.Combine(tempFolderPath, "MetaData.xml");
            var zipFilePath = Path.Combine(tempFolderPath, "BasisConfiguration.sztst");
            if (!File.Exists(xmlPath))
            {
                return;
            }

            var entries = new List<string> { xmlPath };
            var zipProperties = new ZipProperties(zipFilePath, entries);
            zipService.PackArchiveRecursively(zipProperties);
        }

        /// <summary>
        /// Writes the decoded bytes to targetProjectPath and creates the parent folder if needed.
        /// Returns false when the path has no directory part. Text that is not valid Base64 makes
        /// Convert.FromBase64String throw before anything is written.
        /// </summary>
        public static bool DecodeConfigurationToSizerProject(string targetProjectPath, string sizerConfiguration)
        {
            var targetFolderPath = Path.GetDirectoryName(targetProjectPath);
            if (targetFolderPath == null)
            {
                return false;
            }

            if (!Directory.Exists(targetFolderPath))
            {
                Directory.CreateDirectory(targetFolderPath);
            }

            var bytes = Convert.FromBase64String(sizerConfiguration);
            File.WriteAllBytes(targetProjectPath, bytes);

            return File.Exists(targetProjectPath);
        }

        /// <summary>
        /// Reads Configuration.xml from the folder that contains projectPath, which is where
        /// UnpackConfigurationFile extracts an archive. Returns null if that folder cannot be
        /// determined, the file is absent, or the root has no child elements.
        /// </summary>
        public static ISolutionGraph DeserializeConfigurationFile(string projectPath, IIndustryConfigurationService industryConfigurationService)
        {
            var targetFolderPath = Path.GetDirectoryName(projectPath);
            if (targetFolderPath == null)
            {
                return null;
            }

            var configurationFile = Path.Combine(targetFolderPath, "Configuration.xml");
            if (!File.Exists(configurationFile))
            {
                return null;
            }

            var xElement = XElement.Load(configurationFile);
            if (!xElement.HasElements)
            {
                return null;
            }

            // This list is passed as an out argument, so the deserializer replaces it and the
            // entries here are not sent to it.
            IEnumerable<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("name", "Sizer"),
                new KeyValuePair<string, string>("version", "2"),
                new KeyValuePair<string, string>("xmlVersion", "1.0"),
                new KeyValuePair<string, string>("action", "Edit")
            };
            // Takes the namespace bound to the "xs" prefix on the loaded root. If the prefix is
            // not declared, GetNamespaceOfPrefix returns null.
            var industryNameSpace = xElement.GetNamespaceOfPrefix("xs");
            var graph = industryConfigurationService.DeserializePublic(xElement, out attributes, "xs", industryNameSpace);
            return graph;
        }

        /// <summary>
        /// Loads the whole file into memory and returns it as Base64 text. Files larger than int
        /// range cannot be held in one array.
        /// </summary>
        private static string EncryptConfiguration(string filePath)
        {
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                var contactsArray = new byte[fileStream.Length];
                fileStream.Read(contactsArray, 0, Convert.ToInt32(contactsArray.Length));

                return Convert.ToBase64String(contactsArray);
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when the zip step did not produce the archive.
        /// </summary>
        public static string GetEncryptedBasisSizerConfiguration(string tempFolderPath)
        {
            var zipFilePath = Path.Combine(tempFolderPath, "BasisConfiguration.sztst");
            return File.Exists(zipFilePath) ? EncryptConfiguration(zipFilePath) : string.Empty;
        }

        /// <summary>
        /// Returns a device only when the current state is DevicesSelectedState. A selected
        /// SizerDriveSystemProject is returned as it is. A SizerDriveSystem is resolved through its
        /// project, which can add a device to the graph or remove one from it. Any other type gives
        /// null.
        /// </summary>
        public static Device GetSizerDeviceProject(ISolutionGraph solutionGraph, IStateMachineClient stateMachineClientBusiness, bool directDevice = false)
        {
            var state = stateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (!(state is DevicesSelectedState))
            {
                return null;
            }

            var selectedDevice = (state as DevicesSelectedState).Device;
            switch (selectedDevice.DeviceTypeId)
            {
                case "SizerDriveSystemProject":
                {
                    return selectedDevice;
                }
                case "SizerDriveSystem":
                {
                    return GetSizerDeviceProjectFromParent(solutionGraph, selectedDevice, directDevice);
                }
                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// With directDevice set, returns the first SizerDriveSystem in the selected device's
        /// project. Otherwise it follows the first incoming "Sizer" connection back to its source
        /// device.
        /// </summary>
        private static Device GetSizerDeviceProjectFromParent(ISolutionGraph solutionGraph, Identifiable selectedDevice, bool directDevice)
        {
            var project = solutionGraph.GetProject(selectedDevice);
            if (directDevice)
            {
                var devices = ProjectHelper.GetDevices(solutionGraph, project, false);
                return devices.FirstOrDefault(device => device.DeviceTypeId == "SizerDriveSystem");
            }

            var connection = ConnectionHelper
                .GetDirectIncomingConnections(solutionGraph, project, conn => conn.ConnectionType == "Sizer")
                .FirstOrDefault();

            var device = connection?.Source as Device;
            if (device == null)
            {
                // When there is no connected source, a new SizerDriveSystemProject is created
                // under the parent project. If the project has a SizerConfiguration it is copied
                // onto the new device; if not, the selected device is removed from the graph.
                var sizerConfiguration = project.GetProperty("SizerConfiguration");
                var parentProject = solutionGraph.GetParent<Project>(project);
                var createDeviceCommand = new CreateDeviceCommand()
                {
                    DeviceType = "SizerDriveSystemProject",
                    Target = parentProject
                };
                createDeviceCommand.Execute(null);
                device = createDeviceCommand.CreatedDevice;
                if (sizerConfiguration != null)
                {
                    device.SetProperty("SizerConfiguration", sizerConfiguration, true);
                }
                else
                {
                    solutionGraph.Remove(selectedDevice);
                }
            }

            return device;
        }

        /// <summary>
        /// Shell execution is off because .NET requires that in order to redirect streams. The path
        /// is wrapped in quotes so that a path containing spaces arrives as a single argument.
        /// </summary>
        public static ProcessStartInfo GetSizerInfo(string projectPath, string sizerPath)
        {
            var information = new ProcessStartInfo(sizerPath)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
                Arguments = $"\"{projectPath}\""
            };
            return information;
        }

        /// <summary>
        /// Tries a direct invariant-culture parse first and falls back to the first number in the
        /// text. For example, "12.5" parses directly to 12.5. "V4,2" fails the direct parse, the
        /// regex extracts "4,2", and this becomes "4.2", which is 4.2. Text with no digits returns
        /// 0.
        /// </summary>
        public static double GetSizerVersion(string productVersion)
        {
            var version = 0.0;
            if (double.TryParse(productVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out version))
            {
                return version;
            }

            // The lookahead takes a dot or comma only when digits follow it, so "7." yields just
            // "7".
            var match = Regex.Match(productVersion, @"\d+(?:(?:\.|\,)?(?=\d+)\d+)?");
            if (!match.Success)
            {
                return version;
            }

            double.TryParse(match.Value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out version);
            return version;
        }

        /// <summary>
        /// For a selected SizerDriveSystem, returns every device in its parent project, including
        /// the selected one. For a SizerDriveSystemProject, follows the connection to the linked
        /// project. Any other state or type gives an empty sequence.
        /// </summary>
        private static IEnumerable<Device> GetSizerDevices(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness)
        {
            var state = stateMachineClientBusiness.GetCurrentState() as SelectionState;
            if (!(state is DevicesSelectedState))
            {
                return Enumerable.Empty<Device>();
            }

            var selectedDevice = (state as DevicesSelectedState).Device;
            var deviceType = selectedDevice.DeviceTypeId;
            switch (deviceType)
            {
                case "SizerDriveSystem":
                {
                    var project = solutionGraph.GetParent<Project>(selectedDevice);
                    return project == null ? Enumerable.Empty<Device>() : ProjectHelper.GetDevices(solutionGraph, project, false);
                }
                case "SizerDriveSystemProject":
                {
                    return GetConnectedSizerDevices(selectedDevice, solutionGraph);
                }
                default:
                {
                    return Enumerable.Empty<Device>();
                }
            }
        }

        private static IEnumerable<Device> GetConnectedSizerDevices(Identifiable selectedDevice, ISolutionGraph solutionGraph)
        {
            // Only the first outgoing "Sizer" connection is used, and its target must be a Project
            // for any devices to be returned.
            var outgoingConnection = ConnectionHelper.GetDirectOutgoingConnections(solutionGraph, selectedDevice, conn => conn.ConnectionType == "Sizer").FirstOrDefault();
            if (outgoingConnection == null)
            {
                return Enumerable.Empty<Device>();
            }

            var targetProject = outgoingConnection.Target as Project;
            return targetProject != null ? ProjectHelper.GetDevices(solutionGraph, targetProject, false) : Enumerable.Empty<Device>();
        }

        /// <summary>
        /// True as soon as any network interface on any of the resolved sizer devices is connected.
        /// It is false when no devices are resolved.
        /// </summary>
        public static bool IsSizerWithNetworkConnection(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness)
        {
            var sizerDevices = GetSizerDevices(solutionGraph, stateMachineClientBusiness).ToList();
            if (!sizerDevices.Any())
            {
                return false;
            }

            return sizerDevices.SelectMany(device => NetworkHelper.GetNetworkInterfaces(solutionGraph, device))
                .Any(nInterface => NetworkHelper.IsConnected(solutionGraph, nInterface));
        }


        /// <summary>
        /// When call is true, only the source entry is recorded. Otherwise one entry per distinct
        /// Mlfb is added, holding its count as text. Only a List&lt;Article&gt; contributes entries
        /// here, so null or any other sequence type adds none.
        /// </summary>
        public static void SetSizerStats(IStatisticsService statisticsService, bool call, IEnumerable<Article> newArticles)
        {
            var dic = new Dictionary<string, string> { { "Source", "SizerConfigurator" } };
            GlobalConstants.StatisticsEventIds eventId;
            if (call)
            {
                eventId = GlobalConstants.StatisticsEventIds.OpenSizer;
            }
            else
            {
                eventId = GlobalConstants.StatisticsEventIds.OpenSizerWithArticles;
                var articles = newArticles as List<Article> ?? new List<Article>();
                dic.AddRange(
                    articles.GroupBy(article => article.Mlfb)
                        .ToDictionary(grouping => grouping.Key, grouping => grouping.Count().ToString()),
                    true);
            }

            statisticsService.RecordAsync(eventId, dic);
        }

        public static bool StartSizer(ProcessStartInfo info)
        {
            // This blocks the calling thread until the external program exits. Redirected output
            // is read to the end and discarded while waiting.
            var process = Process.Start(info);
            if (process == null)
            {
                return false;
            }

            // The output is drained before WaitForExit, because a child that fills the redirected
            // pipe buffer would otherwise block and never exit.
            if (info.RedirectStandardOutput)
            {
                process.StandardOutput.ReadToEnd();
            }

            process.WaitForExit();
            return true;
        }

        /// <summary>
        /// Extracts into the folder that contains the archive, so DeserializeConfigurationFile can
        /// then find Configuration.xml next to it. The result is whatever the zip service reports.
        /// </summary>
        public static bool UnpackConfigurationFile(string targetZipConfigurationFilePath, IZipService zipService)
        {
            var targetFolderPath = Path.GetDirectoryName(targetZipConfigurationFilePath);
            var zipProperties = new ZipProperties(targetZipConfigurationFilePath, targetFolderPath);
            return zipService.UnpackArchive(zipProperties);
        }
    }
}
