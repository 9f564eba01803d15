/*
 * Narrows a list of mlfb strings by removing a fixed set of entries for each listed filter id.
 * FilterBySpecialRadioLicences chains the private filters in the order of filterIds, feeding each
 * one the previous result, and returns the lazy LINQ sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Helper
{
    internal class IwlanSpecialRadioLicenceFilterHelper
    {
        /// <summary>
        /// Ids outside the switch leave the result unchanged. Every filter only removes entries, so
        /// the final content does not depend on the order of the ids, and repeating an id changes
        /// nothing.
        /// </summary>
        public static IEnumerable<string> FilterBySpecialRadioLicences(IEnumerable<string> mlfbs,
            IEnumerable<int> filterIds)
        {
            var result = mlfbs;

            // filterIds is enumerated here, but mlfbs is not read until the returned sequence is
            // enumerated, because Except is deferred. If the source changes in between, the
            // changed source is what gets filtered.
            foreach (var filterId in filterIds)
                switch (filterId)
                {
                    case 4:
                        result = Filter4(result);
                        break;
                    case 5:
                        result = Filter5(result);
                        break;
                    case 6:
                        result = Filter6(result);
                        break;
                    case 7:
                        result = Filter7(result);
                        break;
                    case 15:
                        result = Filter15(result);
                        break;
                    case 16:
                        result = Filter16(result);
                        break;
                    case 17:
                        //filter base on Voice-Paket (spezial) 
                        break;
                    case 18:
                        //filter base on Voice-Paket (spezial) 
                        break;
                    case 19:
                        result = Filter19(result);
                        break;
                    case 20:
                        result = Filter20(result);
                        break;
                }

            return result;
        }

        private static IEnumerable<string> Filter4(IEnumerable<string> mlfbs)
        {
            //nichts zu entfernen...
            return mlfbs;
        }

        private static IEnumerable<string> Filter5(IEnumerable<string> resultList)
        {
            var filterList = new List<string>
            {
                "6GK5795-4MX00-0AA0"
            };

            // Except returns distinct elements, so once any of these filters runs, a duplicate
            // mlfb in the input comes out only once. Strings are compared with default equality,
            // which is case-sensitive.
            return resultList.Except(filterList);
        }

        private static IEnumerable<string> Filter6(IEnumerable<string> resultList)
        {
            // One entry here also appears in Filter7, so ids 6 and 7 together remove five distinct
            // strings, not six. Removing a string that is already absent is harmless.
            var filterList = new List<string>
            {
                "6GK5792-8DN00-0AA6",
                "6GK5793-8DJ00-0AA0",
                "6GK5793-8DK00-0AA0",
                "6GK5793-8DL00-0AA0"
            };

            return resultList.Except(filterList);
        }

        private static IEnumerable<string> Filter7(IEnumerable<string> resultList)
        {
            var filterList = new List<string>
            {
                "6GK5793-8DL00-0AA0",
                "6GK5795-6MP00-0AA0"
            };

            return resultList.Except(filterList);
        }

        private static IEnumerable<string> Filter15(IEnumerable<string> resultList)
        {
            var filterList = new List<string>
            {
                "6GK5786-2FE00-0AA0",
                "6GK5786-2FE00-0AB0"
            };

            return resultList.Except(filterList);
        }

        private static IEnumerable<string> Filter16(IEnumerable<string> resultList)
        {
            var filterList = new List<string>
            {
                "6GK5774-1FY00-0TA0",
                "6GK5774-1FY00-0TB0"
            };

            return resultList.Except(filterList);
        }

        private static IEnumerable<string> Filter19(IEnumerable<string> resultList)
        {
            // Shares 6GK5793-6DT00-0AA0 with Filter20. When ids 19 and 20 are both given, that
            // string is simply removed once.
            var filterList = new List<string>
            {
                "6GK5793-6DG00-0AA0",
                "6GK5793-6DT00-0AA0",
                "6GK5795-6DC00-0AA0",
                "6GK5795-6MN10-0AA6"
            };

            return resultList.Except(filterList);
        }

        private static IEnumerable<string> Filter20(IEnumerable<string> resultList)
        {
            var filterList = new List<string>
            {
                "6GK5793-6DT00-0AA0",
                "6GK5795-6MT00-0AA0"
            };

            return resultList.Except(filterList);
        }
    }
}
