/*
 * Passes a module name, given as a string parameter, on to the network configurator command. This
 * only happens for three accepted names. Any other name, or a non-string parameter, makes
 * CanExecute false and makes Execute do nothing.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Applications
{
    public class NavigateToModuleCommand : ApplicationCommand
    {
        public override bool CanExecute(object parameter)
        {
            string moduleName = GetModuleName(parameter);
            // The && short-circuits, so the configurator command is only asked about accepted
            // names.
            return IsNetworkConfigurator(moduleName) && new ShowNetworkConfiguratorCommand().CanExecute(moduleName);
        }

        public override void Execute(object parameter)
        {
            string moduleName = GetModuleName(parameter);
            if (IsNetworkConfigurator(moduleName))
            {
                new ShowNetworkConfiguratorCommand().Execute(moduleName);
            }
        }

        private static string GetModuleName(object parameter)
        {
            // Gives null for a non-string parameter, and null matches none of the accepted names.
            return parameter as string;
        }

        private static bool IsNetworkConfigurator(string moduleName)
        {
            return moduleName == "LogicalNetworkConfigurator" ||
                   moduleName == "PhysicalNetworkConfigurator" ||
                   moduleName == "Dc24VoltConfigurator";
        }
    }
}
