/*
 * Late-bound COM interface to an open Windows Installer database, exposing only OpenView, which
 * takes an SQL query string and returns a View.
 */
namespace WindowsInstaller
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("000C109D-0000-0000-C000-000000000046")]
    public interface Database
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(3)]
        View OpenView([In, MarshalAs(UnmanagedType.BStr)] string Sql);
    }
}
