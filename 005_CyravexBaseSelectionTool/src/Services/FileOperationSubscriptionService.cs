/*
 * A publish/subscribe provider typed to FileTechMessage, with nothing added to it.
 */
using Cyravex.Base.SelectionTool.Message;
using Cyravex.DesignPatterns;

namespace Cyravex.Base.SelectionTool.Services
{
    public class FileOperationSubscriptionService : PublisherSubscribtionProvider<FileTechMessage>
    {
    }
}
