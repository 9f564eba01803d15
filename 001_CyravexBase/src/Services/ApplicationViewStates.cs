/*
 * Lists the application's view states; NotDefined is the zero default.
 */
namespace Cyravex.Base.Services
{
    public enum ApplicationViewStates
    {
        NotDefined,    
        Portal,
        Project,
        ModuleInPortal,
        ModuleInProject,
        Wizard,
        Normal
    }
}
