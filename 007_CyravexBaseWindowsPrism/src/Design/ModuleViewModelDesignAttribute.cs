using System;

namespace Cyravex.Base.Windows.Prism.Design
{
    /// <summary>
    /// Marks a module view model for the designer with the name of the app module it stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ModuleViewModelDesignAttribute : Attribute
    {
        public ModuleViewModelDesignAttribute(string moduleNameId)
        {
            ModuleNameId = moduleNameId;
        }

        public string ModuleNameId { get; }
    }
}
