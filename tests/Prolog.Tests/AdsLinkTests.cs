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

        /// <summary>
        /// Serves dev on a pty and hands the program's link on the other end to use.
        /// </summary>
        private static void withLink(Ads90 dev, Action<AdsLink> use)
        {
            Assert.True((Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains("ioctl-shim"),
                "SerialPort needs the pty ioctl shim: run through ./test.sh, which builds it with gcc and preloads it");
            // Mono's FileStream takes only a descriptor it opened itself, and its handle is that descriptor
            using (var master = new FileStream("/dev/ptmx", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
            {
                var fd = (int)master.SafeFileHandle.DangerousGetHandle();
                // grantpt and unlockpt must both succeed before the slave named by ptsname can be
                // opened. SetLastError makes GetLastWin32Error return the errno of the failed
                // call.
                Assert.True(grantpt(fd) == 0 && unlockpt(fd) == 0, "pty: errno " + Marshal.GetLastWin32Error());
                // the master's reads fail once the port is closed, which ends Serve
                new Thread(() => { try { dev.Serve(master); } catch (Exception) { } }) { IsBackground = true }.Start();
                using (var link = new AdsLink(Marshal.PtrToStringAnsi(ptsname(fd)), CancellationToken.None, (s, op, p) => { }))
                    use(link);
            }
        }

        [Fact]
        public void DirectoryAndFileComeFromAds90()
        {
            var dev = new Ads90();
            dev.Files.AddRange(Ads90StandIn.Program.MakeFiles(DateTime.Now));
            withLink(dev, link =>
                {
                    link.Handshake();
                    link.ReceiveDirectory();
                    var entries = Enumerable.Range(0, link.FileCount).Select(i => link[i]).ToList();
                    // MakeFiles packs only meter 1's MH file, which becomes the fourth entry and
                    // gets the "p" suffix.
                    Assert.Equal(new[] { "Д001.AL", "Д001.MH", "Д002.AL", "Д002.MHp", "Д003.AL", "Д003.MH", "Д004.AL", "Д004.MH", "Д005.AL", "Д005.MH" },
                        entries.Select(x => x.Name));
                    // The directory gives each file running 3-byte offsets, so End minus Start
                    // gives back each stored length.
                    Assert.Equal(dev.Files.Select(x => x.Data.Length), entries.Select(x => x.End - x.Start));

                    var packed = entries[3];
                    link.DownloadFile(packed);
                    // The downloaded bytes are compared with the gzip bytes as stored, not with
                    // unpacked content.
                    Assert.Equal(dev.Files[3].Data, packed.Data);
                });
        }

        [Fact]
        public void FullDirectoryAndFileOverASlowLine()
        {
            // every directory slot holds a file, and each reply's header arrives a byte at a time
            var dev = new Ads90 { ByteWiseHeader = true };
            // Thirty-two files fill every directory slot, so no erased padding follows them.
            // Lengths run from 301 to 332, so no two files have the same size.
            dev.Files.AddRange(Enumerable.Range(1, 32).Select(i => new Ads90.StoredFile { Name = i.ToString("000"), Ext = "AL",
                Data = Enumerable.Range(0, 300 + i).Select(x => (byte)x).ToArray() }));
            withLink(dev, link =>
                {
                    link.Handshake();
                    link.ReceiveDirectory();
                    Assert.Equal(32, link.FileCount);
                    // The last End is the total of all lengths, 9600 + 528 = 10128.
                    Assert.Equal(dev.Files.Sum(x => x.Data.Length), link[31].End);
                    link.DownloadFile(link[31]);
                    Assert.Equal(dev.Files[31].Data, link[31].Data);
                });
        }

        [Fact]
        public void ErrorReplyFailsTheDownload()
        {
            var dev = new Ads90();
            dev.Files.Add(new Ads90.StoredFile { Name = "Д001", Ext = "AL", Data = new byte[10] });
            withLink(dev, link =>
                {
                    link.Handshake();
                    // the stand-in answers a request for a file it does not hold with error code 1
                    var missing = new AdsDirEntry { Index = 5 };
                    Assert.Contains("код ошибки 1", Assert.ThrowsAny<Exception>(() => link.DownloadFile(missing)).Message);
                    // A failed download leaves the entry's Data unset.
                    Assert.Null(missing.Data);
                });
        }
    }
}
