/*
 * Composite contract: a component that also exposes its child components.
 */
namespace Cyravex.DesignPatterns
{
    using System.Collections.Generic;

    public interface IComposite : IComponent
    {
        IEnumerable<IComponent> Components { get; }
    }
}
