/*
 * COM interface to one Windows Installer record, exposing only the StringData indexer to read or
 * write a field as a string.
 */
namespace WindowsInstaller
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier, Guid("000C1093-0000-0000-C000-000000000046")]
    public interface Record
    {
        /// <summary>
        /// Data fields are numbered from 1, and field 0 holds the record's format template.
        /// </summary>
        [IndexerName("StringData")]
        string this[[In] int Field] { [DispId(1), MethodImpl(MethodImplOptions.PreserveSig)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1), MethodImpl(MethodImplOptions.PreserveSig)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
