using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace IWshRuntimeLibrary
{
    /// <summary>
    /// COM import of the shell shortcut interface; dispatch ids and BSTR marshalling must match the
    /// COM type, so members cannot be renamed or reordered freely.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), System.Reflection.DefaultMemberAttribute("FullName")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut
    {
        //	<summary>Called (by a WSH script) to save a shortcut object (that exists in memory only) to a permanent file.</summary>
                
        [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(2001)]
        void Save();

        //	<summary>Returns/sets the command-line arguments associated with the shortcut object.</summary>
     
        [DispId(1000)]
        string Arguments { [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(1000)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(1000)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
        
        //	<summary>Returns the fully qualified file name to the called WSH script</summary>
  
        [DispId(0)]
        string FullName { [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.BStr)] get; }
        
        //	<summary>Returns/sets the filename of the shortcut's target.</summary>

        [DispId(1005)]
        string TargetPath { [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(1005)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImplAttribute(MethodImplOptions.InternalCall), DispId(1005)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
