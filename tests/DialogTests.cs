using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Licensing;
using App.Licensing2;
using BelreTo.Controls;
using BelreTo.Forms;
using ExamResources;
using MivaToMain.Dialogs;
using Xunit;

namespace Traversal.Tests
{
    /// <summary>Opens the dialogs as the main window's side buttons do, and answers the boxes they open.</summary>
    internal static class DialogDriver
    {
        /// <summary>Runs the action while a timer answers each modal form it opens with the given answer.</summary>
        public static void Answering(Func<Form, bool> answer, Action action)
        {
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                        if (open.Modal && answer(open))
                            open.Close();
                };
                timer.Start();
                action();
            }
        }

        /// <summary>Answers message boxes, recording their text.</summary>
        public static Func<Form, bool> Boxes(List<string> texts)
        {
            return f =>
            {
                if (!(f is TwMessageBox)) return false;
                texts.Add(string.Join("|", All(f).OfType<Label>().Select(l => l.Text)));
                return true;
            };
        }

        /// <summary>Answers each modal form with OK, closing the message boxes and recording their text.</summary>
        public static Func<Form, bool> AnswerOk(List<string> boxes)
        {
            return f => { f.DialogResult = DialogResult.OK; return Boxes(boxes)(f); };
        }

        /// <summary>All controls under the root, depth first.</summary>
        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }
    }

    public class RegistrationDialogTests
    {
        [Fact]
        public void AnyKeyFileIsRefusedAndNothingIsGranted()
        {
            // The toolkit calls of 'Update' and of the status, in the dialog's order.
            string key = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lic");
            File.WriteAllText(key, "reg_name=Someone\nserial=1\nproduct=Full\n");
            LicenseService.SetKeyPath(key);
            Assert.Equal(ImportResult.BadKey, LicenseService.GetInstance().DecodeLicenseFile());
            Assert.False(LicenseService.GetInstance().IsActive());
            Assert.False(LicenseService.GetInstance().IsRegistered());
            Assert.True(LicenseStatus.IsTrialExpired());
            Assert.Empty(LicenseService.GetInstance().GetLicenses());
            Assert.Equal(ImportResult.BadKey, LicenseProvider.GetLicenseRecord());
        }

        [Fact]
        public void OpensUnlicensedRefusesAnyKeyAndSurvivesTheWebsiteLink()
        {
            Ui.UseTempAppData();
            string dir = Path.Combine(Path.GetTempPath(), "reg" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string key = Path.Combine(dir, "made.lic");
            File.WriteAllText(key, "KEY\nreg_name=Someone\nproduct=Full\n");
            string copied = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Application.ProductName + ".lic");

            using (var form = new RegistrationDialog { StartPosition = FormStartPosition.CenterParent })
            {
                form.Show();
                Application.DoEvents();
                // Unlicensed: the registered-info title, no licence entries.
                Assert.True(LicenseStatus.IsTrialExpired());
                Assert.Equal(ExamStrings.UiText28, Ui.Get<TwPageView>(form, "pageView1").TitleText);
                Assert.False(Ui.Get<Label>(form, "notice2").Visible);

                // 'Update' with the key file: the toolkit refuses it, the BadKey message shows, nothing is copied.
                var boxes = new List<string>();
                var answer = DialogDriver.Boxes(boxes);
                DialogDriver.Answering(f =>
                {
                    if (FileDialogDriver.Fill(f, key)) return false;
                    return answer(f);
                }, () => Ui.Call(form, "openFileBtn_Click", null, null));
                Assert.Contains(ExamStrings.UiText32, Assert.Single(boxes));
                Assert.False(File.Exists(copied));
                Assert.False(LicenseService.GetInstance().IsActive());
                Assert.False(LicenseService.GetInstance().IsRegistered());

                // The website link cannot be opened here; the code swallows that and the dialog stays.
                Ui.Call(form, "WebLinkLbl_LinkClicked", null, null);
                Assert.True(form.Visible);
                form.Close();
            }
        }
    }

    /// <summary>Types a file name into the open-file dialog and presses its Open button.</summary>
    internal static class FileDialogDriver
    {
        public static bool Fill(Form f, string path)
        {
            var name = DialogDriver.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name == null || f is TwForm) return false;
            name.Text = path;
            var open = DialogDriver.All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open");
            open.PerformClick();
            return true;
        }
    }

    public class AboutDialogTests
    {
        [Fact]
        public void ShowsProductNameAndVersionAndSurvivesBothLinks()
        {
            Ui.UseTempAppData();
            using (var form = new AboutDialog { StartPosition = FormStartPosition.CenterParent })
            {
                form.Show();
                Application.DoEvents();
                string title = Ui.Get<TwPageView>(form, "m_PageView").TitleText;
                // The running program's name and version (here the test runner's).
                Assert.Equal(Application.ProductName + w.ResourceStrings.Get(14280) + Application.ProductVersion, title);
                Assert.NotNull(Ui.Get<PictureBox>(form, "pictureBox1").BackgroundImage);

                // No browser here: the 'more info' and contact links swallow the failure.
                Ui.Call(form, "linkLabel1_LinkClicked", null, null);
                Ui.Call(form, "linkLabel2_LinkClicked", null, null);
                Assert.True(form.Visible);
                form.Close();
            }
        }
    }
}
