/*
 * Internal token kinds: a string token or a number token.
 */
using System;

namespace Cyravex.Text
{
    internal enum TokenTypes
    {
        String,
        Number
    }
}
