// Stands in for the Windows Portable Devices service (PortableDeviceManager, PortableDevice): the
// folder named by the environment variable PROLOG_WPD_FOLDER is shown as one storage device
// whose objects are the folder's subfolders and files; without it there are no devices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using PortableDeviceTypesLib;

namespace PortableDeviceApiLib
{
	public class PortableDeviceManager
	{
		private string[] devices = new string[0];

		public void RefreshDeviceList()
		{
			var dir = Environment.GetEnvironmentVariable("PROLOG_WPD_FOLDER");
			devices = string.IsNullOrEmpty(dir) || !Directory.Exists(dir) ? new string[0] : new[] { Path.GetFullPath(dir) };
		}

		/// <summary>
		/// The device IDs (the folders' paths); with ids null only their count.
		/// </summary>
		public void GetDevices(string[] ids, ref uint count)
		{
			if (ids != null)
				Array.Copy(devices, ids, Math.Min(ids.Length, devices.Length));
			count = (uint)devices.Length;
		}

		/// <summary>
		/// Writes the folder's name into the caller's buffer string, as COM marshalling of the
		/// string buffer does; size is the buffer length in and the name's length out.
		/// </summary>
		public unsafe void GetDeviceFriendlyName(string id, string buffer, ref uint size)
		{
			var name = Path.GetFileName(id.TrimEnd(Path.DirectorySeparatorChar));
			// Unlike WPD, which given a null buffer reports in size the length needed with the
			// terminating null, this stub needs a buffer and gives back only the copied length.
			var n = Math.Min(name.Length, Math.Min((int)size, buffer.Length));
			fixed (char* p = buffer)
				for (int i = 0; i < n; i++)
					p[i] = name[i];
			size = (uint)n;
		}

		public void GetDeviceDescription(string id, string buffer, ref uint size)
		{
			// Gives the folder's name again, where WPD returns the device's own description.
			GetDeviceFriendlyName(id, buffer, ref size);
		}
	}

	public class PortableDevice : IPortableDevice
	{
		internal static readonly Guid FUNCTIONAL_CATEGORY_STORAGE = new Guid("23F05BBC-15DE-4C2A-A55B-A9AF5CE412EF");
		private FolderContent content;

		public void Open(string pszPnPDeviceID, IPortableDeviceValues pClientInfo)
		{
			// A missing device raises an IOException here, where the WPD interop raises a
			// COMException carrying the error HRESULT.
			if (!Directory.Exists(pszPnPDeviceID))
				throw new IOException("устройство не найдено: " + pszPnPDeviceID);
			content = new FolderContent(pszPnPDeviceID);
		}

		public void Content(out IPortableDeviceContent ppContent)
		{
			ppContent = content;
		}

		public void Capabilities(out IPortableDeviceCapabilities ppCapabilities)
		{
			ppCapabilities = new StorageCapabilities();
		}

		public void Close()
		{
			content = null;
		}

		private class StorageCapabilities : IPortableDeviceCapabilities
		{
			public void GetFunctionalCategories(out IPortableDevicePropVariantCollection ppCategories)
			{
				var c = new PortableDevicePropVariantCollection();
				c.AddGuid(FUNCTIONAL_CATEGORY_STORAGE);
				ppCategories = c;
			}
		}
	}

	/// <summary>
	/// Objects: "DEVICE" (the root), its one storage object "STORAGE", and below it the folder's
	/// entries, whose IDs are their paths relative to the folder.
	/// </summary>
	internal class FolderContent : IPortableDeviceContent, IPortableDeviceProperties, IPortableDeviceResources
	{
		private const string STORAGE_ID = "STORAGE";
		private static readonly Guid FUNCTIONAL_OBJECT = new Guid("99ED0160-17FF-4C44-9D98-1D7A6F941921");
		private static readonly Guid FOLDER = new Guid("27E2E392-A111-48E0-AB0C-E17705A05F85");
		private static readonly Guid GENERIC_FILE = new Guid("0085e0a6-8d34-45d7-bc5c-447e59c73d48");
		private static readonly Guid OBJECT_PROPS = new Guid("EF6B490D-5CD8-437A-AFFC-DA8B60EE4A3C");
		private const uint PID_NAME = 4, PID_CONTENT_TYPE = 7, PID_ORIGINAL_FILE_NAME = 12;

		private readonly string root;

		internal FolderContent(string root)
		{
			this.root = root;
		}

		private string pathOf(string objectId)
		{
			return objectId == STORAGE_ID ? root : Path.Combine(root, objectId);
		}

		public void EnumObjects(uint dwFlags, string pszParentObjectID, IPortableDeviceValues pFilter, out IEnumPortableDeviceObjectIDs ppenum)
		{
			IEnumerable<string> ids;
			if (pszParentObjectID == "DEVICE")
				ids = new[] { STORAGE_ID };
			else
			{
				var dir = pathOf(pszParentObjectID);
				ids = Directory.GetDirectories(dir).Concat(Directory.GetFiles(dir)).OrderBy(x => x)
					.Select(x => x.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar));
			}
			ppenum = new ObjectIDs(ids);
		}

		public void Properties(out IPortableDeviceProperties ppProperties)
		{
			ppProperties = this;
		}

		public void Transfer(out IPortableDeviceResources ppResources)
		{
			ppResources = this;
		}

		public void GetValues(string pszObjectID, IPortableDeviceKeyCollection pKeys, out IPortableDeviceValues ppValues)
		{
			var path = pathOf(pszObjectID);
			var isFile = File.Exists(path);
			var values = new PortableDeviceValues();
			foreach (var key in ((PortableDeviceKeyCollection)pKeys).Keys.Where(x => x.fmtid == OBJECT_PROPS))
				if (key.pid == PID_CONTENT_TYPE)
					values.Set(key, pszObjectID == STORAGE_ID ? FUNCTIONAL_OBJECT : isFile ? GENERIC_FILE : FOLDER);
				else if (key.pid == PID_NAME)
					values.Set(key, pszObjectID == STORAGE_ID ? Path.GetFileName(root) : Path.GetFileName(path));
				else if (key.pid == PID_ORIGINAL_FILE_NAME && isFile)
					values.Set(key, Path.GetFileName(path));
			ppValues = values;
		}

		public void GetStream(string pszObjectID, ref _tagpropertykey key, uint dwMode, ref uint pdwOptimalBufferSize, out IStream ppStream)
		{
			pdwOptimalBufferSize = 4096;
			// The key and dwMode are ignored and the file is always opened for reading, while WPD
			// can also open a resource for writing.
			ppStream = new FileIStream(File.OpenRead(pathOf(pszObjectID)));
		}

		private class ObjectIDs : IEnumPortableDeviceObjectIDs
		{
			private readonly Queue<string> ids;

			internal ObjectIDs(IEnumerable<string> ids)
			{
				this.ids = new Queue<string>(ids);
			}

			public void Next(uint cObjects, string[] pObjIDs, ref uint pcFetched)
			{
				pcFetched = 0;
				while (pcFetched < cObjects && ids.Count > 0)
					pObjIDs[pcFetched++] = ids.Dequeue();
			}
		}
	}

	/// <summary>
	/// A read-only file stream as the COM IStream the caller reads it through.
	/// </summary>
	internal class FileIStream : IStream, System.Runtime.InteropServices.ComTypes.IStream
	{
		private readonly Stream s;

		internal FileIStream(Stream s)
		{
			this.s = s;
		}

		public void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			var n = s.Read(pv, 0, cb);
			// The file is closed after the first empty read, so a further Read throws, where a COM
			// IStream keeps reporting zero bytes.
			if (n == 0)
				s.Dispose();
			if (pcbRead != IntPtr.Zero)
				System.Runtime.InteropServices.Marshal.WriteInt32(pcbRead, n);
		}

		public void Write(byte[] pv, int cb, IntPtr pcbWritten) { throw new NotSupportedException(); }
		public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) { throw new NotSupportedException(); }
		public void SetSize(long libNewSize) { throw new NotSupportedException(); }
		public void CopyTo(System.Runtime.InteropServices.ComTypes.IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
		public void Commit(int grfCommitFlags) { throw new NotSupportedException(); }
		public void Revert() { throw new NotSupportedException(); }
		public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
		public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
		public void Stat(out STATSTG pstatstg, int grfStatFlag) { throw new NotSupportedException(); }
		public void Clone(out System.Runtime.InteropServices.ComTypes.IStream ppstm) { throw new NotSupportedException(); }
	}
}
