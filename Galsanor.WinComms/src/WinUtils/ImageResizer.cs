using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Galsanor.WinUtils
{
	public static class ImageResizer
	{
		/// <summary>
		/// A copy of src scaled to fit max; with keepAspect the proportions are kept.
		/// </summary>
		public static Image Resize(Image src, Size max, bool keepAspect)
		{
			var size = max;
			if (keepAspect)
			{
				var k = Math.Min((double)max.Width / src.Width, (double)max.Height / src.Height);
				size = new Size(Math.Max(1, (int)(src.Width * k)), Math.Max(1, (int)(src.Height * k)));
			}
			var bmp = new Bitmap(size.Width, size.Height);
			using (var g = Graphics.FromImage(bmp))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(src, 0, 0, size.Width, size.Height);
			}
			return bmp;
		}
	}
}
