// Stands in for the rest of the Windows Portable Devices interop (PortableDeviceApiLib): the
// PROPVARIANT value union and the stream interface the resources hand out.
using System;
using System.Runtime.InteropServices;

namespace PortableDeviceApiLib
{
	[StructLayout(LayoutKind.Explicit, Size = 8)]
	public struct __MIDL___MIDL_itf_PortableDeviceApi_0001_0000_0001
	{
		[FieldOffset(0)] public IntPtr puuid;
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000C-0000-0000-C000-000000000046")]
	public interface IStream
	{
	}
}
