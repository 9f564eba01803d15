/*
 * Orders byte arrays by length first, then by the first differing byte, returning -1, 0 or 1.
 */
using System;

namespace Cyravex
{
    public class ByteHelper
    {
        public static Int32 CompareByteArrays(Byte[] first, Byte[] second)
        {
            // A shorter array always sorts first, whatever its contents, so {9} is less than
            // {0,0}.
            if (first.Length < second.Length)
            {
                return -1;
            }
            else if (first.Length > second.Length)
            {
                return 1;
            }
            // The lengths are equal here, so indexing second stays in range, and arrays that match
            // throughout fall through to 0.
            for (Int32 count = 0; count < first.Length; count = count + 1)
            {
                if (first[count] != second[count])
                {
                    if (first[count] < second[count])
                    {
                        return -1;
                    }
                    else if (first[count] > second[count])
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }
    }
}
