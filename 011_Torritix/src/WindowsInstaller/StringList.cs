/*
 * COM collection of strings, such as Installer.Products, that foreach can walk. GetEnumerator maps
 * to DispId -4, the standard IDispatch enumerator member. The custom marshaler turns the returned
 * COM IEnumVARIANT into a .NET IEnumerator.
 */
namespace WindowsInstaller
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    [ComImport, DefaultMember("Item"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier, Guid("000C1095-0000-0000-C000-000000000046")]
    public interface StringList : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.PreserveSig)]
        new IEnumerator GetEnumerator();
    }
}
