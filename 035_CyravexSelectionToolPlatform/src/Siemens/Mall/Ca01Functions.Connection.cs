using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
    // ReSharper disable InconsistentNaming
    internal static partial class Ca01Functions
    {
        /// <summary>
        /// These export names must match the native library's exports exactly, because each call
        /// resolves them by name through GetProcAddress.
        /// </summary>
        private const string OpenConnectionFunctionName = "OpenMMCDataConnection";
        private const string CloseConnectionFunctionName = "CloseMMCDataConnection";
        private const string OpenHandleFunctionName = "OpenMMCDataHandle";
        private const string CloseHandleFunctionName = "CloseMMCDataHandle";
        private const string GetDataFunctionName = "GetData";

        ///<summary>Establishes a communications link between the client and the MMC Data Server.</summary>
        ///<param name="libraryHandle">Handle to the library containing the requested function.</param>
        ///<param name="pProgramPath">Path for the client API needs: C:\Progam Files\Siemens\MCTools\MCTools.exe</param>
        ///<param name="pRelease">Release identification like: V1500 </param>
        public static void OpenConnection(IntPtr libraryHandle, string pProgramPath, string pRelease)
        {
            var openConnection = GetFunction<OpenMmcDataConnectionDelegate>(libraryHandle, OpenConnectionFunctionName);
            // Success is judged by the library's own last-error code inside SafeCall, not by the
            // bool this call returns.
            SafeCall(libraryHandle, () => openConnection(pProgramPath, pRelease));
        }


        /// <summary>
        /// The calling convention and Ansi charset must match the native export; strings are passed
        /// as single-byte, zero-terminated text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private delegate bool OpenMmcDataConnectionDelegate([MarshalAs(UnmanagedType.LPStr)] string pProgramPath, [MarshalAs(UnmanagedType.LPStr)] string pRelease);


        /// <summary>Closes the link between the MMC Application and the MMC Data base.</summary>
        /// <param name="libraryHandle">Handle to the library containing the requested function.</param>
        public static void CloseConnection(IntPtr libraryHandle)
        {
            var closeConnection = GetFunction<CloseMmcDataConnectionDelegate>(libraryHandle, CloseConnectionFunctionName);
            // The lambda returns a dummy 0 so that the void native call fits SafeCall's Func<T>.
            SafeCall(libraryHandle, () => { closeConnection(); return 0;});
        }



        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private delegate void CloseMmcDataConnectionDelegate();


        /// <summary>Returns a handle to be used in subsequent calls to read from the database. This handle opens a session between the data base and the client. Values returned for the same key and type within the same handle are consistent. Each call to OpenMMCDataHandle() opens a new session which has its own cache.</summary>
        /// <param name="libraryHandle">Handle to the library containing the requested function.</param>
        /// <returns> Returns 0 in error case</returns>
        public static int OpenHandle(IntPtr libraryHandle)
        {
            var openHandle = GetFunction<OpenMmcDataHandleDelegate>(libraryHandle, OpenHandleFunctionName);
            // SafeCall throws on a non-zero last error before the 0 that marks an error case could
            // reach the caller.
            return SafeCall(libraryHandle, () => openHandle());
        }



        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private delegate int OpenMmcDataHandleDelegate();


        /// <summary>Request that the handle to a session with the network be closed. Each handle will timeout if unused for a certain amount of time as defined in the <see cref="OpenConnection"/> call.</summary>
        /// <param name="libraryHandle">Handle to the library containing the requested function.</param>
        /// <param name="dataHandle">Handle for which the session shall be closed</param>
        public static void CloseHandle(IntPtr libraryHandle, int dataHandle)
        {
            var closeHandle = GetFunction<CloseMmcDataHandleDelegate>(libraryHandle, CloseHandleFunctionName);
            SafeCall(libraryHandle, () => closeHandle(dataHandle));
        }



        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private delegate bool CloseMmcDataHandleDelegate(int handle);


        /// <summary>Returns a value from the data base according to a key, type and specific string. ///
        /// /// Error occurs if the SBREF of a used component is not existing in the MMC database</summary>
        /// <param name="libraryHandle">Handle to the library containing the requested function.</param>
        /// <param name="dataHandle">Handle returned from a call to OpenMMCDataHandle()</param>
        /// <param name="pnKey">Key with which to find relevant data</param>
        /// <param name="pnType">Type of the data to be read Description</param>
        /// <param name="dataname">SBREF of a component Review</param>
        /// <returns>Data</returns>
        public static string GetData(IntPtr libraryHandle, int dataHandle, string pnKey, int pnType, string dataname)
        {
            var processGetData = GetFunction<GetDataDelegate>(libraryHandle, GetDataFunctionName);
            // The native side writes into this 1024-character buffer, and its capacity is passed
            // as the size limit.
            var dataBuffer = new StringBuilder(1024);
            var dataReadCount = SafeCall(libraryHandle, () => processGetData(dataHandle, pnKey, pnType, dataname, dataBuffer, dataBuffer.Capacity));

            // The returned count includes one trailing character that is cut off. For example, a
            // count of 6 yields the first 5 characters. A count of 0 yields an empty string.
            if (dataReadCount >= 1)
            {
                return dataBuffer.ToString().Substring(0, dataReadCount - 1);
            }

            return String.Empty;
        }


        /// <summary>
        /// The size argument tells the native code how many characters the StringBuilder can hold.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private delegate int GetDataDelegate(int handle, string pnKey, int pnType, string dataname, StringBuilder data, int size);
    }
    // ReSharper restore InconsistentNaming
}
