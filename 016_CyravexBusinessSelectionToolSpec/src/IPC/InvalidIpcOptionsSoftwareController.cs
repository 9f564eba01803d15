/*
 * Holds the per-device-type rule tables that the standard software-controller check reads through
 * Mapping. Each table is a list of rules, and each rule maps a 1-based character position to the
 * strings forbidden there. Entries must be single characters, because the helper compares one
 * character converted to a string, and a rule with several positions forbids only their
 * combination. The builder methods return fresh lists, and the static Mapping calls each of them
 * once at type initialization.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Specific.IPC
{
    /// <summary>SoftwareController - invalid Mlfb's
    ///</summary>
    public static class InvalidIpcOptionsSoftwareController
    {
        /// <summary>
        /// This table has a single rule: a "1" or "4" at position 12 makes the string invalid, and
        /// the PanelIpc277E table has the same content.
        /// </summary>
        static List<Dictionary<int, List<string>>> GetInvalidMlfbsBoxIpc227E()
        {
			return new List<Dictionary<int, List<string>>>
			{
				new Dictionary<int, List<string>>
				{
					{ 12, new List<string> {"1", "4"} },
				}
				
			};
        }	      

	    /// <summary>
	    /// Positions 9, 11, 13 and 17 are each checked alone. The last three rules pair position 15
	    /// ("0", "1" or "2") with position 16 ("A", "B" or "C"), so, for example, "1" at 15 with
	    /// "D" at 16 passes those rules.
	    /// </summary>
	    static List<Dictionary<int, List<string>>> GetInvalidMlfbsBoxIpc427D()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
			    new Dictionary<int, List<string>>
			    {
				    { 9, new List<string> {"0", "1", "2", "5", "8"} },				    				    
			    },
				new Dictionary<int, List<string>>
				{
					{ 11, new List<string> {"A", "B", "J", "K"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 13, new List<string> {"0"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 17, new List<string> {"B", "C", "D", "E", "F", "J", "K", "L", "M", "N", "P", "Q","R", "S", "Y"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 15, new List<string> {"0"} },
					{ 16, new List<string> {"A", "B", "C"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 15, new List<string> {"1"} },
					{ 16, new List<string> {"A", "B", "C"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 15, new List<string> {"2"} },
					{ 16, new List<string> {"A", "B", "C"} },
				}
		    };
	    }

	    /// <summary>
	    /// The four rules here each cover one position, and this table has the same content as
	    /// GetInvalidMlfbsBoxIpc827D, so a change meant for both must be made in each.
	    /// </summary>
	    static List<Dictionary<int, List<string>>> GetInvalidMlfbsBoxIpc627D()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
			    new Dictionary<int, List<string>>
			    {
				    { 10, new List<string> {"C", "F", "J"} },
			    },
				new Dictionary<int, List<string>>
				{
					{ 11, new List<string> {"G", "H", "K", "L"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 12, new List<string> {"1"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 16, new List<string> {"X"} },
				}
			};
	    }

	    static List<Dictionary<int, List<string>>> GetInvalidMlfbsBoxIpc827D()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
			    new Dictionary<int, List<string>>
			    {
				    { 10, new List<string> {"C", "F", "J"} },
			    },
				new Dictionary<int, List<string>>
				{
					{ 11, new List<string> {"G", "H", "K", "L"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 12, new List<string> {"1"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 16, new List<string> {"X"} },
				}
			};
	    }		  

	    /// <summary>
	    /// This builder is public, but it builds a new list on each call, so changing its result
	    /// does not affect Mapping.
	    /// </summary>
	    public static List<Dictionary<int, List<string>>> GetInvalidMlfbsPanelIpc277E()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
				new Dictionary<int, List<string>>
				{
					{ 12, new List<string> {"1", "4"} },
				}
			};
	    }

	    /// <summary>
	    /// Matches GetInvalidMlfbsBoxIpc427D, except that position 9 does not list "2" and there is
	    /// no position 13 rule.
	    /// </summary>
	    static List<Dictionary<int, List<string>>> GetInvalidMlfbsPanelIpc477D()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
			    new Dictionary<int, List<string>>
			    {
				    { 9, new List<string> {"0", "1", "5", "8"} },				    
			    },
			    new Dictionary<int, List<string>>
			    {
				    { 11, new List<string> {"A", "B", "J", "K"} },
			    },
			    new Dictionary<int, List<string>>
			    {
				    { 17, new List<string> {"B", "C", "D", "E", "F", "J", "K", "L", "M", "N", "P", "Q","R", "S", "Y"} },
			    },
			    new Dictionary<int, List<string>>
			    {
				    { 15, new List<string> {"0"} },
				    { 16, new List<string> {"A", "B", "C"} },
			    },
			    new Dictionary<int, List<string>>
			    {
				    { 15, new List<string> {"1"} },
				    { 16, new List<string> {"A", "B", "C"} },
			    },
			    new Dictionary<int, List<string>>
			    {
				    { 15, new List<string> {"2"} },
				    { 16, new List<string> {"A", "B", "C"} },
			    }
		    };
	    }

	    /// <summary>
	    /// Has the same first three rules as GetInvalidMlfbsBoxIpc627D, but no position 16 rule.
	    /// </summary>
	    static List<Dictionary<int, List<string>>> GetInvalidMlfbsPanelIpc677D()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
			    new Dictionary<int, List<string>>
			    {
				    { 10, new List<string> {"C", "F", "J"} },
			    },
			    new Dictionary<int, List<string>>
			    {
				    { 11, new List<string> {"G", "H", "K", "L"} },
			    },
			    new Dictionary<int, List<string>>
			    {
				    { 12, new List<string> {"1"} },
			    }
		    };
	    }	    

	    /// <summary>
	    /// Shares the rules for positions 10, 12 and 16 with GetInvalidMlfbsRackIpc847D; the two
	    /// tables differ only in the characters forbidden at position 11.
	    /// </summary>
	    static List<Dictionary<int, List<string>>> GetInvalidMlfbsRackIpc647D()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
			    new Dictionary<int, List<string>>
			    {
				    { 10, new List<string> {"F", "J", "M"} },
			    },
				new Dictionary<int, List<string>>
				{
					{ 11, new List<string> {"D", "P", "U", "W"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 12, new List<string> {"1"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 16, new List<string> {"F", "X"} },
				}
			};
	    }

	    static List<Dictionary<int, List<string>>> GetInvalidMlfbsRackIpc847D()
	    {
		    return new List<Dictionary<int, List<string>>>
		    {
			    new Dictionary<int, List<string>>
			    {
				    { 10, new List<string> {"F", "J", "M"} },
			    },
				new Dictionary<int, List<string>>
				{
					{ 11, new List<string> {"E", "J", "K", "L", "P", "Q", "R", "S", "T", "U", "V", "W"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 12, new List<string> {"1"} },
				},
				new Dictionary<int, List<string>>
				{
					{ 16, new List<string> {"F", "X"} },
				}
			};
	    }

	    /// <summary>
	    /// Keys use the default case-sensitive comparer, and a device type absent here makes the
	    /// standard check return false. The lists are shared by every caller, so editing them
	    /// changes every later check.
	    /// </summary>
	    public static Dictionary<string, List<Dictionary<int, List<string>>>> Mapping =
            new Dictionary<string, List<Dictionary<int, List<string>>>>
            {
	            { "PanelIpc277E", GetInvalidMlfbsPanelIpc277E() },
				{ "BoxIpc227E", GetInvalidMlfbsBoxIpc227E() },
				{ "PanelIpc477D", GetInvalidMlfbsPanelIpc477D() },
				{ "BoxIpc427D", GetInvalidMlfbsBoxIpc427D()},
				{ "PanelIpc677D", GetInvalidMlfbsPanelIpc677D() },
				{ "BoxIpc627D", GetInvalidMlfbsBoxIpc627D()},
				{ "BoxIpc827D", GetInvalidMlfbsBoxIpc827D()},
				{ "RackIpc847D", GetInvalidMlfbsRackIpc847D()},
				{ "RackIpc647D", GetInvalidMlfbsRackIpc647D()}
            };
    }
}
