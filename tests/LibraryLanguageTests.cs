using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BelreTo.Controls;
using BelreTo.Forms;
using TwLanguage;
using Xunit;

namespace Traversal.Tests
{
    public class LibraryLanguageTests
    {
        private static TwForm LanguageForm(TwLanguageComponent component, out TwButton button)
        {
            var form = new TwForm { Name = "LanguageForm", LanguageComponent = component };
            button = new TwButton { Name = "okButton", Text = "Hello" };
            LibraryControlsTests.AddToContent(form, button);
            return form;
        }

        [Fact]
        public void LanguageComponentTranslatesItsFormFromAnExportedFile()
        {
            string dir = Path.GetDirectoryName(new System.Uri(typeof(LanguageManager).Assembly.CodeBase).LocalPath) + "/Languages";
            string file = Path.Combine(dir, "Test.lang");
            Directory.CreateDirectory(dir);
            LanguageManager.GetSelectedLanguageCustom = () => "Test";
            try
            {
                TwButton button;
                using (TwForm source = LanguageForm(null, out button))
                    LanguageManager.GenerateLanguageResourceXML(file, new List<Form> { source }, null);
                File.WriteAllText(file, File.ReadAllText(file).Replace("\"Hello\"", "\"Hallo\""));

                using (TwForm form = LanguageForm(new TwLanguageComponent(), out button))
                {
                    Mouse.ShowAndPaint(form).Dispose();
                    Assert.Equal("Hallo", button.Text);
                }
            }
            finally
            {
                LanguageManager.GetSelectedLanguageCustom = null;
                File.Delete(file);
            }
        }
    }
}
