/*
 * Compares an executable at a server path with a local copy and copies the server file over the
 * local one. Paths come from the command line or hard-coded defaults at construction, and a bound
 * form can edit them through the path properties. Reading the version getters refreshes
 * IspravnePutanje, and each change of that flag raises DozvolaKopiranjaChanged. Dates are cached
 * until their path changes. Kopiraj validates, copies and appends log lines next to both files,
 * and it stores any copy failure in Greska.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UpdateDldExe
{
    /// <summary>
    /// Exposes paths, versions, dates and a ready flag as bindable properties. PropertyChanged is
    /// raised only by the path, Greska and flag setters, so version and date values reach a binding
    /// only when it re-reads them.
    /// </summary>
    public class DldUpdate : INotifyPropertyChanged
    {
        private string _putanjaServer;
        private string _putanjaLokal;

        /// <summary>
        /// Sentinel returned when a version or date cannot be read. The version getters and Kopiraj
        /// compare against it to decide whether a path is usable.
        /// </summary>
        private const string NE_POSTOJI = "ne postoji";
        /// <summary>
        /// Hold the last values the version getters read. Kopiraj's log lines use these fields, so
        /// they show the most recent getter read and not a fresh lookup.
        /// </summary>
        private string _verzijaNaServeru;
        private string _verzijaLokalno;
        /// <summary>
        /// Date caches: the path setters clear them and the date getters fill them on first read.
        /// </summary>
        private string _datumNaServeru;
        private string _datumLokalno;
        private bool _ispravnePutanje;
        private Exception _greska;

        public DldUpdate()
        {
            // Both paths are set here, before any binding reads them.
            DetektujParametre();
        }

        public string PutanjaServer
        {
            get { return _putanjaServer; }
            set
            {
                _putanjaServer = value;
                // Clearing the cache makes DatumNaServeru read the file date again for the new
                // path on its next read.
                _datumNaServeru = null;
                OnPropertyChanged("PutanjaServer");
            }
        }

        public string PutanjaLokal
        {
            get { return _putanjaLokal; }
            set
            {
                _putanjaLokal = value;
                _datumLokalno = null;
                OnPropertyChanged("PutanjaLokal");
            }
        }

        public string VerzijaNaServeru
        {
            get
            {
                _verzijaNaServeru = GetVerzija(_putanjaServer);
                // The flag depends on both versions. This getter uses the local version from the
                // last VerzijaLokalno read, which is null before the first read and does not count
                // as missing.
                if (NE_POSTOJI.Equals(_verzijaNaServeru) || NE_POSTOJI.Equals(_verzijaLokalno))
                    IspravnePutanje = false;
                else
                    IspravnePutanje = true;
                return _verzijaNaServeru;
            }
        }

        public string VerzijaLokalno
        {
            get
            {
                _verzijaLokalno = GetVerzija(_putanjaLokal);
                // Unlike the server getter, this one also requires that the local directory accept
                // a new file, so an existing but unwritable target still clears the flag.
                if (NE_POSTOJI.Equals(_verzijaNaServeru) || NE_POSTOJI.Equals(_verzijaLokalno))
                    IspravnePutanje = false;
                else if (CanWriteTo(_putanjaLokal))
                    IspravnePutanje = true;
                else
                    IspravnePutanje = false;

                return _verzijaLokalno;
            }
        }

        private bool CanWriteTo(string putanja)
        {
            try
            {
                // Tests by creating a probe file in the target's directory and then deleting it.
                // Any exception, such as a missing directory or no permission, is stored in Greska
                // and reported as false.
                var fileName = Path.Combine(Path.GetDirectoryName(putanja), "testPisanja.txt");
                using (TextWriter tw = new StreamWriter(fileName, false))
                {
                    tw.WriteLine("Test");
                    tw.Flush();
                    tw.Close();
                }

                if (File.Exists(fileName))
                    File.Delete(fileName);

                return true;
            }
            catch (Exception ex)
            {
                Greska = ex;
                return false;
            }

        }


        private string GetVerzija(string putanja)
        {
            string verzija = NE_POSTOJI;

            try
            {
                // An empty path gives an empty string instead of the sentinel, so on its own it
                // does not count as missing.
                if (string.IsNullOrEmpty(putanja))
                    return "";
                // A missing or unreadable file throws here, and the result stays the sentinel.
                FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(putanja);
                verzija = fileInfo.ProductVersion;

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return verzija;
        }

        private string GetDatum(string putanja)
        {
            string datum = NE_POSTOJI;

            try
            {
                if (string.IsNullOrEmpty(putanja))
                    return "";
                var fileInfo = new FileInfo(putanja);
                // A missing file keeps the sentinel. An existing one gives its last-write time as
                // day.month.year hours:minutes.
                if (fileInfo.Exists)
                    datum = fileInfo.LastWriteTime.ToString("dd.MM.yyyy HH:mm");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                datum = NE_POSTOJI;
            }
            return datum;
        }

        private void DetektujParametre()
        {
            if (Environment.GetCommandLineArgs().Length > 1)
            {
                var args = Environment.GetCommandLineArgs();
                string argument = "";
                // Every argument after the executable name is joined with no separator, and the
                // result is then split on ';': server path first, local path second. For example,
                // arguments "srv\A" and "pp.exe;loc\A.exe" give "srv\App.exe" and "loc\A.exe".
                for (int i = 0; i < args.Length; i++)
                {
                    if (i > 0)
                        argument += args[i];
                }
                var strings = argument.Split(new[] { ';' });
                if (strings.Length > 0)
                    PutanjaServer = strings[0];
                if (strings.Length > 1)
                    PutanjaLokal = (strings[1] ?? "").TrimStart().TrimEnd();

            }
            // Defaults fill whichever path is still empty, including when no arguments were
            // passed.
            if (string.IsNullOrEmpty(PutanjaLokal))
                PutanjaLokal = @"c:\dldpro\StudioDLD.exe";

            if (string.IsNullOrEmpty(PutanjaServer))
                PutanjaServer = @"k:\dldpro\StudioDLD.exe";

        }

        public bool Kopiraj()
        {
            Greska = null;
            // Checks run in this order before any file is touched: readable server version,
            // existing server file, target program not running, and source different from target.
            // WarningException marks conditions the user can correct, and the form shows these as
            // warnings.
            if (GetVerzija(_putanjaServer).Equals(NE_POSTOJI))
                throw new WarningException($"Kopiranje nije moguće jer nije ispravne putanje izvornog fajla na serveru");

            var fileNaServeru = new FileInfo(_putanjaServer);
            // Each log path starts as the exe path plus ".log". It is replaced by a fixed log name
            // in the file's directory when that directory exists.
            var logFileNaServeru = _putanjaServer + ".log";
            var logFileLokalno = _putanjaLokal + ".log";
            if (!fileNaServeru.Exists)
                throw new Exception("Ne postoji exe fajl na serveru ili server trenutno nije dostupan");

            if (fileNaServeru.Directory != null && fileNaServeru.Directory.Exists && fileNaServeru.DirectoryName != null)
                logFileNaServeru = Path.Combine(fileNaServeru.DirectoryName, "DldUpdate.log");

            var fileLokalno = new FileInfo(_putanjaLokal);
            if (fileLokalno.Directory != null && fileLokalno.Directory.Exists && fileLokalno.DirectoryName != null)
                logFileLokalno = Path.Combine(fileLokalno.DirectoryName, "DldUpdateLokal.log");

            if (ProveriDaLiJeProgramPokrenut(fileLokalno.Name))
                throw new WarningException($"Program {fileLokalno.Name} je već pokrenut.\n\rMorate izaći iz programa pre nego što nastavite sa kopiranjem!");

            // Comparing resolved full paths stops CopyTo from targeting its own source.
            if (fileNaServeru.FullName.Equals(fileLokalno.FullName))
                throw new WarningException("Nije moguće kopirati fajl u samog sebe.");

            try
            {
                WriteToLogFile(logFileLokalno, $"Početak kopiranja: {fileNaServeru.Name} nova verzija: {_verzijaNaServeru} stara verzija: {_verzijaLokalno}");
                // The copy may overwrite the target. The local log gets a start line before the
                // copy and a done line after it, while the server log gets only the outcome.
                fileNaServeru.CopyTo(_putanjaLokal, true);
                WriteToLogFile(logFileLokalno, $"Preuzet: {fileNaServeru.Name} nova verzija: {_verzijaNaServeru} stara verzija: {_verzijaLokalno}");
                WriteToLogFile(logFileNaServeru, $"Preuzet: {fileNaServeru.Name} nova verzija: {_verzijaNaServeru} stara verzija: {_verzijaLokalno}");

                return true;
            }
            catch (Exception ex)
            {
                // Copy failures are not rethrown. The exception goes to Greska, both logs get its
                // message, and the false result tells the caller to read Greska.
                Greska = ex;
                WriteToLogFile(logFileLokalno, $"Greška kod kopiranja: {fileNaServeru.Name} nova verzija: {_verzijaNaServeru} stara verzija: {_verzijaLokalno}\n\r{ex.Message}");
                WriteToLogFile(logFileNaServeru, $"Greška kod kopiranja: {fileNaServeru.Name} nova verzija: {_verzijaNaServeru} stara verzija: {_verzijaLokalno}\n\r{ex.Message}");
                return false;
            }
        }

        private bool ProveriDaLiJeProgramPokrenut(string prg)
        {
            // Process names have no extension, so "App.exe" becomes "App". The last four
            // characters are cut whenever ".exe" appears anywhere in the name, ignoring case.
            if (prg.ToLower().Contains(".exe"))
                prg = prg.Substring(0, prg.Length - 4);
            var pokrenut = false;
            var processes = Process.GetProcessesByName(prg);
            // The result is the running state of the last process returned. With no match it stays
            // false.
            foreach (var process in processes)
                pokrenut = !process.HasExited;

            return pokrenut;
        }

        private void WriteToLogFile(string fileName, string tekst)
        {
            try
            {
                // Appends one line of the form "timestamp<TAB>machine name<TAB>text". Every
                // exception is written to the console and swallowed, so a logging failure never
                // changes Kopiraj's result.
                using (var sw = new StreamWriter(fileName, true))
                {
                    try
                    {
                        var stringBuilder =
                            new StringBuilder(DateTime.Now.ToString("dd.MM.yyyy HH:mm "));
                        stringBuilder.Append("\t");
                        stringBuilder.Append(Environment.MachineName);
                        stringBuilder.Append("\t");
                        stringBuilder.Append(tekst);
                        sw.Write(stringBuilder.ToString());
                        sw.WriteLine();
                        sw.Flush();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }

                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        public Exception Greska
        {
            // Set only inside this class: Kopiraj clears it at its start, and CanWriteTo or a
            // failed copy fills it.
            private set
            {
                _greska = value;
                OnPropertyChanged("Greska");
            }
            get
            {
                return _greska;
            }
        }

        public string DatumNaServeru
        {
            get
            {
                // Cached until the path setter clears it. An empty-string result is not kept and
                // is computed again on each read, while the sentinel stays cached.
                if (string.IsNullOrEmpty(_datumNaServeru))
                    _datumNaServeru = GetDatum(_putanjaServer);
                return _datumNaServeru;
            }
        }

        public string DatumLokalno
        {
            get
            {
                if (string.IsNullOrEmpty(_datumLokalno))
                    _datumLokalno = GetDatum(_putanjaLokal);
                return _datumLokalno;
            }
        }

        public bool IspravnePutanje
        {
            get { return _ispravnePutanje; }
            private set
            {
                // Events fire only on an actual change, so repeated getter reads with the same
                // outcome do not notify the form again.
                if (_ispravnePutanje != value)
                {
                    _ispravnePutanje = value;
                    OnPropertyChanged("IspravnaPutanja");
                    OnDozvolaKopiranjaChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event EventHandler DozvolaKopiranjaChanged;
        private void OnDozvolaKopiranjaChanged()
        {
            // Raised after each flag change, and the form uses it to enable or disable its copy
            // button.
            if (DozvolaKopiranjaChanged != null)
                DozvolaKopiranjaChanged(this, new EventArgs());
        }
    }
}
