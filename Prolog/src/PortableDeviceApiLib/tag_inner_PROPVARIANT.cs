/*
 * Sequential interop layout with 8-byte packing: a 16-bit field, two reserved bytes and a reserved
 * 32-bit field, followed by a nested value struct.
 */
namespace PortableDeviceApiLib {
	using System.Runtime.InteropServices;

	[ StructLayout( LayoutKind.Sequential, Pack=8 ) ]
	public struct tag_inner_PROPVARIANT {
		public ushort vt;
		public byte wReserved1;
		public byte wReserved2;
		public uint wReserved3;
		public __MIDL___MIDL_itf_PortableDeviceApi_0001_0000_0001 __MIDL____MIDL_itf_PortableDeviceApi_0001_00000001;
	}
}
