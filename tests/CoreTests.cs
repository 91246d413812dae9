using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelreTo.Data;
using BelreTo.Forms;
using DocumentManagement;
using MivaToNS.Persistence;
using MivaToNS.Settings;
using Storage;
using Xunit;

namespace Traversal.Tests
{
    public class CoreTests
    {
        private static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void SettingsWrittenByOneStoreAreReadBackByCreate()
        {
            Ui.UseTempAppData();
            var store = SettingsXmlStore.Create();
            // A new file gives the start a default tab it can look up.
            Assert.True(File.Exists(GlobalAccess.SettingsSavePath));
            Assert.NotNull(store.TabSection.DefaultTab);

            store.GeneralSection.Language = "Deutsch";
            store.GeneralSection.HiddenMode = true;
            store.TabSection.DefaultTab = "Camera";
            store.TabSection.TransparencyAlpha = 180;
            store.CameraSection.DefaultCamera = "Frame camera";
            store.CameraSection.RememberLastUsedCamera = true;
            store.XRaySection.NoPrompt = true;
            store.XRaySection.EnableColorInversion = true;
            store.XRaySection.PixelSize = 19;
            store.XRaySection.SensorCalibrations.Add("sensor-1", "0.5");
            store.SaveSettings();

            var read = SettingsXmlStore.Create();
            Assert.Equal("Deutsch", read.GeneralSection.Language);
            Assert.True(read.GeneralSection.HiddenMode);
            Assert.Equal("Camera", read.TabSection.DefaultTab);
            Assert.Equal(180, read.TabSection.TransparencyAlpha);
            Assert.Equal("Frame camera", read.CameraSection.DefaultCamera);
            Assert.True(read.CameraSection.RememberLastUsedCamera);
            Assert.True(read.XRaySection.NoPrompt);
            Assert.True(read.XRaySection.EnableColorInversion);
            Assert.Equal(19, read.XRaySection.PixelSize);
            Assert.Equal("0.5", read.XRaySection.SensorCalibrations["sensor-1"]);
        }

        [Fact]
        public void SavedCaptureLandsNumberedInTheSessionFolderAndIsLogged()
        {
            var session = SessionStore.GetInstance();
            string folder = session.GetTempFolder();
            int counter = Ui.Get<int>(session, "imageCounter");
            var saved = new[] { counter, counter + 1 }.Select(n => Path.Combine(folder, "s38280" + n)).ToList();
            saved.ForEach(File.Delete);
            using (var bitmap = new Bitmap(24, 16))
            {
                session.SaveImage(bitmap);
                session.SaveImage(bitmap);
            }
            string line = "core test " + Guid.NewGuid();
            session.LogMessage(line);

            Assert.All(saved, f => Assert.True(File.Exists(f)));
            using (var image = Image.FromFile(saved[0]))
                Assert.Equal(new Size(24, 16), image.Size);
            Assert.Contains(line, File.ReadAllText(Path.Combine(folder, "s38252")));
        }

        [Fact]
        public void DocumentManagerKeepsCountsAndDeletesObjects()
        {
            var documents = DocumentManager.Instance();
            string key = Guid.NewGuid().ToString();
            byte[] data = Png(8, 8);

            documents.SetObject(key, data);
            documents.SetObject(key, data);
            Assert.Equal(data, documents.GetObject(key));
            documents.DeleteObject(key);
            Assert.True(documents.ContainsKey(key));
            documents.DeleteObject(key);
            Assert.False(documents.ContainsKey(key));
        }

        private static List<StorageItem> Items(int count)
        {
            var documents = DocumentManager.Instance();
            var items = new List<StorageItem>();
            for (int i = 0; i < count; i++)
            {
                string key = Guid.NewGuid().ToString();
                documents.SetObject(key, Png(30 + i, 20));
                items.Add(new StorageItem(documents, key, null));
            }
            return items;
        }

        [Fact]
        public void ImportWritesEachItemIntoTheSessionFolderAndNextSessionMovesOn()
        {
            Ui.UseTempAppData();
            var items = Items(2);
            string userData = MivaTo.Helper.GetSettingsFilePath();
            string userFolder = Path.GetDirectoryName(userData);

            string first = ImportService.GetInstance().GetSessionFolder(userFolder);
            StorageImporter.GetInstance().Import(items, userData, true);
            Assert.Equal(2, Directory.GetFiles(first).Length);

            ImportService.GetInstance().NextSession();
            string second = ImportService.GetInstance().GetSessionFolder(userFolder);
            Assert.NotEqual(first, second);
            StorageImporter.GetInstance().Import(items.GetRange(0, 1), userData, true);
            Assert.Single(Directory.GetFiles(second));
            Assert.Equal(2, Directory.GetFiles(first).Length);
        }

        [Fact]
        public void ARunsFirstImportFollowsTheHighestSessionFolderOfEarlierRuns()
        {
            Ui.UseTempAppData();
            string userData = MivaTo.Helper.GetSettingsFilePath();
            string userFolder = Path.GetDirectoryName(userData);
            Directory.CreateDirectory(Path.Combine(userFolder, "Session9"));
            Directory.CreateDirectory(Path.Combine(userFolder, "Session12"));
            // A new run starts without an import service.
            typeof(ImportService).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            string file = Assert.Single(StorageImporter.GetInstance().Import(Items(1), userData, true));
            Assert.Equal(Path.Combine(userFolder, "Session13"), Path.GetDirectoryName(file));
        }

        [Fact]
        public void LanguageFileTranslatesTheControlsOfATwForm()
        {
            // Beside the program, where the manager looks (its CodeBase, not a shadow copy).
            string dir = Path.GetDirectoryName(new Uri(typeof(LanguageManager).Assembly.CodeBase).LocalPath);
            string file = Path.Combine(dir, "CoreTestLanguage.lang");
            File.WriteAllText(file, "<Resource><langString key=\"Capture\" value=\"Aufnehmen\"/></Resource>");
            try
            {
                using (var form = new TwForm())
                {
                    var button = new Button { Text = "Capture" };
                    var label = new Label { Text = "Untranslated" };
                    form.Controls.Add(button);
                    form.Controls.Add(label);

                    LanguageManager.ApplyLocalization(form, "CoreTestLanguage");

                    Assert.Equal("Aufnehmen", button.Text);
                    Assert.Equal("Untranslated", label.Text);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
