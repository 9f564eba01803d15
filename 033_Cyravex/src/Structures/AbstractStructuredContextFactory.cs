/*
 * Declares the abstract creation methods a concrete factory supplies for each level of the
 * structure: the container, contexts, groups, categories and elements, where elements take
 * optional id, name and type.
 */
namespace Cyravex.Structures
{
    public abstract class AbstractStructuredContextFactory
    {
        public abstract Category CreateCategory(string name);
        public abstract Element CreateElement(string id = null, string name = null, string type = null);
        public abstract Group CreateGroup(string name);
        public abstract StructuredContext CreateStructuredContext(string name);
        public abstract StructuredContextContainer CreateStructuredContextContainer();
    }
}
