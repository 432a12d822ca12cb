/*
 * COM interface to the Windows Installer automation object, called through IDispatch by DispId. It
 * looks up a product property by product code and attribute name, opens a database file in a given
 * mode, and lists installed product codes.
 */
namespace WindowsInstaller
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier, Guid("000C1090-0000-0000-C000-000000000046")]
    public interface Installer
    {
        [IndexerName("ProductInfo")]
        string this[[In, MarshalAs(UnmanagedType.BStr)] string Product, [In, MarshalAs(UnmanagedType.BStr)] string Attribute] { [MethodImpl(MethodImplOptions.PreserveSig), DispId(18)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Database OpenDatabase([In, MarshalAs(UnmanagedType.BStr)] string DatabasePath, [In, MarshalAs(UnmanagedType.Struct)] object OpenMode);
        StringList Products {
            [MethodImpl(MethodImplOptions.PreserveSig), DispId(0x23)] [return: MarshalAs(UnmanagedType.Interface)] get;
        }
    }
}
