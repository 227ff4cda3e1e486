/*
 * Declares, for COM interop, the portable-device interfaces this program calls: opening a device,
 * enumerating its content objects, reading their properties, listing functional categories and
 * opening resource streams. IPortableDevice hands out the content and capabilities interfaces.
 * IPortableDeviceContent in turn hands out the enumerator, property and resource interfaces.
 * IPortableDeviceKeyCollection carries the property keys requested, and IPortableDeviceValues
 * carries the values returned.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PortableDeviceApiLib
{
    /// <summary>
    /// Each declaration is the COM interface of that GUID, so the GUIDs must stay unchanged. They are
    /// built once, with the classes that implement them (stubs/PortableDevices), since Mono has no
    /// type equivalence between local copies.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6848F6F2-3155-4F86-B6F5-263EEEAB3143")]
    public interface IPortableDeviceValues
    {
        /// <summary>
        /// InternalCall marks each method as having no managed body, so calls go through the COM
        /// interface; for an IUnknown-based interface the declaration order sets the slot each call
        /// uses, so members must not be reordered.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetStringValue([In] ref _tagpropertykey key, [MarshalAs(UnmanagedType.LPWStr)] out string pValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetGuidValue([In] ref _tagpropertykey key, out Guid pValue);
    }
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FD8878AC-D841-4D17-891C-E6829CDB6934")]
    public interface IPortableDeviceResources
    {
        /// <summary>
        /// pdwOptimalBufferSize is marked both In and Out, so the caller's value is passed in and
        /// may be overwritten; the opened stream comes back in ppStream.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetStream([In, MarshalAs(UnmanagedType.LPWStr)] string pszObjectID, [In] ref _tagpropertykey key, [In] uint dwMode, [In, Out] ref uint pdwOptimalBufferSize, [MarshalAs(UnmanagedType.Interface)] out IStream ppStream);
    }
    [ComImport, Guid("6A96ED84-7C73-4480-9938-BF5AF477D426"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPortableDeviceContent
    {
        /// <summary>
        /// Returns in ppenum an enumerator over the object IDs under pszParentObjectID, which
        /// IEnumPortableDeviceObjectIDs.Next then reads out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumObjects([In] uint dwFlags, [In, MarshalAs(UnmanagedType.LPWStr)] string pszParentObjectID,
            [In, MarshalAs(UnmanagedType.Interface)] IPortableDeviceValues pFilter, [MarshalAs(UnmanagedType.Interface)] out IEnumPortableDeviceObjectIDs ppenum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Properties([MarshalAs(UnmanagedType.Interface)] out IPortableDeviceProperties ppProperties);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Transfer([MarshalAs(UnmanagedType.Interface)] out IPortableDeviceResources ppResources);
    }
    [Guid("7F6D695C-03DF-4439-A809-59266BEEE3A6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IPortableDeviceProperties
    {
        /// <summary>
        /// pKeys selects which properties of pszObjectID to read; the results come back in ppValues
        /// and are read through GetStringValue and GetGuidValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetValues([In, MarshalAs(UnmanagedType.LPWStr)] string pszObjectID,
            [In, MarshalAs(UnmanagedType.Interface)] IPortableDeviceKeyCollection pKeys, [MarshalAs(UnmanagedType.Interface)] out IPortableDeviceValues ppValues);
    }
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("10ECE955-CF41-4728-BFA0-41EEDF1BBF19")]
    public interface IEnumPortableDeviceObjectIDs
    {
        /// <summary>
        /// The caller supplies pObjIDs with room for at least cObjects strings; Out on the array
        /// copies the filled entries back, and pcFetched receives how many were filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Next([In] uint cObjects, [Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] pObjIDs, [In, Out] ref uint pcFetched);
    }
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("625E2DF8-6392-4CF0-9AD1-3CFA5F17775C"), ComImport]
    public interface IPortableDevice
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Open([In, MarshalAs(UnmanagedType.LPWStr)] string pszPnPDeviceID, [In, MarshalAs(UnmanagedType.Interface)] IPortableDeviceValues pClientInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Content([MarshalAs(UnmanagedType.Interface)] out IPortableDeviceContent ppContent);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Capabilities([MarshalAs(UnmanagedType.Interface)] out IPortableDeviceCapabilities ppCapabilities);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close();
    }
    [Guid("2C8C6DBF-E3DC-4061-BECC-8542E810D126"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IPortableDeviceCapabilities
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetFunctionalCategories([MarshalAs(UnmanagedType.Interface)] out IPortableDevicePropVariantCollection ppCategories);
    }
    [ComImport, Guid("89B2E422-4F1B-4316-BCEF-A44AFEA83EB3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPortableDevicePropVariantCollection
    {
        /// <summary>
        /// GetCount and GetAt work together: read the count first, then fetch indices 0 through
        /// count minus 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCount([In] ref uint pcElems);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetAt([In] uint dwIndex, [In] ref tag_inner_PROPVARIANT pValue);
    }
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("DADA2357-E0AD-492E-98DB-DD61C53BA353")]
    public interface IPortableDeviceKeyCollection
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([In] ref _tagpropertykey key);
    }
}
