/*
 * Checks that IdleReasonFileWatcher reads the reasons file when it is built and again after each
 * write, counting the reads in ActiveVersion, and that one write is read only once.
 */
using System;
using System.IO;
using System.Threading;
using Fenvovan.LORRERIX.DataAcquiring.FileWatchers;
using Lorrerix.Tests.DataAcquiring;
using Xunit;

namespace Lorrerix.Tests.WelraTo
{
    /// <summary>
    /// The idle reasons at the service's fixed path (on Linux one file name in the working directory).
    /// </summary>
    [Collection("PLC")]
    public class IdleReasonLookupTests
    {
        private const string File = @"C:\Fenvovan\Hmi\Web\cfg\GlobalReporterIdleReasons.xml";

        [Fact]
        public void TextsFollowEachWriteOfTheFile()
        {
            var current = Directory.GetCurrentDirectory();
            // A fresh temp folder becomes the working directory so the relative file name lands
            // there; the finally restores the old one.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lorrerix-" + Guid.NewGuid().ToString("N"))).FullName);
            try
            {
                System.IO.File.WriteAllText(File, "<global-reporter-idle-reasons><reason id=\"3\">waiting for material</reason></global-reporter-idle-reasons>");
                using (var lookup = new IdleReasonFileWatcher(new ListLogger(), @"C:\Fenvovan\Hmi\Web\cfg\", "GlobalReporterIdleReasons.xml"))
                {
                    Assert.Equal(1, lookup.ActiveVersion);
                    Assert.Equal("waiting for material", lookup.GetDescription(3).Value);
                    // An id that is not in the file gives a null Value, not an exception.
                    Assert.Null(lookup.GetDescription(4).Value);

                    System.IO.File.WriteAllText(File, "<global-reporter-idle-reasons><reason id=\"4\">break</reason></global-reporter-idle-reasons>");
                    ServiceRun.WaitFor(() => lookup.ActiveVersion == 2, 5);
                    // The several events of one write read it once.
                    Thread.Sleep(500);
                    // It is still 2 after the sleep, whereas a second read of the same write would
                    // have made it 3.
                    Assert.Equal(2, lookup.ActiveVersion);
                    Assert.Equal("break", lookup.GetDescription(4).Value);
                    // Reason 3 is gone, so each read replaces the whole set of reasons.
                    Assert.Null(lookup.GetDescription(3).Value);
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
        }
    }
}
