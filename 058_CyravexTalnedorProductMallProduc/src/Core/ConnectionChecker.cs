/*
 * Probes whether the mall test URL answers over HTTP, through the default proxy with the current
 * user's default network credentials unless that URL bypasses the proxy. Start runs one blocking
 * probe and returns its result without raising the event. StartAsync launches a background loop
 * that probes every ten seconds and reports each outcome through ConnectionCheckCompleted until
 * Dispose clears the timer.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;
using System.Timers;
using Cyravex.ComponentModel;
using Timer = System.Timers.Timer;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core
{
    /// <summary>
    /// Checks the internet connectivity in case the end is behind a proxy if it can connect to the mall.
    /// Not intended for those, who work with a proxy but whose proxy isn't default network credential
    /// authenticated.
    /// </summary>
    public class ConnectionChecker : IDisposable
    {
        public event Action<ConnectionStateEventArgs> ConnectionCheckCompleted;
        public const string LoginUrl = "http://www.vendor.example";
        /// <summary>
        /// Read once when the type initializes: the configured appSettings value wins, and the
        /// built-in address is used only when that key is absent.
        /// </summary>
        private static readonly string ServerTestUrl = ConfigurationManager.AppSettings["MallServerTestUrl"] ?? "https://webshop.example/mall/servertest/";
        private const int DefaultTimeout = 3000;
        private const int DefaultCheckWait = 10000;
        private Timer _timer;

        public ConnectionChecker()
        {
            _timer = new Timer(int.MaxValue) {AutoReset = true};
        }

        public void CheckInternetConnectionAsync(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            BackgroundWorker.Run(() =>
            {
                // The loop ends only when Dispose has nulled the timer, and the test comes after
                // each sleep, so a probe already running can still raise the event after Dispose,
                // and the loop can outlive it by up to ten seconds.
                while (_timer != null && _timer.Interval > 0)
                {
                    var isConnected = CheckInternetConnection();
                    OnConnectionCheckCompleted(isConnected);
                    Thread.Sleep(DefaultCheckWait);
                }
            });
        }

        private bool CheckInternetConnection()
        {
            HttpWebResponse response = null;
            try
            {
                var request = WebRequest.Create(ServerTestUrl);
                var proxy = WebRequest.DefaultWebProxy;
                // Requests sent through this proxy authenticate with the current user's default
                // network credentials.
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

                if (!proxy.IsBypassed(new Uri(ServerTestUrl)))
                {
                    request.Proxy = proxy;
                }

                request.Timeout = DefaultTimeout;

                // GetResponse throws a WebException on timeouts, failed connections and error HTTP
                // statuses, so getting this far means the server answered with a success status.
                using (response = (HttpWebResponse) request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    return stream != null;
                }
            }
            catch (WebException)
            {
                return false;
            }
            catch (Exception)
            {
                // Any other failure, such as a malformed configured URL, also counts as not
                // connected instead of propagating to the caller.
                return false;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        private void OnConnectionCheckCompleted(bool isConnected)
        {
            if (ConnectionCheckCompleted != null)
            {
                ConnectionCheckCompleted(new ConnectionStateEventArgs {IsConnected = isConnected});
            }
        }

        public void StartAsync()
        {
            CheckInternetConnectionAsync(null, null);
            _timer.Start();
        }

        public bool Start()
        {
            return CheckInternetConnection();
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
        }
    }

    public class ConnectionStateEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
