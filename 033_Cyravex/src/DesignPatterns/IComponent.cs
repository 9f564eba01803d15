namespace Cyravex.DesignPatterns
{
    /// <summary>
    /// A part of a composite structure; <see cref="IComposite"/> holds components of this type.
    /// </summary>
    public interface IComponent
    {
    }
}
