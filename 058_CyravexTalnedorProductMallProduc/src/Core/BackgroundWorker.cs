using System;
using System.Threading.Tasks;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Core
{
    /// <summary>
    /// Runs work off the calling thread.
    /// </summary>
    internal static class BackgroundWorker
    {
        /// <summary>
        /// Starts the action on a thread of its own, so a long polling loop holds no pool thread.
        /// </summary>
        public static Task Run(Action action)
        {
            return Task.Factory.StartNew(action, TaskCreationOptions.LongRunning);
        }
    }
}
