namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.Schema.AutomationMl
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    public enum ChangeMode
    {

        state,

        create,

        delete,

        change,
    }
}
