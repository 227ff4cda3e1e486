using System;

namespace Galsanor.Utils
{
	/// <summary>
	/// Marks a property as shown only while another property of the object has the given value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class DynamicPropertyFilterAttribute : Attribute
	{
		public string PropertyName { get; private set; }
		public string ShowOn { get; private set; }

		public DynamicPropertyFilterAttribute(string propertyName, string value)
		{
			PropertyName = propertyName;
			ShowOn = value;
		}
	}
}
