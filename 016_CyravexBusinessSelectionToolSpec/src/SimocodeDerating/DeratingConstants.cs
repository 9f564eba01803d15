/*
 * Groups the string constants for derating: business base module types and item values,
 * configuration names and values, Excel cell values, column names and worksheet names, and XML
 * names for modules. Business.ItemValues and Excel.CellValues share their member names (False,
 * True, X1 to X3), and the two base module types share their names with the two worksheet names.
 * GetAll and GetTrueValues are lazy iterators: each call starts a new pass and yields in
 * declaration order.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Specific.SimocodeDerating
{
    public struct DeratingConstants
    {
        public struct Business
        {
            public struct BaseModuleTypes
            {
                public const string Dc24V = "Dc24V";
                public const string AcDc110240V = "AcDc110240V";

                /// <summary>
                /// Yields Dc24V and then AcDc110240V, again on every new enumeration.
                /// </summary>
                public static IEnumerable<string> GetAll()
                {
                    yield return Dc24V;
                    yield return AcDc110240V;
                }
            }

            public struct ItemValues
            {
                public const string False = "False";
                public const string True = "True";
                public const string X1 = "X1";
                public const string X2 = "X2";
                public const string X3 = "X3";

                public static IEnumerable<string> GetAll()
                {
                    yield return False;
                    yield return True;
                    yield return X1;
                    yield return X2;
                    yield return X3;
                }

                /// <summary>
                /// Yields GetAll without False, so a membership test treats "X2" as true and
                /// "False" as not.
                /// </summary>
                public static IEnumerable<string> GetTrueValues()
                {
                    yield return True;
                    yield return X1;
                    yield return X2;
                    yield return X3;
                }
            }
        }

        /// <summary>
        /// Matches Excel.ColumnNames by value, except Ium2 and NotSupp, which have no column
        /// counterpart; Dmf has the same value as Dm1.
        /// </summary>
        public struct ConfigurationNames
        {
            public const string Im = "IM";
            public const string Ium = "I/UM";
            public const string Dcm = "DCM";
            public const string Ium2 = "I/UM V2";
            public const string Dmf = "DM/DM-F";
            public const string Dm = "DM";
            public const string Am = "AM";
            public const string Tm = "TM";
            public const string Em = "EM";
            public const string Op = "OP";
            public const string Opd = "OPD";
            public const string NotSupp = "NotSup";
        }

        public struct ConfigurationValues
        {
            public const string Yes = "x";
            public const string No = "-";
            public const string NotAllowded = "x";
            /// <summary>
            /// ConditionalNo1 to ConditionalNo3 equal Excel.CellValues.X1 to X3; ConditionalNo4 and
            /// ConditionalNo5 have no cell value counterpart.
            /// </summary>
            public const string ConditionalNo1 = "x(1)";
            public const string ConditionalNo2 = "x(2)";
            public const string ConditionalNo3 = "x(3)";
            public const string ConditionalNo4 = "x(4)";
            public const string ConditionalNo5 = "x(5)";
        }

        public struct Excel
        {
            /// <summary>
            /// Yes, No and ConditionalNo1 to ConditionalNo3 in ConfigurationValues have the same
            /// texts, so a cell text such as "x(2)" equals both X2 here and ConditionalNo2.
            /// </summary>
            public struct CellValues
            {
                public const string False = "-";
                public const string True = "x";
                public const string X1 = "x(1)";
                public const string X2 = "x(2)";
                public const string X3 = "x(3)";
            }

            public struct ColumnNames
            {
                public const string Im = "IM";
                public const string Ium = "I/UM";
                public const string Dcm = "DCM";
                public const string Dm1 = "DM/DM-F";
                public const string Dm2 = "DM";
                public const string Am = "AM";
                public const string Tm = "TM";
                public const string Em = "EM";
                public const string Op = "OP";
                public const string Opd = "OPD";
            }

            public struct WorkSheetNames
            {
                /// <summary>
                /// One worksheet name for each base module type, under the same member names as
                /// BaseModuleTypes.
                /// </summary>
                public const string Dc24V = "BU PRO V DC 24V";
                public const string AcDc110240V = "BU PRO V ACDC 110-240 V";
            }
        }

        public struct Xml
        {
            public const string Context = "Context";
            public const string Type = "Type";
            public const string DeratingConfigurations = "DeratingConfigurations";
            public const string AllowedConfiguration = "AllowedConfiguration";

            /// <summary>
            /// Bm has no Excel column counterpart; the other names follow the ColumnNames members
            /// in mixed case, with Dm1 and Dm2 standing beside "DM/DM-F" and "DM".
            /// </summary>
            public struct Modules
            {
                public const string Bm = "Bm";
                public const string Im = "Im";
                public const string Ium = "Ium";
                public const string Dcm = "Dcm";
                public const string Dm1 = "Dm1";
                public const string Dm2 = "Dm2";
                public const string Am = "Am";
                public const string Tm = "Tm";
                public const string Em = "Em";
                public const string Op = "Op";
                public const string Opd = "Opd";
            }
        }
    }
}
