using PortableDeviceApiLib;

namespace Prolog.WPD
{
	/// <summary>
	/// Entry of a device tree from EnumChildren; name and origFilename may be null, and
	/// origFilename is read only for files.
	/// </summary>
	public class WPDObject
	{
		public WPDObjectType type;
		public string objectId;
		public string name;
		public string origFilename;
	}

	/// <summary>
	/// Описывает устройство WPD
	/// </summary>
	public class WPDDevice
	{
		// Менеджер, перечисливший это устройство
		public readonly WPDManager owner;

		// Уникальной строковой идентификатор для связи с устройством
		public readonly string devId;

		// Имя устройства, полученное при перечислении
		public readonly string name;

		// Объект СОМ-устройства
		public PortableDevice dev;

		// Объект СОМ - контент свойств устройства
		public IPortableDeviceProperties properties;

		// Объект СОМ - контент устройства
		public IPortableDeviceContent content;

		public WPDDevice(WPDManager owner, string devId, string name)
		{
			this.owner = owner;
			this.devId = devId;
			this.name = name;
		}

		/// <summary>
		/// Sets content and properties, which EnumChildren relies on, so it must run before
		/// browsing.
		/// </summary>
		internal void Open()
		{
			IPortableDeviceValues clientInfo = (IPortableDeviceValues)new PortableDeviceTypesLib.PortableDeviceValues();
			dev = new PortableDevice();
			dev.Open(this.devId, clientInfo);

			// Получим доступ к контенту устройства
			dev.Content(out content);

			// Запросим доступ к свойствам устройства 
			content.Properties(out properties);
		}
	}
}
