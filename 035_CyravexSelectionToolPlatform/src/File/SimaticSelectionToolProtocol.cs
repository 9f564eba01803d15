/*
 * Writes a plain-text conversion report for a solution graph: a header with the current time and
 * source file name, any user-changed Mlfbs, each project with its devices, then each network, each
 * with its errors or an OK line, and finally a section for errors not yet reported. Apart from
 * borders, separators, blank lines and the timestamp, every line is looked up by text id through
 * the text provider and formatted with arguments. WrittenObjects records what has been reported,
 * so a device, article or network prints once. WriteErrors relies on WriteSolution having filled
 * that list first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Linq;
using Cyravex.Text;
using Network = Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Platform.File
{
    public class SimaticSelectionToolProtocol
    {
        #region Constructors

        public SimaticSelectionToolProtocol(ISolutionGraph graph, ITextProvider<string> textProvider, IEnumerable<ErrorTuple> errors)
        {
            SolutionGraph = graph;
            TextProvider = textProvider;
            Errors = errors;
        }

        /// <summary>
        /// With the other constructor _changedMlfbs stays null and the changed-Mlfb section is left
        /// out entirely.
        /// </summary>
        public SimaticSelectionToolProtocol(ISolutionGraph graph, IEnumerable<KeyValuePair<string, object>> changedMlfbs, ITextProvider<string> textProvider, IEnumerable<ErrorTuple> errors)
        {
            SolutionGraph = graph;
            _changedMlfbs = changedMlfbs;
            TextProvider = textProvider;
            Errors = errors;
        }

        #endregion

        #region
        /// <summary>
        /// One reported problem: the object that failed, the object it belongs to, and the text id
        /// that words it. Report sections pick errors by either reference, and the articles listed
        /// under a device or network are those whose Parent is that object.
        /// </summary>
        [DebuggerDisplay("Parent={Parent}, FaultyObject={FaultyObject}, ErrorTextId={ErrorTextId}")]
        public class ErrorTuple
        {
            #region Constructors

            public ErrorTuple(Identifiable parent, Identifiable faultyObject, string errorTextId)
            {
                Parent = parent;
                FaultyObject = faultyObject;
                ErrorTextId = errorTextId;
            }

            #endregion

            #region Properties

            public string ErrorTextId { get; private set; }
            public Identifiable FaultyObject { get; private set; }
            public Identifiable Parent { get; private set; }

            #endregion

            #region Constants

            /// <summary>
            /// Ids are built by prefixing Self, so Ok becomes "SimaticSelectionTool.Ok".
            /// </summary>
            public struct TextIds
            {
                private const string Self = "SimaticSelectionTool";

                public const string AllArticlesSuccessfullyConverted =
                    Self + ".AllArticlesSuccessfullyConverted";
                public const string ArticleNotInDeviceType = Self + ".ArticleNotInDeviceType";
                public const string ChangedMlfbs = Self + ".ChangedMlfbs";
                public const string Converter = Self + ".Converter";
                public const string DeviceAndType = Self + ".DeviceAndType";
                public const string MlfbChangedByUser = Self + ".MlfbChangedByUser";
                public const string MlfbDeletedByUser = Self + ".MlfbDeletedByUser";
                public const string NetworkAndType = Self + ".NetworkAndType";
                public const string Networks = Self + ".Networks";
                public const string NetworkSuccessfullyConverted = Self + ".NetworkSuccessfullyConverted";
                public const string Ok = Self + ".Ok";
                public const string OriginalFile = Self + ".OriginalFile";
                public const string Project = Self + ".Project";

                public struct Error
                {
                    /// <summary>
                    /// Inside Error this Self shadows the outer one. Ids built from TextIds.Self
                    /// sit directly under the tool prefix
                    /// ("SimaticSelectionTool.ConversionFailed"), while UnknownDeviceType uses this
                    /// Self and becomes "SimaticSelectionTool.Error.UnknownDeviceType".
                    /// </summary>
                    public const string Self = TextIds.Self + ".Error";
                    public const string ErrorsOnConversion = TextIds.Self + ".ErrorsOnConversion";
                    public const string ConversionFailed = TextIds.Self + ".ConversionFailed";
                    public const string ErrorOnNetworkConversion = TextIds.Self + ".ErrorOnNetworkConversion";
                    public const string CouldNotImportArticle = TextIds.Self + ".CouldNotImportArticle";
                    public const string UnknownDeviceType = Self + ".UnknownDeviceType";
                }
            }

            #endregion
        }
        #endregion

        public const string TopicBorder = "==================================================";

        #region Members

        private IEnumerable<KeyValuePair<string, object>> _changedMlfbs;
        private IList<Identifiable> _writtenObjects;

        #endregion

        #region Properties

        private IEnumerable<ErrorTuple> Errors { get; set; }
        private ISolutionGraph SolutionGraph { get; set; }
        private ITextProvider<string> TextProvider { get; set; }
        /// <summary>
        /// Created on first use; it holds the solution, projects, devices, articles and networks
        /// already written, checked with Contains.
        /// </summary>
        private IList<Identifiable> WrittenObjects { get { return _writtenObjects ?? (_writtenObjects = new List<Identifiable>()); } }

        #endregion

        #region Private Methods

        private void WriteArticle(StreamWriter writer, Article article)
        {
            // An article can be reached from several devices, networks and WriteErrors; this check
            // prints it once.
            if (WrittenObjects.Contains(article))
            {
                return;
            }

            WriteLine(writer, ErrorTuple.TextIds.Error.CouldNotImportArticle, article.Mlfb);

            WrittenObjects.Add(article);
        }

        private void WriteChangedMlfb(StreamWriter writer, KeyValuePair<string, object> changedMlfb)
        {
            // A value that is null, empty or not a string is written as a deletion of the key.
            // Otherwise the value fills placeholders 0 and 2 and the key fills placeholder 1.
            if (string.IsNullOrEmpty(changedMlfb.Value as string))
            {
                WriteLine(writer, ErrorTuple.TextIds.MlfbDeletedByUser, changedMlfb.Key);
            }
            else
            {
                WriteLine(writer, ErrorTuple.TextIds.MlfbChangedByUser, changedMlfb.Value, changedMlfb.Key, changedMlfb.Value);
            }
        }

        private void WriteChangedMlfbs(StreamWriter writer)
        {
            if (null == _changedMlfbs)
            {
                return;
            }

            writer.WriteLine(TopicBorder);
            WriteLine(writer, ErrorTuple.TextIds.ChangedMlfbs);
            writer.WriteLine(TopicBorder);

            foreach (var changedMlfb in _changedMlfbs)
            {
                WriteChangedMlfb(writer, changedMlfb);
            }

            writer.WriteLine();
        }

        private void WriteDevice(StreamWriter writer, Device device)
        {
            if (WrittenObjects.Contains(device))
            {
                return;
            }

            WriteLine(writer, ErrorTuple.TextIds.DeviceAndType, device.Name, device.DeviceTypeId);

            // An error belongs here when this device is either its faulty object or its parent. A
            // tuple with device X as faulty object and device Y as parent therefore appears under
            // both.
            var errorsOfDevice =
                Errors.Where(e => e.FaultyObject == device || e.Parent == device).ToList();
            if (!errorsOfDevice.Any())
            {
                WriteLine(writer, ErrorTuple.TextIds.Ok);
                WriteLine(writer, ErrorTuple.TextIds.AllArticlesSuccessfullyConverted);
            }
            else
            {
                foreach (var error in errorsOfDevice)
                {
                    WriteLine(writer, ErrorTuple.TextIds.Error.Self);

                    // Errors that aren't about an article are worded by their own id alone. The
                    // exception is UnknownDeviceType, which gets the device's type id as its
                    // argument.
                    if (null == (error.FaultyObject as Article))
                    {
                        if (ErrorTuple.TextIds.Error.UnknownDeviceType == error.ErrorTextId)
                        {
                            WriteLine(writer, ErrorTuple.TextIds.Error.UnknownDeviceType, device.DeviceTypeId);
                        }
                        else
                        {
                            WriteLine(writer, error.ErrorTextId);
                        }

                        continue;
                    }

                    // Article errors are formatted with the article's Mlfb and, when the parent is
                    // a device, that device's name as a second argument; with any other parent
                    // only the Mlfb is passed.
                    var parent = error.Parent as Device;
                    var faultyArticle = (Article)error.FaultyObject;
                    if (null != parent)
                    {
                        WriteLine(writer, error.ErrorTextId, faultyArticle.Mlfb, parent.Name);
                    }
                    else
                    {
                        WriteLine(writer, error.ErrorTextId, faultyArticle.Mlfb);
                    }
                }
            }

            // The device is marked written before its article lines, so WriteErrors later skips
            // it. The loop then adds one CouldNotImportArticle line per article whose error names
            // this device as parent.
            WrittenObjects.Add(device);

            foreach (var error in Errors.Where(e => e.Parent == device && e.FaultyObject as Article != null))
            {
                WriteArticle(writer, error.FaultyObject as Article);
            }

            writer.WriteLine("--------------------------------------------------");
        }

        private void WriteErrors(StreamWriter writer)
        {
            if (!Errors.Any())
            {
                return;
            }

            // Keyed on each error's FaultyObject against the written objects, leaving errors whose
            // object hasn't appeared yet; if none remain, no section header is written.
            var unwrittenErrors =
                Errors.Except(WrittenObjects, err => err.FaultyObject, wo => wo, err => err).ToList();
            if (!unwrittenErrors.Any())
            {
                return;
            }

            writer.WriteLine(TopicBorder);
            WriteLine(writer, ErrorTuple.TextIds.Error.ErrorsOnConversion);
            writer.WriteLine(TopicBorder);

            foreach (var error in unwrittenErrors)
            {
                // Dispatches on the faulty object's runtime type; any other type, such as a
                // project, writes nothing. The writers called here still skip objects already
                // printed earlier in this loop.
                Switch<Identifiable>.Create(error.FaultyObject)
                    .Case(i => i is Device).Execute(() => WriteDevice(writer, error.FaultyObject as Device)).Break()
                    .Case(i => i is Article).Execute(() => WriteArticle(writer, error.FaultyObject as Article)).Break()
                    .Case(i => i is Network.Network).Execute(() => WriteNetwork(writer, error.FaultyObject as Network.Network)).Break();
            }
        }

        public void WriteFile(string path)
        {
            // The file stream is closed when the StreamWriter in WriteFile(Stream) is disposed;
            // FileMode.Create replaces any existing file.
            var stream = System.IO.File.Open(path, FileMode.Create);
            WriteFile(stream);
        }

        public void WriteFile(Stream stream)
        {
            // The report is UTF-16 encoded. WriteSolution must run first, because WriteErrors only
            // reports errors whose objects the solution pass didn't mark as written.
            using (var writer = new StreamWriter(stream, Encoding.Unicode))
            {
                WriteSolution(writer);
                WriteErrors(writer);
            }
        }

        private void WriteLine(StreamWriter writer, string textId, params object[] values)
        {
            string line = null;
            // Without arguments the text is written as is. With arguments it serves as a format
            // string, so its placeholders must fit the argument count or string.Format throws. A
            // line whose text resolves to null or empty is skipped.
            if (null == values || !values.Any())
            {
                line = TextProvider.GetText(textId);
            }
            else
            {
                var format = TextProvider.GetText(textId);
                if (!string.IsNullOrEmpty(format))
                {
                    line = string.Format(format, values);
                }
            }

            if (!string.IsNullOrEmpty(line))
            {
                writer.WriteLine(line);
            }
        }

        private void WriteNetwork(StreamWriter writer, Network.Network network)
        {
            if (WrittenObjects.Contains(network))
            {
                return;
            }

            // Each network prints its own Networks heading, so three networks show the heading
            // three times.
            writer.WriteLine(TopicBorder);
            WriteLine(writer, ErrorTuple.TextIds.Networks);
            writer.WriteLine(TopicBorder);

            WriteLine(writer, ErrorTuple.TextIds.NetworkAndType, network.Name, network.NetworkType);
            // Any error naming the network, as faulty object or parent, turns the entry into the
            // generic network conversion error; individual error texts aren't shown here.
            if (Errors.Any(e => e.FaultyObject == network || e.Parent == network))
            {
                WriteLine(writer, ErrorTuple.TextIds.Error.Self);
                WriteLine(writer, ErrorTuple.TextIds.Error.ErrorOnNetworkConversion);
            }
            else
            {
                WriteLine(writer, ErrorTuple.TextIds.Ok);
                WriteLine(writer, ErrorTuple.TextIds.NetworkSuccessfullyConverted);
            }

            // The network is marked written before its articles are listed, for the same reason as
            // in WriteDevice.
            WrittenObjects.Add(network);

            foreach (var error in Errors.Where(e => e.Parent == network && e.FaultyObject as Article != null))
            {
                WriteArticle(writer, error.FaultyObject as Article);
            }

            writer.WriteLine("--------------------------------------------------");
        }

        private void WriteProject(StreamWriter writer, Project project)
        {
            if (WrittenObjects.Contains(project))
            {
                return;
            }

            writer.WriteLine(TopicBorder);
            WriteLine(writer, ErrorTuple.TextIds.Project, project.Name);
            writer.WriteLine(TopicBorder);

            WrittenObjects.Add(project);

            var projectDevices = ProjectHelper.GetDirectDevices(SolutionGraph, project, false);
            foreach (var device in projectDevices)
            {
                WriteDevice(writer, device);
            }
        }

        private void WriteSolution(StreamWriter writer)
        {
            var solution = SolutionGraph.GetSolution();

            WriteLine(writer, ErrorTuple.TextIds.Converter);
            writer.WriteLine(DateTime.Now);

            // With no solution the report stops after the failure line. WriteErrors then finds
            // nothing marked written and lists every error.
            if (null == solution)
            {
                WriteLine(writer, ErrorTuple.TextIds.Error.ConversionFailed);

                return;
            }

            WriteLine(writer, ErrorTuple.TextIds.OriginalFile, solution.Name);
            writer.WriteLine();

            // The solution is marked written so WriteErrors never reports it on its own.
            WrittenObjects.Add(solution);

            WriteChangedMlfbs(writer);

            // The solution itself is among the Project identifiables and is excluded so it isn't
            // printed as a project.
            var projects = SolutionGraph.GetIdentifiables<Project>().Where(p => !(p is Solution));
            foreach (var project in projects)
            {
                WriteProject(writer, project);
            }

            writer.WriteLine("");

            // Networks come after all projects, so devices are printed before networks.
            var networks = SolutionHelper.GetNetworks(SolutionGraph, solution);
            foreach (var network in networks)
            {
                WriteNetwork(writer, network);
            }

            writer.WriteLine("");
        }

        #endregion
    }
}
