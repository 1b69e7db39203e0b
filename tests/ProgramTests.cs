/*
 * Tests the xpstoraster executable as a separate process, checking its exit codes and the bitmap
 * it saves. Run quotes every argument and starts the process in the test output directory, so
 * relative names such as the fixture resolve there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace xpstoraster.Tests
{
    /// <summary>
    /// Starts the built xpstoraster.exe the way its users do and reads its exit code. The fixture
    /// has two pages: 200 x 100 and 120 x 300, in 1/96 inch.
    /// </summary>
    public class ProgramTests
    {
        private const String Fixture = "two-pages.xps";

        private static int Run(params String[] args)
        {
            String directory = AppDomain.CurrentDomain.BaseDirectory;
            // The quotes keep a path containing spaces together as one argument.
            var startInfo = new ProcessStartInfo(Path.Combine(directory, "xpstoraster.exe"), String.Join(" ", args.Select(arg => "\"" + arg + "\"")))
            {
                UseShellExecute = false,
                WorkingDirectory = directory,
            };
            using (Process process = Process.Start(startInfo))
            {
                // ExitCode can only be read once the process has exited.
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [WindowsFact]
        public void GetPageCountReturnsThePageCount()
        {
            Assert.Equal(2, Run("/getpagecount", Fixture));
        }

        [WindowsFact]
        public void SaveRendersTheIndexedPageAtTheResolution()
        {
            String savePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "page1.bmp");
            File.Delete(savePath);

            Assert.Equal(0, Run("/save", Fixture, "1", savePath, "192"));

            byte[] bmp = File.ReadAllBytes(savePath);
            // Index 1 is the second page, 120 x 300; 192 dpi doubles the 96-per-inch units, so the
            // BMP header holds width 240 at byte 18 and height 600 at byte 22.
            Assert.Equal(240, BitConverter.ToInt32(bmp, 18));
            Assert.Equal(600, BitConverter.ToInt32(bmp, 22));
        }

        [WindowsFact]
        public void ErrorsGiveTheirExitCodes()
        {
            // A missing argument, a non-numeric index or an unknown command gives -1, while a file
            // that cannot be found gives -2.
            Assert.Equal(-1, Run("/getpagecount"));
            Assert.Equal(-1, Run("/save", Fixture, "1", "page.bmp"));
            Assert.Equal(-1, Run("/save", Fixture, "one", "page.bmp", "96"));
            Assert.Equal(-1, Run("/print", Fixture));
            Assert.Equal(-2, Run("/getpagecount", "missing.xps"));
        }
    }
}
