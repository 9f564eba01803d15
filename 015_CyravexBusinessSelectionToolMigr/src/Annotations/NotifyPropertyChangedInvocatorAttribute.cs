using System;

namespace Cyravex.Business.SelectionTool.Migration.Annotations
{
    /// <summary>
    /// Marks the method that raises PropertyChanged for the property whose name it is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
