/*
 * Checks that PropertyGridItems can be assigned a query built over its own current value.
 */
using System.Linq;
using Cyravex.PropertyGrid;
using Xunit;

namespace Cyravex.Tests
{
    public class PropertyGridTests
    {
        [Fact]
        public void PropertyGridItems_CanBeSetFromAQueryOverTheItems()
        {
            var container = new PropertyGridKeyValueContainer();
            var first = new PropertyGridItem(new KeyValueContainer<string, object>());
            var second = new PropertyGridItem(new KeyValueContainer<string, object>());
            container.PropertyGridItems = new[] { first, second };

            // The query reads the property it is being assigned to, and the single remaining item
            // shows the query ran over the old items.
            container.PropertyGridItems = container.PropertyGridItems.Where(item => item != first);

            Assert.Same(second, container.PropertyGridItems.Single());
        }
    }
}
