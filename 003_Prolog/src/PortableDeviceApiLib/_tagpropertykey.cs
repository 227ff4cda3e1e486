namespace PortableDeviceApiLib {
	using System.Runtime.InteropServices;

	/// <summary>
	/// Sequential layout with Pack=4 fixes the marshaled shape; keep field order.
	/// </summary>
	[ StructLayout( LayoutKind.Sequential, Pack=4 ) ]
	[TypeIdentifier( "1f001332-1a57-4934-be31-affc99f4ee0a", "PortableDeviceApiLib._tagpropertykey" )]
	public struct _tagpropertykey {
		public System.Guid fmtid;
		public uint pid;
	}
}
