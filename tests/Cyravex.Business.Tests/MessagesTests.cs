using System.Linq;
using Cyravex.Business.Messages;
using Cyravex.Graph;
using Cyravex.Messaging;
using Xunit;

namespace Cyravex.Business.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void CreatedMessageCarriesSenderAndEveryIdentifiable()
        {
            var a = new Node { Id = "a" };
            var b = new Node { Id = "b" };
            IMessage message = new IdentifiableCreatedMessage(this, a, b);

            Assert.Same(this, message.Sender);
            Assert.Equal(new[] { "a", "b" }, ((IdentifiableMessage)message).Identifiables.Select(i => i.Id));
        }

        [Fact]
        public void SingleAndListFormsCarryTheGivenIdentifiables()
        {
            var a = new Node { Id = "a" };
            Assert.Same(a, new IdentifiableChangedMessage(this, a).Identifiables.Single());
            Assert.Equal(new[] { "a", "b" },
                new IdentifiableRemovedMessage(this, new[] { a, new Node { Id = "b" } }).Identifiables.Select(i => i.Id));
        }
    }
}
