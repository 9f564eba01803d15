using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
    // ReSharper disable InconsistentNaming
    internal static partial class Ca01Functions
    {
        private const string GetLastErrorFunctionName = "GetLastError";

        /// <summary>
        /// A single lock serialises every native call, so the GetLastError read straight after a
        /// call reflects that call and not one from another thread.
        /// </summary>
        private static readonly Object Lock = new Object();

        /// <summary>
        /// These are error codes reported by the native library's GetLastError. Codes not listed
        /// here produce a generic message.
        /// </summary>
        private static readonly Dictionary<int, String> ErrorTexts = new Dictionary<int, string>
        {
            {10001, "errHandleUnassigned\tThe specified Handle is invalid or has been already freed"},
            {10101, "errDBInitFail\tThe DB initialization failed"},
            {10102, "errDBNotOpen\tCloseMMCDataConnection was called when no connections exist"},
            {10201, "errXDSInitFail\tXDS logic could not be initialized"},
            {10202, "errXDSSetPartNoFail\tThe specified XDS base part no could not be set"},
            {10901, "errNormDLLMissing\tThe NORMDLL is missing"},
            {10801, "errUserControllerInitFail\tThe specified Data Release could not be loaded"}
        };

        /// <summary>
        /// Module handles are carried as IntPtr throughout this class, matching what
        /// NativeLoadLibrary returns.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        private static extern Boolean NativeFreeLibrary(IntPtr hModule);



        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        private static extern IntPtr NativeGetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);



        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        private static extern IntPtr NativeLoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpLibFileName);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        private delegate int GetLastErrorDelegate();


        /// <summary>Decrements the reference count of the loaded dynamic-link library (DLL). When the reference count reaches zero, the module is unloaded from the address space of the calling process and the handle is no longer valid.</summary>
        /// <param name="libraryHandle">Handle to the loaded DLL module. The LoadLibrary or GetModuleHandle function returns this handle.</param>
        public static void FreeLibrary(IntPtr libraryHandle)
        {
            // A false result from FreeLibrary is turned into a Ca01Exception rather than being
            // returned.
            if (!NativeFreeLibrary(libraryHandle))
            {
                throw new Ca01Exception("Could not free library");
            }
        }


        /// <summary>Retrieves the address of an exported function or variable from the specified dynamic-link library (DLL).</summary>
        /// <param name="libraryHandle">Handle to the DLL module that contains the function or variable.</param>
        /// <param name="name">Function name</param>
        /// <returns>Adress of function</returns>
        private static T GetFunction<T>(IntPtr libraryHandle, string name)
        {
            // The export is looked up again on every call. Nothing is cached, so each call also
            // works with the library handle passed in.
            var functionHandle = NativeGetProcAddress(libraryHandle, name);
            if (functionHandle != IntPtr.Zero)
            {
                // The cast goes through object because a Delegate cannot be cast directly to the
                // unconstrained type parameter T.
                return (T)(object)Marshal.GetDelegateForFunctionPointer(functionHandle, typeof(T));
            }
            // A missing export throws, so callers never receive a null delegate.
            throw new Ca01Exception("Could not find function " + name);
        }



        /// <summary>Loads the specified module into the address space of the calling process.</summary>
        /// <param name="dllPath">Path to the library</param>
        /// <returns>Handle to the loaded dynamic-link library (DLL).</returns>
        public static IntPtr LoadLibrary(string dllPath)
        {
            var result = NativeLoadLibrary(dllPath);
            // LoadLibrary returns 0 when it fails; any other value is the handle the other methods
            // expect.
            if (result == IntPtr.Zero)
            {
                throw new Ca01Exception("Could not load library " + dllPath);
            }
            return result;
        }


        /// <summary>Calls a function in a locked execution environment to avoid parallel call</summary>
        /// <param name="libraryHandle">Handle to the library containing the requested function.</param>
        /// <param name="function">Function to call.</param>
        /// <returns>A data type of T</returns>
        private static T SafeCall<T>(IntPtr libraryHandle, Func<T> function)
        {
            lock (Lock)
            {
                var data = function();
                // This must stay inside the lock and run directly after the call, or the error
                // code could belong to another call.
                var lastError = GetFunction<GetLastErrorDelegate>(libraryHandle, GetLastErrorFunctionName)();

                if (lastError == 0)
                {
                    return data;
                }

                // The text for a known code is appended to the numeric code, so the code still
                // appears in the message.
                if (ErrorTexts.ContainsKey(lastError))
                {
                    throw new Ca01Exception("LastError: " + lastError + " " + ErrorTexts[lastError]);
                }
                throw new Ca01Exception("LastError: " + lastError + " unkown Error");
            }
        }
    }
    // ReSharper restore InconsistentNaming
}
