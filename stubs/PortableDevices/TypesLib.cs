// Stands in for the Windows Portable Devices type library (PortableDeviceTypesLib): the key,
// value and PROPVARIANT collections, kept in managed memory.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PortableDeviceApiLib;

namespace PortableDeviceTypesLib
{
	public class PortableDeviceKeyCollection : IPortableDeviceKeyCollection
	{
		internal readonly List<_tagpropertykey> Keys = new List<_tagpropertykey>();

		public void Add(ref _tagpropertykey key)
		{
			Keys.Add(key);
		}
	}

	public class PortableDeviceValues : IPortableDeviceValues
	{
		private readonly Dictionary<Tuple<Guid, uint>, object> values = new Dictionary<Tuple<Guid, uint>, object>();

		internal void Set(_tagpropertykey key, object value)
		{
			values[Tuple.Create(key.fmtid, key.pid)] = value;
		}

		private object get(_tagpropertykey key)
		{
			object v;
			if (!values.TryGetValue(Tuple.Create(key.fmtid, key.pid), out v))
				throw new KeyNotFoundException("нет свойства " + key.fmtid + "/" + key.pid);
			return v;
		}

		public void GetStringValue(ref _tagpropertykey key, out string pValue)
		{
			pValue = (string)get(key);
		}

		public void GetGuidValue(ref _tagpropertykey key, out Guid pValue)
		{
			pValue = (Guid)get(key);
		}
	}

	/// <summary>
	/// GUID values (VT_CLSID), each pointing to its copy in unmanaged memory, held as long as
	/// the collection is.
	/// </summary>
	public class PortableDevicePropVariantCollection : IPortableDevicePropVariantCollection
	{
		private const ushort VT_CLSID = 72;
		private readonly List<IntPtr> guids = new List<IntPtr>();

		internal void AddGuid(Guid g)
		{
			var p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
			Marshal.StructureToPtr(g, p, false);
			guids.Add(p);
		}

		~PortableDevicePropVariantCollection()
		{
			foreach (var p in guids)
				Marshal.FreeHGlobal(p);
		}

		public void GetCount(ref uint pcElems)
		{
			pcElems = (uint)guids.Count;
		}

		public void GetAt(uint dwIndex, ref tag_inner_PROPVARIANT pValue)
		{
			pValue.vt = VT_CLSID;
			pValue.__MIDL____MIDL_itf_PortableDeviceApi_0001_00000001.puuid = guids[(int)dwIndex];
		}
	}
}
