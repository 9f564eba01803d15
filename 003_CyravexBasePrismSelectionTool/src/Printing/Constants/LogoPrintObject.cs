/*
 * Wraps a delegate that supplies logo bytes, so the bytes are produced only when Logo is read.
 */
using System;

namespace Cyravex.Base.Prism.SelectionTool.Printing.Constants
{
    public class LogoPrintObject
    {
        private readonly Func<byte[]> _logoFunc;
        public LogoPrintObject(Func<byte[]> logoFunc)
        {
            _logoFunc = logoFunc;
        }

        public byte[] Logo
        {
            get
            {
                // The delegate runs again on every read; nothing is cached here.
                return _logoFunc();
            }
        }
    }
}
