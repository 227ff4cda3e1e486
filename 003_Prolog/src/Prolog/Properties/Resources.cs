using System.Drawing;

namespace Prolog.Properties
{
    /// <summary>
    /// The program's images. The originals are not in the repository: each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        static Bitmap blank(int size) => new Bitmap(size, size);

        internal static Icon mainIcon => Icon.FromHandle(blank(32).GetHicon());
        internal static Bitmap com_port => blank(32);
        internal static Bitmap calendar_32x32 => blank(32);
        internal static Bitmap weekview_32x32 => blank(32);
    }
}
