/*
 * Attribute holding a role class path; each model class here uses the same path it writes into
 * SupportedRoleClass or RefBaseClassPath.
 */
using System;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl
{
    internal class RefRoleClassAttribute : System.Attribute
    {
        public RefRoleClassAttribute(string refRoleClassPath)
        {
            RefRoleClassPath = refRoleClassPath;
        }

        public string RefRoleClassPath { get; set; }
    }
}
