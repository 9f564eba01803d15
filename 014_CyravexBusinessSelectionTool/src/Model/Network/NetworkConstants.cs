/*
 * Holds the fixed set of plug type identifiers as string constants, each equal to its own name,
 * and offers enumeration and membership checks over them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Business.SelectionTool.Model.Network
{
    public class NetworkConstants
    {
        #region PlugTypes

        public struct PlugType
        {
            public const string PlugType_IE_LC_Port = "PlugType_IE_LC_Port";
            public const string PlugType_IE_M12FCPRO = "PlugType_IE_M12FCPRO";
            public const string PlugType_IE_RJ45 = "PlugType_IE_RJ45";
            public const string PlugType_IE_RJ45PRO = "PlugType_IE_RJ45PRO";
            public const string PlugType_IE_SC_RJ_POF = "PlugType_IE_SC_RJ_POF";
            public const string PlugType_IE_SC_RJ_POF_PRO = "PlugType_IE_SC_RJ_POF_PRO";
            public const string PlugType_PB_BFOC = "PlugType_PB_BFOC";
            public const string PlugType_PB_BFOC_PL = "PlugType_PB_BFOC_PL";
            public const string PlugType_PB_ECO = "PlugType_PB_ECO";
            public const string PlugType_PB_M12 = "PlugType_PB_M12";
            public const string PlugType_PB_RS485 = "PlugType_PB_RS485";
            public const string PlugType_PB_SIMPL = "PlugType_PB_SIMPL";


            /// <summary>
            /// Yields the twelve constants lazily in declaration order; a new constant must be
            /// added here too or IsValidPlugType will reject it.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return PlugType_IE_LC_Port;
                yield return PlugType_IE_M12FCPRO;
                yield return PlugType_IE_RJ45;
                yield return PlugType_IE_RJ45PRO;
                yield return PlugType_IE_SC_RJ_POF;
                yield return PlugType_IE_SC_RJ_POF_PRO;
                yield return PlugType_PB_BFOC;
                yield return PlugType_PB_BFOC_PL;
                yield return PlugType_PB_ECO;
                yield return PlugType_PB_M12;
                yield return PlugType_PB_RS485;
                yield return PlugType_PB_SIMPL;
            }

            public static bool IsValidPlugType(string plugType)
            {
                // Walks the sequence with case-sensitive ordinal equality, so "plugtype_ie_rj45"
                // or a null argument returns false.
                return GetAll().Contains(plugType);
            }
        }

        #endregion
    }
}
