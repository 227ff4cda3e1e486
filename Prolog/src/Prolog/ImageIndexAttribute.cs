/*
 * Attribute that attaches an integer image index to a field or property, read back through
 * ImageIndex.
 */
using System;

namespace Prolog
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ImageIndexAttribute : Attribute
    {
        public readonly int ImageIndex;
        public ImageIndexAttribute(int imageIndex)
        {
            this.ImageIndex = imageIndex;
        }
    }
}
