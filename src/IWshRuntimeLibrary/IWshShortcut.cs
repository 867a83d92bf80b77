/*
 * Declares a late-bound COM view of a Windows Script Host shortcut object, so managed code can
 * read and set a shortcut's target, arguments, working directory and icon, then write it out with
 * Save. Each member is reached through IDispatch by the DispId shown, and strings cross as BSTRs.
 * TypeIdentifier marks it as an embedded interop type, which the runtime matches to the COM
 * interface by its Guid.
 */
namespace IWshRuntimeLibrary {
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// DefaultMember names FullName, the property with DispId 0, which IDispatch also treats as the
    /// object's default value.
    /// </summary>
    [ComImport()]
    [DefaultMember("FullName")]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier()]
    public interface IWshShortcut {
        
        /// <summary>
        /// FullName has only a getter, so the shortcut's path can be read here but not changed.
        /// </summary>
        [DispId(0)]
        string FullName {
            // InternalCall accessors have no managed body. Calls go to the underlying COM object.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(1000)]
        string Arguments {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1000)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1000)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(1003)]
        string IconLocation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1003)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1003)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(1005)]
        string TargetPath {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1005)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(1007)]
        string WorkingDirectory {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1007)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1007)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// The setters above only change the object in memory; nothing reaches the shortcut file
        /// until Save is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2001)]
        void Save();
    }
}
