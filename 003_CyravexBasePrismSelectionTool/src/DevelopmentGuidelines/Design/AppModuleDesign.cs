namespace Cyravex.Base.Prism.SelectionTool.DevelopmentGuidelines.Design
{
    /// <summary>
    /// Design-time data of an app module view: the name and description the designer shows in
    /// place of the texts the running module reads from the text provider.
    /// </summary>
    public class AppModuleDesign
    {
        public string ModuleName { get; set; } = nameof(AppModuleDesign);

        public string ModuleDescription { get; set; }
    }
}
