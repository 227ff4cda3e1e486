using System.Drawing;

namespace Prolog.Properties
{
    /// <summary>
    /// The program's images. The originals are not in the repository: each is a blank placeholder,
    /// a plain grey square like those in the forms' .resx files, so that a button without caption can be seen.
    /// </summary>
    internal static class Resources
    {
        static Bitmap blank(int size)
        {
            var b = new Bitmap(size, size);
            using (var g = Graphics.FromImage(b))
                g.Clear(Color.Gray);
            return b;
        }

        internal static Icon mainIcon => Icon.FromHandle(blank(32).GetHicon());
        internal static Bitmap com_port => blank(32);
        internal static Bitmap calendar_32x32 => blank(32);
        internal static Bitmap weekview_32x32 => blank(32);
    }
}
