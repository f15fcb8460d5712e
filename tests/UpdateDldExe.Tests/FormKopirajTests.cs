/*
 * Drives FormKopiraj through real WinForms windows. UProzoru starts a timer and then shows the
 * form modally. The modal message loop raises the tick, which runs a test script against the first
 * open form. Upisi types a path into a text box and then moves focus to btnCancel, pumping
 * messages so the form reacts before anything is asserted. Both tests end by clicking btnCancel,
 * which closes the window and lets the modal call return.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using UpdateDldExe;
using Xunit;

namespace UpdateDldExe.Tests
{
    public class FormKopirajTests
    {
        // Runs the script in the open window from a Timer, while prikazi() shows it modally.
        private static void UProzoru(Action prikazi, Action<Form> skripta)
        {
            // Exceptions thrown inside the modal loop are caught here and carried back out to the
            // test through this variable.
            Exception greska = null;
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // The timer is stopped first, so the script runs only once even when its own
                // DoEvents calls pump further timer messages.
                timer.Stop();
                // This assumes the form being shown is the only open form.
                var form = Application.OpenForms[0];
                try
                {
                    skripta(form);
                }
                catch (Exception ex)
                {
                    greska = ex;
                    // Closing the form on failure ends the modal call, so the test fails instead
                    // of hanging.
                    form.Close();
                }
            };
            timer.Start();
            prikazi();
            timer.Dispose();
            // A failed assertion inside the window surfaces as the inner exception of this
            // wrapper.
            if (greska != null)
                throw new Exception("Greška u prozoru", greska);
        }

        private static T Kontrola<T>(Form form, string ime) where T : Control
        {
            // The search covers nested containers and takes the first match. If no control has
            // that name, indexing the empty array throws.
            return (T)form.Controls.Find(ime, true)[0];
        }

        private static void Upisi(Form form, string ime, string tekst)
        {
            var textBox = Kontrola<TextBox>(form, ime);
            // Moving focus into the box and then away to btnCancel, with DoEvents processing it,
            // is what makes the form refresh the labels the tests read next.
            textBox.Focus();
            textBox.Text = tekst;
            Kontrola<Button>(form, "btnCancel").Focus();
            Application.DoEvents();
        }

        [Fact]
        public void ProgramOtvaraOmogucenProzorKojiIzlazZatvara()
        {
            // Invoking with null arguments works only for a parameterless Main.
            UProzoru(() => typeof(FormKopiraj).Assembly.EntryPoint.Invoke(null, null), form =>
            {
                Assert.Equal("Kopiranje nove verzije programa sa servera", form.Text);
                Assert.True(form.Enabled);
                var izlaz = Kontrola<Button>(form, "btnCancel");
                // Focusing btnKopiraj first and then btnCancel makes lblInfo show the hint for
                // btnCancel.
                Kontrola<Button>(form, "btnKopiraj").Focus();
                izlaz.Focus();
                Application.DoEvents();
                Assert.Equal("Izlaz iz kopiranja (Esc)", Kontrola<Label>(form, "lblInfo").Text);
                izlaz.PerformClick();
            });
            Assert.Empty(Application.OpenForms);
        }

        [Fact]
        public void UpisanePutanjeOsvezavajuVerzijeIKopiraj()
        {
            var server = DldUpdateTests.StudioDld("server", DldUpdateTests.NovaVerzija);
            var lokal = DldUpdateTests.StudioDld("lokal", DldUpdateTests.StaraVerzija);
            UProzoru(() => new FormKopiraj().ShowDialog(), form =>
            {
                var kopiraj = Kontrola<Button>(form, "btnKopiraj");
                Upisi(form, "textBox1", server);
                Assert.Equal(FileVersionInfo.GetVersionInfo(server).ProductVersion, Kontrola<Label>(form, "verzijaNaServeruLabel1").Text);
                Assert.Equal(File.GetLastWriteTime(server).ToString("dd.MM.yyyy HH:mm"), Kontrola<Label>(form, "datumNaServeruLabel1").Text);

                Upisi(form, "textBox2", lokal);
                Assert.Equal(FileVersionInfo.GetVersionInfo(lokal).ProductVersion, Kontrola<Label>(form, "verzijaLokalnoLabel1").Text);

                // A missing local file shows "ne postoji" and disables btnKopiraj. Typing the
                // valid path back in enables it again.
                Upisi(form, "textBox2", Path.Combine(Path.GetDirectoryName(lokal), "nema.exe"));
                Assert.Equal("ne postoji", Kontrola<Label>(form, "datumLokalnoLabel1").Text);
                Assert.False(kopiraj.Enabled);

                Upisi(form, "textBox2", lokal);
                Assert.True(kopiraj.Enabled);

                Kontrola<Button>(form, "btnCancel").PerformClick();
            });
        }
    }
}
