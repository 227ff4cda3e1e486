/*
 * Subclass that passes a property name and value straight to DynamicPropertyFilterAttribute and
 * adds no behavior of its own.
 */
namespace Galsanor.Utils
{
    public class DynamicPropertyFilter2Attribute : DynamicPropertyFilterAttribute
    {
        public DynamicPropertyFilter2Attribute(string propertyName, string value) : base(propertyName, value)
        {
        }

    }
}
