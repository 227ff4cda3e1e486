using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Ads90StandIn;
using Galsanor.ADS;
using Xunit;

namespace Prolog.Tests
{
    public class AdsLinkTests
    {
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);

        [Fact]
        public void DirectoryAndFileComeFromAds90()
        {
            Assert.True((Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains("ioctl-shim"),
                "SerialPort needs the pty ioctl shim: run through ./test.sh, which builds it with gcc and preloads it");
            var dev = new Ads90();
            dev.Files.AddRange(Ads90StandIn.Program.MakeFiles(DateTime.Now));
            // Mono's FileStream takes only a descriptor it opened itself, and its handle is that descriptor
            using (var master = new FileStream("/dev/ptmx", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
            {
                var fd = (int)master.SafeFileHandle.DangerousGetHandle();
                Assert.True(grantpt(fd) == 0 && unlockpt(fd) == 0, "pty: errno " + Marshal.GetLastWin32Error());
                // the master's reads fail once the port is closed, which ends Serve
                new Thread(() => { try { dev.Serve(master); } catch (Exception) { } }) { IsBackground = true }.Start();
                using (var link = new AdsLink(Marshal.PtrToStringAnsi(ptsname(fd)), CancellationToken.None, (s, op, p) => { }))
                {
                    link.Handshake();
                    link.ReceiveDirectory();
                    var entries = Enumerable.Range(0, link.FileCount).Select(i => link[i]).ToList();
                    Assert.Equal(new[] { "Д001.AL", "Д001.MH", "Д002.AL", "Д002.MHp", "Д003.AL", "Д003.MH", "Д004.AL", "Д004.MH", "Д005.AL", "Д005.MH" },
                        entries.Select(x => x.Name));
                    Assert.Equal(dev.Files.Select(x => x.Data.Length), entries.Select(x => x.End - x.Start));

                    var packed = entries[3];
                    link.DownloadFile(packed);
                    Assert.Equal(dev.Files[3].Data, packed.Data);
                }
            }
        }
    }
}
