/*
 * Logs an option group tree at Info level, one line per node, depth first, with each node's Id and
 * runtime type.
 */
namespace Cyravex.Business.SelectionTool.Migration.Helper
{
    using Cyravex.Business.SelectionTool.Migration.Model;
    using Cyravex.Logging;

    public class OptionGroupDebugHelper
    {
        public static void DumpOptionGroup(OptionGroup optionGroup, ILogger logger)
        {
            logger.Info("Dumping OptionGroup " + optionGroup.Id, optionGroup);
            // After the header line the tree starts at level 1.
            DumpOptionGroup(optionGroup, logger, 1);
        }

        private static void DumpOptionGroup(OptionGroup optionGroup, ILogger logger, int level)
        {
            // The indent is level times three spaces, so the top group at level 1 gets 3 spaces
            // and its direct members get 6. Nested groups recurse; every other member is logged as
            // a leaf by DumpOption.
            logger.Info($" {new string(' ', level * 3)}+ {optionGroup.Id}  ({optionGroup.GetType()})", optionGroup);
            foreach (TextIdentifiable identifiable in optionGroup.Identifiables)
            {
                if (identifiable is OptionGroup)
                {
                    DumpOptionGroup((OptionGroup) identifiable, logger, level + 1);
                }
                else
                {
                    DumpOption(identifiable, logger, level + 1);
                }
            }
        }

        private static void DumpOption(TextIdentifiable option, ILogger logger, int level)
        {
            logger.Info($" {new string(' ', level * 3)}+ {option.Id}  ({option.GetType()})", option);
        }
    }
}
