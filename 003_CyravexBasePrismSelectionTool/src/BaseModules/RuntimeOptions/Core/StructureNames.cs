/*
 * Names the structure of the runtime options data: a root name and, nested under it, the main page
 * with the names of its entries. The nesting of the structs sets how callers reach a name, for
 * example StructureNames.MainPage.CpuMlfb. Each value equals its constant's name, so a rename of
 * either should keep the two in step.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.RuntimeOptions.Core
{
    public struct StructureNames
    {
        #region constants

        public const string RootName = "RuntimeOptions";

        #endregion

        #region structur descriptions

        public struct MainPage
        {
            #region constants

            public const string Name = "MainPage";
            public const string RuntimeOptionType = "RuntimeOptionType";
            public const string PanelType = "PanelType";
            public const string PanelMlfb = "PanelMlfb";
            public const string ControlDeviceType = "ControlDeviceType";
            public const string CpuMlfb = "CpuMlfb";
            public const string GraphPathValues = "GraphPathValues";
            public const string AccessoriesChooserViewModel = "AccessoriesChooserViewModel";

            #endregion
        }

        #endregion
    }
}
