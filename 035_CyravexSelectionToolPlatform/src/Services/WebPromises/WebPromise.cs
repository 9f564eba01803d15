using System;
using System.Net;
using System.Threading.Tasks;
using Cyravex.Base.Web;

namespace Cyravex.SelectionTool.Platform.Services.WebPromises
{
    /// <summary>
    /// Wraps an unstarted response task. At most one success handler and one exception handler can
    /// be set, each only once.
    /// </summary>
    public class WebPromise : IWebPromise
    {
        private readonly Action<Exception> _globalException;

        private readonly Task<HttpWebResponse> _responseTask;

        private Func<Exception, bool> _catch;

        private IWebPromiseThen _then;

        /// <summary>
        /// The task must not be started yet, because RunAsync calls Start. globalException receives
        /// errors that the catch handler does not handle.
        /// </summary>
        public WebPromise(Task<HttpWebResponse> responseTask, Action<Exception> globalException = null)
        {
            _responseTask = responseTask;
            _globalException = globalException;
        }

        /// <summary>
        ///   Sets exception handler to <see cref="IWebPromise" />.
        /// </summary>
        /// <param name="exceptionHandler">The callback.</param>
        /// <returns>
        ///   Current <see cref="IWebPromise" /> instance.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">errorCallback</exception>
        /// <exception cref="System.Exception">HTTP request error handler already setted.</exception>
        public IWebPromise Catch(Func<Exception, bool> exceptionHandler)
        {
            if (exceptionHandler == null)
            {
                throw new ArgumentNullException(nameof(exceptionHandler));
            }

            // A second Catch call throws instead of replacing the handler.
            if (_catch != null)
            {
                throw new Exception();
            }

            _catch = exceptionHandler;
            return this;
        }

        /// <summary>
        ///   Callback for file download - will save downloaded content to <paramref name="targetPath" />.
        /// </summary>
        /// <param name="targetPath">The target path.</param>
        /// <param name="successCallback">The success callback.</param>
        /// <returns>
        ///   Current <see cref="IWebPromise" /> instance.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">successCallback</exception>
        /// <exception cref="System.Exception">HTTP request success handler already setted.</exception>
        public IWebPromise DownloadFile(string targetPath, Action<HttpWebResponse> successCallback)
        {
            if (successCallback == null)
            {
                throw new ArgumentNullException(nameof(successCallback));
            }

            // Then, Then<TData> and DownloadFile share _then, so a promise can use only one of
            // them.
            if (_then != null)
            {
                throw new Exception();
            }

            _then = new WebDownloadPromiseThen(targetPath, successCallback);
            return this;
        }

        /// <summary>
        /// The catch handler returns true to mark an exception as handled. If it returns false, or
        /// no handler is set, the global handler gets the exception. If that is also null, the
        /// exception is dropped.
        /// </summary>
        private void HandledExceptions(Exception exception)
        {
            var handled = false;

            if (_catch != null)
            {
                handled = _catch(exception);
            }

            if (!handled)
            {
                _globalException?.Invoke(exception);
            }
        }

        private void HandleThen(Task<HttpWebResponse> taskResult)
        {
            try
            {
                // A failed request arrives here as an AggregateException that wraps the original
                // error.
                if (taskResult.Exception != null)
                {
                    HandledExceptions(taskResult.Exception);
                    return;
                }

                // Perform success call back
                try
                {
                    // With no success handler set, the response is only disposed.
                    _then?.Invoke(taskResult.Result);
                }
                catch (Exception exception)
                {
                    HandledExceptions(exception);
                }
            }
            catch (Exception exception)
            {
                // Exceptions thrown by the exception handlers themselves land here and go straight
                // to the global handler.
                _globalException?.Invoke(exception);
            }
            finally
            {
                // Reading Result of a faulted task rethrows, so disposal is skipped in that case.
                // Handlers must not keep the response after they return, because it is disposed
                // here.
                if (TaskStatus.Faulted != taskResult.Status)
                {
                    taskResult.Result?.Dispose();
                }
            }
        }

        /// <summary>
        ///   Runs the web request as an asynchronous operation.
        /// </summary>
        /// <returns>
        ///   Task - to waint when the request is finished.
        /// </returns>
        public Task RunAsync()
        {
            if (_responseTask == null)
            {
                throw new Exception("response task is not set.");
            }
            // The returned task is the continuation, so awaiting it waits for the handlers and not
            // just for the request.
            var taskResult = _responseTask.ContinueWith(HandleThen);
            // Start throws if the task is already running, so RunAsync can succeed only once.
            _responseTask.Start();
            return taskResult;
        }

        /// <summary>
        ///   Sets callback when request is finished.
        /// </summary>
        /// <param name="successCallback">The success callback.</param>
        /// <returns>
        ///   Current <see cref="IWebPromise" /> instance.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">successCallback</exception>
        /// <exception cref="System.Exception">HTTP request success handler already setted.</exception>
        public virtual IWebPromise Then(Action<HttpWebResponse> successCallback)
        {
            if (successCallback == null)
            {
                throw new ArgumentNullException(nameof(successCallback));
            }

            if (_then != null)
            {
                throw new Exception();
            }

            _then = new WebPromiseThen(successCallback);
            return this;
        }

        /// <summary>
        ///   Sets callback when request is finished.
        /// </summary>
        /// <typeparam name="TData">Expected data type of HTTP response.</typeparam>
        /// <param name="successCallback">The success callback.</param>
        /// <returns>
        ///   Current <see cref="IWebPromise" /> instance.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">successCallback</exception>
        /// <exception cref="System.Exception">HTTP request success handler already setted.</exception>
        public virtual IWebPromise Then<TData>(Action<HttpWebResponse, TData> successCallback)
        {
            if (successCallback == null)
            {
                throw new ArgumentNullException(nameof(successCallback));
            }

            if (_then != null)
            {
                throw new Exception();
            }

            _then = new WebPromiseThen<TData>(successCallback);
            return this;
        }
    }
}
