/*
 * COM interface to a query opened by Database.OpenView: call Execute first, with an optional
 * parameter record, then call Fetch once for each result row.
 */
namespace WindowsInstaller
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("000C109C-0000-0000-C000-000000000046")]
    public interface View
    {
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(1)]
        void Execute([In, MarshalAs(UnmanagedType.Interface)] Record Params = null);
        /// <summary>
        /// Returns null once no rows remain, which is how a fetch loop ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Record Fetch();
    }
}
