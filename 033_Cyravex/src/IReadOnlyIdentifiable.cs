/*
 * Contract exposing a read-only Id, covariant in its type.
 */
namespace Cyravex
{
    public interface IReadOnlyIdentifiable<out T>
    {
        T Id { get; }
    }
}
