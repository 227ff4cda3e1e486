/*
 * Interop property key: a format GUID, then a numeric id, packed on 4-byte boundaries.
 */
namespace PortableDeviceApiLib {
	using System.Runtime.InteropServices;

	[ StructLayout( LayoutKind.Sequential, Pack=4 ) ]
	public struct _tagpropertykey {
		public System.Guid fmtid;
		public uint pid;
	}
}
