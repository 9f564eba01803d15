using System;

namespace Cyravex.Base.Windows.Prism.Design
{
    /// <summary>
    /// Names the design-time data type a view model's view is laid out with in the designer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ViewModelDesignAttribute : Attribute
    {
        public ViewModelDesignAttribute(Type designType)
        {
            DesignType = designType;
        }

        public Type DesignType { get; }
    }
}
