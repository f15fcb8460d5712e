/*
 * Tests DldUpdate against temporary copies of StudioDLD.exe. Each test makes new folders under the
 * temp directory, copies an assembly into them, and points a DldUpdate at the server and local
 * paths. It then checks the version and date properties, what Kopiraj returns, the log files it
 * writes and the cases it refuses. Parallel test runs are turned off for the whole assembly, so
 * the StudioDLD process started in KopirajOdbija and the forms found through
 * Application.OpenForms[0] are never used by two tests at once.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using UpdateDldExe;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UpdateDldExe.Tests
{
    public class DldUpdateTests
    {
        // Any .NET assembly has a version resource: the program itself plays the new StudioDLD.exe, xunit the old one.
        internal static readonly string NovaVerzija = typeof(FormKopiraj).Assembly.Location;
        internal static readonly string StaraVerzija = typeof(FactAttribute).Assembly.Location;

        /// <summary>
        /// The GUID segment makes every call return a new folder, so repeated copies all named
        /// StudioDLD.exe never collide. ime is only the last path segment, and the folders are not
        /// removed afterwards.
        /// </summary>
        internal static string NoviFolder(string ime)
        {
            var folder = Path.Combine(Path.GetTempPath(), "UpdateDldExe.Tests", Guid.NewGuid().ToString("N"), ime);
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Returns the full path of the copy, always named StudioDLD.exe, so server and local
        /// copies differ only by their folder.
        /// </summary>
        internal static string StudioDld(string ime, string izvor)
        {
            var putanja = Path.Combine(NoviFolder(ime), "StudioDLD.exe");
            File.Copy(izvor, putanja);
            return putanja;
        }

        private static DldUpdate Updater(string server, string lokal)
        {
            // DldUpdate reads the test host's command line: the paths are set here.
            return new DldUpdate { PutanjaServer = server, PutanjaLokal = lokal };
        }

        [Fact]
        public void VerzijeIDatumiPratePutanje()
        {
            var server = StudioDld("server", NovaVerzija);
            var lokal = StudioDld("lokal", StaraVerzija);
            var updater = Updater(server, lokal);

            // The expected values are read straight from the copies: ProductVersion, and the last
            // write time formatted as "dd.MM.yyyy HH:mm".
            Assert.Equal(FileVersionInfo.GetVersionInfo(server).ProductVersion, updater.VerzijaNaServeru);
            Assert.Equal(FileVersionInfo.GetVersionInfo(lokal).ProductVersion, updater.VerzijaLokalno);
            Assert.True(updater.IspravnePutanje);
            Assert.Equal(File.GetLastWriteTime(lokal).ToString("dd.MM.yyyy HH:mm"), updater.DatumLokalno);

            // The properties follow the path set after construction. A file inside a folder that
            // does not exist gives "ne postoji" for both version and date, and IspravnePutanje
            // becomes false.
            updater.PutanjaLokal = Path.Combine(Path.GetDirectoryName(lokal), "nema", "StudioDLD.exe");
            Assert.Equal("ne postoji", updater.VerzijaLokalno);
            Assert.Equal("ne postoji", updater.DatumLokalno);
            Assert.False(updater.IspravnePutanje);
        }

        [Fact]
        public void KopirajPrepisujeLokalniFajlIPiseLogove()
        {
            var server = StudioDld("server", NovaVerzija);
            var lokal = StudioDld("lokal", StaraVerzija);
            var updater = Updater(server, lokal);
            // The two copies come from different assemblies, so their versions differ and the copy
            // is a real change.
            Assert.NotEqual(updater.VerzijaNaServeru, updater.VerzijaLokalno);

            Assert.True(updater.Kopiraj());

            Assert.Equal(File.ReadAllBytes(server), File.ReadAllBytes(lokal));
            // One log is written next to each file: DldUpdate.log beside the server copy and
            // DldUpdateLokal.log beside the local one.
            Assert.Contains("Preuzet", File.ReadAllText(Path.Combine(Path.GetDirectoryName(server), "DldUpdate.log")));
            Assert.Contains("Preuzet", File.ReadAllText(Path.Combine(Path.GetDirectoryName(lokal), "DldUpdateLokal.log")));
        }

        [Fact]
        public void KopirajOdbija()
        {
            var server = StudioDld("server", NovaVerzija);
            var lokal = StudioDld("lokal", StaraVerzija);

            // Each of the three refusals throws WarningException rather than returning false: a
            // missing server file, the same path on both sides, and a running StudioDLD process.
            var nemaServera = Updater(Path.Combine(Path.GetDirectoryName(server), "nema.exe"), lokal);
            Assert.Throws<WarningException>(() => nemaServera.Kopiraj());

            var isti = Updater(server, server);
            Assert.Contains("samog sebe", Assert.Throws<WarningException>(() => isti.Kopiraj()).Message);

            // /bin/sleep is copied under the name StudioDLD, made executable and run with 60, so a
            // process with that name exists for up to 60 seconds. The test needs a Unix system.
            var program = Path.Combine(NoviFolder("bin"), "StudioDLD");
            File.Copy("/bin/sleep", program);
            Process.Start("chmod", $"+x \"{program}\"").WaitForExit();
            using (var pokrenut = Process.Start(program, "60"))
            {
                try
                {
                    var updater = Updater(server, lokal);
                    Assert.Contains("već pokrenut", Assert.Throws<WarningException>(() => updater.Kopiraj()).Message);
                }
                finally
                {
                    // Killing the process in finally stops it from outliving a failed assertion
                    // and blocking later tests.
                    pokrenut.Kill();
                }
            }
            // After all three refusals the local file still holds the old bytes.
            Assert.NotEqual(File.ReadAllBytes(server), File.ReadAllBytes(lokal));
        }

        [Fact]
        public void KopirajUNepostojeciFolderVracaGresku()
        {
            var server = StudioDld("server", NovaVerzija);
            // A local path inside a folder that does not exist is not refused up front. Kopiraj
            // returns false and sets Greska instead of throwing.
            var updater = Updater(server, Path.Combine(NoviFolder("lokal"), "nema", "StudioDLD.exe"));

            Assert.False(updater.Kopiraj());
            Assert.NotNull(updater.Greska);
        }
    }
}
