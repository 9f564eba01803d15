using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Core
{
    /// <summary>
    /// The contract a triggered action is exported under: the view model of the configurator it
    /// belongs to and the kind of model element it reacts to.
    /// </summary>
    public interface ITriggeredAction<TViewModel, TBusinessObject> : ITriggeredAction
        where TBusinessObject : UserSelectionConfiguratorBusinessObject
    {
    }
}
