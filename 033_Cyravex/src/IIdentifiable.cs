/*
 * Identifiable contract that adds a setter to the read-only Id.
 */
namespace Cyravex
{
    public interface IIdentifiable<T> : IReadOnlyIdentifiable<T>
    {
        T Id { get; set; }
    }
}
