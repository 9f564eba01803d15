/*
 * Launches a jar as a Java child process with redirected standard streams, sends it lines on
 * standard input and gathers its standard error. One flag tracks whether the process is running:
 * it starts true, a successful Start clears it, and End or the Exited handler sets it again. Start
 * must come before SendConsoleLine, and a failed launch is logged rather than thrown.
 */
using System.Diagnostics;
using System.Windows;
using Cyravex.ServiceLocation;
using Cyravex.Logging;

namespace Cyravex.Base.SelectionTool.IO
{
    public class ProcessOutputWriter
    {
        private Process _process;
        /// <summary>
        /// True means no process is running. It starts true so that the first Start is allowed.
        /// </summary>
        private bool _procIsExited;
        private readonly string _path;
        /// <summary>
        /// Replaced with a new builder on each Start. The error handler and the exit handler lock
        /// it because error lines arrive on other threads.
        /// </summary>
        private System.Text.StringBuilder _errorOutput = new System.Text.StringBuilder();

        public ProcessOutputWriter(string processFilePath)
        {
            _path = processFilePath;
            _procIsExited = true;
        }

        private string CheckIsJavaInstall()
        {
            return "CurrentVersion";
        }

        public Process CurrentProcess { get { return _process; }}

        public void End()
        {
            if (IsProxyExited)
            {
                return;
            }
            // Close releases the Process object's resources without terminating the child process.
            _process.Close();
            _process.Dispose();
            _procIsExited = true;
        }

        public bool IsProxyExited
        {
            get { return _procIsExited; }
        }

        private void OnProcessExited(object sender, System.EventArgs e)
        {
            // Runs on a thread-pool thread; WaitForExit lets the asynchronous error reads finish.
            ((Process) sender).WaitForExit();
            string outputText;
            lock (_errorOutput)
            {
                outputText = _errorOutput.ToString();
            }
            // MessageBox.Show blocks, so the flag is set only after the box is dismissed.
            MessageBox.Show("OnProcessExited: \n\n\n\n" + outputText);
            _procIsExited = true;
        }

        public void SendConsoleLine(string text)
        {
            // Empty text is dropped before the running check, so it never throws even when no
            // process is running.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (IsProxyExited)
            {
                throw new System.Exception("The proxy does not work anymore.");
            }
            _process.StandardInput.WriteLine(text);
        }

        public void Start()
        {
            if (!IsProxyExited)
            {
                throw new ProcessException("Process isn't exited.");
            }
            if (string.IsNullOrEmpty(_path))
            {
                throw new ProcessException("Jar-Path is null or empty.");
            }
            if (string.IsNullOrEmpty(CheckIsJavaInstall()))
            {
                throw new ProcessException("JavaVM is not installed.");
            }
            try
            {
                // Quotes are removed from the path before it is wrapped in quotes. For example,
                // C:\x y\a.jar becomes -jar "C:\x y\a.jar".
                var startInfo = new ProcessStartInfo("java")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    ErrorDialog = true,
                    Arguments = "-jar \"" + _path.Replace("\"", string.Empty) + "\""
                };

                _process = new Process()
                {
                    StartInfo = startInfo,
                    EnableRaisingEvents = true,
                };

                _process.Exited += OnProcessExited;
                // The lambda captures this local, so each launch appends to its own builder.
                var errorOutput = new System.Text.StringBuilder();
                _errorOutput = errorOutput;
                _process.ErrorDataReceived += (s, args) =>
                {
                    // A null Data value marks the end of the error stream.
                    if (args.Data != null)
                    {
                        lock (errorOutput)
                        {
                            errorOutput.AppendLine(args.Data);
                        }
                    }
                };
                _process.Start();
                _process.BeginErrorReadLine();
                // The flag is cleared last, so if launching throws, the catch below leaves it true
                // and Start can be retried.
                _procIsExited = false;
            }
            catch (System.Exception exception)
            {
                // Exceptions are logged, not rethrown, so callers learn of a failed launch only
                // through IsProxyExited remaining true.
                ServiceLocator.Current.GetInstance<ILogger>().Error(exception, this);
            }
        }
    }
}
