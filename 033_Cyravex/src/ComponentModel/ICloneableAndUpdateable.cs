namespace Cyravex.ComponentModel
{
    using System;

    /// <summary>
    /// An object that can be copied and updated from another object of its kind.
    /// </summary>
    public interface ICloneableAndUpdateable : ICloneable, IUpdateable
    {
    }
}
