/*
 * Five kinds of portable-device object; Device, listed first, is the default zero value.
 */
using Galsanor;
using PortableDeviceApiLib;
using System.Windows.Forms;

namespace Prolog.WPD
{
    public enum WPDObjectType
    {
        Device,
        FuncObject,
        Folder,
        File,
        Other
    }
}
