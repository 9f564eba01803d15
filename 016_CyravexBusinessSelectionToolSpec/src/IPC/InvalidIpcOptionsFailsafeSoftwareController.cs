/*
 * Holds fixed data about invalid article numbers for the failsafe software controller option on
 * four industrial PC models. Mapping is the entry point and ties each model name to its list of
 * rule entries. Each entry is a dictionary from an integer key to a list of one-character strings.
 * An entry may hold one key or a pair of keys, and pairs (15 with 16 here) stay together in one
 * entry. All the data is built once, when the type is first used, by calling the four builder
 * methods from the field initializer.
 */
namespace Cyravex.Business.SelectionTool.Specific.IPC
{
    using System.Collections.Generic;

    public static class InvalidIpcOptionsFailsafeSoftwareController
    {
        /// <summary>
        /// A public, mutable static field: every reader shares the same lists, so a change made
        /// through Mapping is seen everywhere. Keys use the default case-sensitive comparer, so
        /// lookups must use the exact model names below. The indexer throws KeyNotFoundException
        /// for any other name.
        /// </summary>
        public static Dictionary<string, List<Dictionary<int, List<string>>>> Mapping =
            new Dictionary<string, List<Dictionary<int, List<string>>>>
                {
                   { "PanelIpc277E", GetInvalidMlfbsPanelIpc277E() },
                    { "BoxIpc227E", GetInvalidMlfbsBoxIpc227E() },
                    { "PanelIpc477D", GetInvalidMlfbsPanelIpc477D() },
                    { "BoxIpc427D", GetInvalidMlfbsBoxIpc427D() }
                };
      
        #region PanelPCs
        /// <summary>
        /// Gets the invalid MLFBs panel ipc 277 e.
        /// </summary>
        /// <returns>A list of dictionaries containing the invalid MLFBs for version 277E.</returns>
        public static List<Dictionary<int, List<string>>> GetInvalidMlfbsPanelIpc277E()
        {
            // A new list is built on each call, so callers of this public method get their own
            // copy, separate from the one stored in Mapping.
            return new List<Dictionary<int, List<string>>>
            {
                new Dictionary<int, List<string>>
                {
                    { 12, new List<string>
                    {
                        "1", "2", "3", "4"
                    }}
                }
            };
        }

        /// <summary>
        /// Holds six entries, against one for the 277E. Three single-key entries cover keys 9, 11
        /// and 17. Three paired entries differ only in the value listed under key 15 ("0", "1",
        /// "2"), and each pairs it with "A", "B" and "C" under key 16.
        /// </summary>
        private static List<Dictionary<int, List<string>>> GetInvalidMlfbsPanelIpc477D()
        {
            return new List<Dictionary<int, List<string>>>
            {
                new Dictionary<int, List<string>>
                {
                    { 9, new List<string>
                    {
                        "0", "1", "5", "8"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 11, new List<string>
                    {
                        "A", "B", "C", "D", "J", "K"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 17, new List<string>
                    {
                        "B", "C", "D", "E", "F",
                        "J", "K", "L", "M", "N",
                        "P", "Q", "R", "S", "Y"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 15, new List<string>
                    {
                        "0"
                    }},
                    { 16, new List<string>
                    {
                        "A", "B", "C"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 15, new List<string>
                    {
                        "1"
                    }},
                    { 16, new List<string>
                    {
                        "A", "B", "C"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 15, new List<string>
                    {
                        "2"
                    }},
                    { 16, new List<string>
                    {
                        "A", "B", "C"
                    }}
                },
            };
        }
        #endregion

        #region BoxPCs
        /// <summary>
        /// Returns exactly the same data as the 277E builder.
        /// </summary>
        private static List<Dictionary<int, List<string>>> GetInvalidMlfbsBoxIpc227E()
        {
            return new List<Dictionary<int, List<string>>>
            {
                new Dictionary<int, List<string>>
                {
                    { 12, new List<string>
                    {
                        "1", "2", "3", "4"
                    }}
                }
            };
        }

        /// <summary>
        /// Follows the 477D layout with these additions: "2" under key 9, "G" and "H" under key 11,
        /// and an extra single-key entry for key 13 with "0". That makes seven entries in all.
        /// </summary>
        private static List<Dictionary<int, List<string>>> GetInvalidMlfbsBoxIpc427D()
        {
            return new List<Dictionary<int, List<string>>>
            {
                new Dictionary<int, List<string>>
                {
                    { 9, new List<string>
                    {
                        "0", "1", "2", "5", "8"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 11, new List<string>
                    {
                        "A", "B", "C", "D",
                        "G", "H", "J", "K"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 13, new List<string>
                    {
                       "0"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 17, new List<string>
                    {
                        "B", "C", "D", "E", "F",
                        "J", "K", "L", "M", "N",
                        "P", "Q", "R", "S", "Y"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 15, new List<string>
                    {
                        "0"
                    }},
                    { 16, new List<string>
                    {
                        "A", "B", "C"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 15, new List<string>
                    {
                        "1"
                    }},
                    { 16, new List<string>
                    {
                        "A", "B", "C"
                    }}
                },
                new Dictionary<int, List<string>>
                {
                    { 15, new List<string>
                    {
                        "2"
                    }},
                    { 16, new List<string>
                    {
                        "A", "B", "C"
                    }}
                },                
            };
        }
        #endregion
    }
}
