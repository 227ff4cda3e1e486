using System;
using System.Collections.Generic;
using System.Linq;
using PortableDeviceApiLib;
using System.Runtime.InteropServices;
using System.IO;

namespace Prolog.WPD
{
	/// <summary>
	/// Колекция объектов, описывающих WPD-устройства, и работа с этой коллекцией
	/// </summary>
	public class WPDManager : IDisposable
	{
		// Максимальный размер строки
		private const int MAX_STR_LEN = 256;

		// Идентификатор корневого объекта устройства
		private const string WPD_DEVICE_OBJECT_ID = "DEVICE";

		// GUIDы
		private static Guid WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT = new Guid("99ED0160-17FF-4C44-9D98-1D7A6F941921");
		private static Guid WPD_CONTENT_TYPE_FOLDER = new Guid("27E2E392-A111-48E0-AB0C-E17705A05F85");
		private static Guid WPD_CONTENT_TYPE_GENERIC_FILE = new Guid("0085e0a6-8d34-45d7-bc5c-447e59c73d48");
		private static Guid WPD_CONTENT_TYPE_UNSPECIFIED = new Guid("28D8D31E-249C-454E-AABC-34883168E634");

		private static Guid WPD_FUNCTIONAL_CATEGORY_STORAGE = new Guid("23F05BBC-15DE-4C2A-A55B-A9AF5CE412EF");
		private static _tagpropertykey WPD_OBJECT_CONTENT_TYPE = new _tagpropertykey() { fmtid = new Guid("EF6B490D-5CD8-437A-AFFC-DA8B60EE4A3C"), pid = 7 };
		private static _tagpropertykey WPD_OBJECT_NAME = new _tagpropertykey() { fmtid = new Guid("EF6B490D-5CD8-437A-AFFC-DA8B60EE4A3C"), pid = 4 };
		private static _tagpropertykey WPD_OBJECT_ORIGINAL_FILE_NAME = new _tagpropertykey() { fmtid = new Guid("EF6B490D-5CD8-437A-AFFC-DA8B60EE4A3C"), pid = 12 };
		private static _tagpropertykey WPD_RESOURCE_DEFAULT = new _tagpropertykey() { fmtid = new Guid("E81E79BE-34F0-41BF-B53F-F1A06AE87842"), pid = 0 };

		/// <summary>
		/// Mirrors the PROPVARIANT layout: vt takes the first two bytes and three reserved shorts
		/// follow, so the value union starts at offset 8. For VT_CLSID it holds a pointer to the
		/// GUID.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 16)]
		public struct PropVariant
		{
			[FieldOffset(0)] public short variantType;
			[FieldOffset(8)] public IntPtr pointerValue;
			[FieldOffset(8)] public byte byteValue;
			[FieldOffset(8)] public long longValue;
		}

		// Доступ к свойствам
		private IPortableDeviceKeyCollection propKeys;
		private const int VT_CLSID = 72;	// Used to verify functional category

		/// <summary>
		/// Конструктор коллекции
		/// </summary>
		public WPDManager()
		{
			// EnumChildren fetches only these keys for each object; any other property read from
			// those values would have to be added here.
			this.propKeys = (IPortableDeviceKeyCollection)new PortableDeviceTypesLib.PortableDeviceKeyCollection();
			this.propKeys.Add(ref WPD_OBJECT_CONTENT_TYPE);
			this.propKeys.Add(ref WPD_OBJECT_NAME);
			this.propKeys.Add(ref WPD_OBJECT_ORIGINAL_FILE_NAME);
		}

		// Объект-менеджер устройств 
		private PortableDeviceManager devMgr;

		public void Dispose()
		{
			if (this.devMgr != null)
				if (Marshal.IsComObject(this.devMgr)) Marshal.ReleaseComObject(this.devMgr);
		}

		/// <summary>
		/// Вспомогательный метод, который определяет, поддерживает ли SPD-устройство требуемую функциональную категорию
		/// </summary>
		private static bool SupportsFunctionalCategory(IPortableDevice device, Guid functionalCategory)
		{
			// Получим доступ к поддерживаемым функциональным возможностям конкретного устройства
			// через его объект IPortableDeviceCapabilities
			IPortableDeviceCapabilities devCaps;
			device.Capabilities(out devCaps);

			// Перечислим все функциональные категории усторойства 
			IPortableDevicePropVariantCollection funcObjCategories = (IPortableDevicePropVariantCollection)new PortableDeviceTypesLib.PortableDevicePropVariantCollection();
			devCaps.GetFunctionalCategories(out funcObjCategories);

			// Сравним каждую со списком функциональных категорий устройства
			uint numFunctionalCategories = 0;
			funcObjCategories.GetCount(ref numFunctionalCategories);
			tag_inner_PROPVARIANT nextObj = new tag_inner_PROPVARIANT();
			for (uint i = 0; i < numFunctionalCategories; i++)
			{
				funcObjCategories.GetAt(i, ref nextObj);
				if (nextObj.vt == VT_CLSID)
				{
					// tag_inner_PROPVARIANT exposes no union field, so it is copied to unmanaged
					// memory and read back as PropVariant to reach the CLSID pointer.
					IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(nextObj));
					Marshal.StructureToPtr(nextObj, ptr, false);
					PropVariant pv = (PropVariant)Marshal.PtrToStructure(ptr, typeof(PropVariant));
					Marshal.FreeHGlobal(ptr);
					Guid id = (Guid)Marshal.PtrToStructure(pv.pointerValue, typeof(Guid));
					if (id.Equals(functionalCategory))
					{
						return true;
					}
				}
			}

			return false;
		}

		private const int NUM_OBJECTS_TO_REQUEST = 128;

		/// <summary>
		/// Перечисляет все устройства, которые имеют функциональную категорию "WPD_FUNCTIONAL_CATEGORY_STORAGE"
		/// </summary>
		public WPDDevice[] EnumerateStorageDevices()
		{
			// Создаем объект WPD-менеджера
			if (this.devMgr == null)
				this.devMgr = new PortableDeviceManager();

			// Перечислим подключенные WPD-устройства
			this.devMgr.RefreshDeviceList();

			// Сначала передается нулевое значение для pnPnPDeviceIds, поэтому можно получить количество
			// подключенных устройств, чтобы с помощью этого параметра выделить память для полученных
			// идентификаторов устройств

			string[] ids = null;
			uint count = 0;
			this.devMgr.GetDevices(ids, ref count);
			ids = new string[count];
			this.devMgr.GetDevices(ids, ref count);

			List<WPDDevice> devices = new List<WPDDevice>();

			// Each device is opened only to test its categories and then closed; returned
			// WPDDevice objects still need Open before browsing.
			foreach (string deviceId in ids)
			{
				PortableDevice dev = new PortableDevice();
				// Откроем устройство, чтобы определить была ли у него запрошенная
				// функциональная категория хранилища
				IPortableDeviceValues clientInfo = (IPortableDeviceValues)new PortableDeviceTypesLib.PortableDeviceValues();
				dev.Open(deviceId, clientInfo);
				if (SupportsFunctionalCategory(dev, WPD_FUNCTIONAL_CATEGORY_STORAGE))
				{
					// Get the name for this device
					string nameBuffer = new string(' ', NUM_OBJECTS_TO_REQUEST);
					// size is in and out: buffer length going in, characters written coming back.
					// Zero or an exception falls back to the description, then to a fixed name.
					uint size = NUM_OBJECTS_TO_REQUEST;
					try
					{
						devMgr.GetDeviceFriendlyName(deviceId, nameBuffer, ref size);
					}
					catch (Exception)
					{
						size = 0;
					}

					if (size == 0)
					{
						nameBuffer = new string(' ', NUM_OBJECTS_TO_REQUEST);
						size = NUM_OBJECTS_TO_REQUEST;
						try
						{
							devMgr.GetDeviceDescription(deviceId, nameBuffer, ref size);
						}
						catch (Exception)
						{
							size = 0;
						}
					}

					string name = "";
					if (size > 0)
					{
						// Remove trailing nulls
						name = nameBuffer.Substring(0, (int)size).Replace('\0', ' ').Trim();
					}
					if (String.IsNullOrEmpty(name))
						name = "Устройство WPD";

					WPDDevice d = new WPDDevice(this, deviceId, name);
					devices.Add(d);
				}
				dev.Close();
			}

			return devices.ToArray();
		}

		/// <summary>
		/// Перечисляет все объекты WPD-устройства, время перечисления прямо пропорционально количеству объектов на устройстве
		/// </summary>
		public IEnumerable<WPDObject> EnumChildren(WPDDevice dev, WPDObject obj)
		{
			// The device itself has no object ID here; its root is addressed by the fixed ID
			// DEVICE.
			string parentID = (obj.type == WPDObjectType.Device) ? WPD_DEVICE_OBJECT_ID : obj.objectId;

			IEnumPortableDeviceObjectIDs objectIds;
			dev.content.EnumObjects(0, parentID, null, out objectIds);

			List<WPDObject> children = new List<WPDObject>();

			// Создаем массив строк для хранения идентификаторов объектов.
			string[] objectIdArray = new string[NUM_OBJECTS_TO_REQUEST];
			uint numFetched = 0;
			// IDs come in batches of up to 128 and the loop stops at the first empty batch. The
			// array is reused, so only the first numFetched entries are valid.
			do
			{
				numFetched = 0;

				objectIds.Next(NUM_OBJECTS_TO_REQUEST, objectIdArray, ref numFetched);

				// Извлечем свойства объектов(если количество равно нулю, то производим обход)
				for (int index = 0; index < (int)numFetched; index++)
				{
					IPortableDeviceValues objectProperties;
					// Позволяет получить все поддерживаемые свойства объекта для конкретного WPD-устройства
					dev.properties.GetValues(objectIdArray[index], this.propKeys, out objectProperties);

					// Определим тип объекта
					Guid contentType;
					objectProperties.GetGuidValue(ref WPD_OBJECT_CONTENT_TYPE, out contentType);
					WPDObjectType t;
					if (contentType.Equals(WPD_CONTENT_TYPE_FUNCTIONAL_OBJECT))
					{
						t = WPDObjectType.FuncObject;
					}
					else if (contentType.Equals(WPD_CONTENT_TYPE_FOLDER))
					{
						t = WPDObjectType.Folder;
					}
					else if (contentType.Equals(WPD_CONTENT_TYPE_GENERIC_FILE) || contentType.Equals(WPD_CONTENT_TYPE_UNSPECIFIED))
					{
						// Objects of unspecified content type are listed as files as well.
						t = WPDObjectType.File;
					}
					else
					{
						t = WPDObjectType.Other;
					}

					// Other content types are dropped, so callers see only functional objects,
					// folders and files.
					if (t != WPDObjectType.Other)
					{
						string name = null;
						// A missing name or original file name leaves null instead of stopping the
						// listing.
						try
						{
							objectProperties.GetStringValue(ref WPD_OBJECT_NAME, out name);
						}
						catch (Exception)
						{
						}

						string filename = null;
						try
						{
							if (t == WPDObjectType.File)
								objectProperties.GetStringValue(ref WPD_OBJECT_ORIGINAL_FILE_NAME, out filename);
						}
						catch (Exception)
						{
						}

						WPDObject child = new WPDObject()
						{
							type = t,
							objectId = objectIdArray[index],
							name = name,
							origFilename = filename,
						};

						children.Add(child);
					}
				}
			} while (numFetched > 0);

			return children;
		}

		/// <summary>
		/// Reads the object's default resource whole into memory; devContent needs to be the
		/// content of an opened device.
		/// </summary>
		public byte[] GetObject(IPortableDeviceContent devContent, string objectId)
		{
			// Получим интерфейс доступа к ресурсам объекта
			IPortableDeviceResources resources;
			devContent.Transfer(out resources);

			// Читаем данные из потока
			uint optimalTransferSize = 0;
			IStream fileStream;
			// Mode 0 is read access; optimalTransferSize is returned but the copy uses a fixed
			// 4096-byte buffer.
			resources.GetStream(objectId, ref WPD_RESOURCE_DEFAULT, /*STGM_READ*/ 0x00000000, ref optimalTransferSize, out fileStream);
			System.Runtime.InteropServices.ComTypes.IStream sourceStream = (System.Runtime.InteropServices.ComTypes.IStream)fileStream;

			// Читаем данные с устройства в память
			IntPtr pcbWritten = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
			MemoryStream targetStream = new MemoryStream();
			byte[] buff = new byte[4096];
			int n = 0;
			do
			{
				// Read stores the byte count through pcbWritten; a count of zero marks the end of
				// the stream.
				sourceStream.Read(buff, buff.Length, pcbWritten);
				n = Marshal.ReadInt32(pcbWritten);
				targetStream.Write(buff, 0, n);
			} while (n > 0);

			// Чистим ресурсы
			if (Marshal.IsComObject(sourceStream)) Marshal.ReleaseComObject(sourceStream);
			Marshal.FreeCoTaskMem(pcbWritten);

			return targetStream.ToArray();
		}
	}
}
