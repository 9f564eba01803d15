/*
 * Holds the text ids for the five rule types. Each value is a text id string with the same dotted
 * prefix, not a display text.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RulesViewer
{
    //ncrunch: no coverage start

    internal struct RuleTypeTextIds
    {
        public const string Error = "MDC.DO.Error";
        public const string Info = "MDC.DO.Info";
        public const string Warning = "MDC.DO.Warning";
        public const string Acknowledgement = "MDC.DO.Acknowledgement";
        public const string NoWarning = "MDC.DO.NoWarning";
    }

    //ncrunch: no coverage end
}
