using System;
using System.ComponentModel;

namespace Galsanor.Utils
{
	public static class EnumExtensions
	{
		/// <summary>
		/// The [Description] text of an enum member, or its name when it has none.
		/// </summary>
		public static string GetDescription(this Enum value)
		{
			var name = value.ToString();
			var fi = value.GetType().GetField(name);
			var attrs = fi == null ? null : (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
			return attrs != null && attrs.Length > 0 ? attrs[0].Description : name;
		}
	}
}
