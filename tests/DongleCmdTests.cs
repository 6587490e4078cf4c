/*
 * Starts the built dongleCmd through the dotnet host, once per test with the given options, and
 * checks its standard output and exit code. The Dongle class here answers with empty strings,
 * throws on a request file and returns 1 on update.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace tests
{
    /// <summary>
    /// Runs the built dongleCmd as a user does and reads what it prints.
    /// </summary>
    public class DongleCmdTests
    {
        private static string Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(System.AppContext.BaseDirectory, "dongleCmd.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }

            using (Process process = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a child that fills the pipe
                // cannot block while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Exit code 0 is expected in every case, including the error reports below.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void QueryPrintsNothingWithoutKey()
        {
            Assert.Equal("", Run("-q"));
        }

        [Fact]
        public void RequestReportsNoKeyAndWritesNoFile()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string output = Run("-r", folder);
                Assert.StartsWith("Error happen:", output);
                Assert.Contains("No licence key is attached.", output);
                // Neither the temp folder nor a sibling file whose name starts with the folder's
                // name and ends in .c2v may appear.
                Assert.Empty(Directory.GetFileSystemEntries(folder));
                Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(folder), Path.GetFileName(folder) + "*.c2v"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UpdateReportsFailure()
        {
            // UpdateV2cLicenseFile returns 1 here, and the tool is expected to print only the
            // failure text.
            Assert.Equal("Update license failed", Run("-u", "license.v2c"));
        }

        [Fact]
        public void NoOptionReportsIncorrectOption()
        {
            Assert.StartsWith("incorrect commandline option", Run());
        }
    }
}
