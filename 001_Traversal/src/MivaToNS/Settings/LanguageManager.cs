using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MivaToMain.Properties;
using BelreTo.Forms;
using BelreTo.Controls;

namespace MivaToNS.Settings
{
    public class LanguageManager
    {
        private Dictionary<string, string> languageSet = new Dictionary<string, string>();
        private const string NoLocalizationKeywordInAttr = "LocalizationDisabled";

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetLanguageDirectory()
        {
            var codeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            // CodeBase is a URI, so the path is unescaped to turn sequences such as "%20" back
            // into plain characters.
            return Path.GetDirectoryName(Uri.UnescapeDataString(codeBase.Path));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetLanguageFileName(string language)
        {
            // The path is built from the folder of the running assembly, so language files must
            // sit next to the executable.
            return GetLanguageDirectory() + "/" + language + ".lang";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string[] GetLocaleNames()
        {
            try
            {
                var langNames = Directory.GetFiles(GetLanguageDirectory() + "/", "*.lang");
                string[] output = new string[langNames.Length];

                for (int i = 0; i < langNames.Length; i++)
                {
                    // Every ".lang" inside the file name is removed, not only the extension.
                    string newLang = Path.GetFileName(langNames[i]).Replace(".lang", "");
                    output[i] = newLang;
                }

                return output;
            }
            catch (Exception exc)
            {
                // On failure the error is logged and an empty list is returned instead of throwing
                // to the caller.
                Console.WriteLine(@"[LM]: " + exc.Message);
            }

            return new string[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool LocalizationFileExists(string language)
        {
            string LanguageFile = GetLanguageFileName(language);

            if (!File.Exists(LanguageFile))
            {
                return false;
            }

            // This check also loads the file as a side effect, so a true result means the lookup
            // set now holds that language.
            loadLanguageSetFromFile(LanguageFile);
            return true;
        }

        private void loadLanguageSetFromFile(string LanguageFile)
        {
            XmlDocument xmldoc = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities referenced
            // by the language file.
            xmldoc.XmlResolver = null;
            xmldoc.Load(LanguageFile);
            // The set is cleared only after the XML has loaded, so a file that fails to parse
            // throws here and leaves the previous set unchanged.
            this.languageSet.Clear();

            foreach (XmlNode node in xmldoc.SelectNodes("Resource/langString"))
            {
                // Only the first entry for a key is kept, so a later duplicate key in the file
                // never overrides an earlier one.
                if (!this.languageSet.ContainsKey(node.Attributes["key"].Value))
                {
                    this.languageSet.Add(node.Attributes["key"].Value, node.Attributes["value"].Value);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExportFormsToXml(List<Form> formList, string LangPackageFileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings()
                                             {
                                                 Indent = true,
                                                 IndentChars = "    ",
                                                 NewLineOnAttributes = true
                                             };

            // The writer is created before any output, so an invalid or locked target path fails
            // before anything is written; it is closed even when walking the forms fails.
            using (var resourceXML = XmlWriter.Create(LangPackageFileName, settings))
            {
                resourceXML.WriteStartElement("Resource");

                // Without this reset, strings written by an earlier export would be left out of this
                // file.
                doneStrings.Clear();

                foreach (Form imaForm in formList)
                {
                    SaveStringsFromFormToLangPackageXML(imaForm, resourceXML);
                }

                SaveStaticFieldsFromClassToLanguageResources(resourceXML);

                // The root element is never closed explicitly; Close ends the open elements while
                // finishing the document.
                resourceXML.Flush();
                resourceXML.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyLocalization(Control form, string language)
        {
            LanguageManager handle = new LanguageManager();

            if (handle.LocalizationFileExists(language))
            {
                // Static texts are merged before controls are walked, so the whole tree sees
                // translated static values in the same pass.
                mergeStaticFieldsFromClassTextsToResources(handle);
                iterateFormAndMergeTextsToResources(form, handle);
            }
        }

        private static List<string> doneStrings = new List<string>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveStringsFromFormToLangPackageXML(Control controlInFormControls, XmlWriter resourceXML)
        {
            if (controlInFormControls is TwTabForm)
            {
                TwTabForm LanguageLocalization = (TwTabForm) controlInFormControls;
                SaveStringToLangPackageXML(resourceXML, LanguageLocalization.Title);
                SaveStringToLangPackageXML(resourceXML, LanguageLocalization.SubTitle);
            }

            foreach (Control childContol in controlInFormControls.Controls)
            {
                // A control whose Tag equals this marker is skipped together with all of its
                // children, so that subtree is neither exported nor translated.
                if (childContol.Tag == null || !childContol.Tag.Equals("frzel3"))
                {
                    // The exact type is compared, so subclasses of these page views fall through
                    // and only their plain Text is handled.
                    if (childContol.GetType() == typeof (TwImagePageView))
                    {
                        TwImagePageView sourcesPage = (TwImagePageView) childContol;
                        SaveStringToLangPackageXML(resourceXML, sourcesPage.TitleText);
                        SaveStringToLangPackageXML(resourceXML, sourcesPage.SelectedTextKeyword);
                        SaveStringToLangPackageXML(resourceXML, sourcesPage.LoadingText);
                    }
                    else if (childContol.GetType() == typeof (TwPageView))
                    {
                        var pageView = (TwPageView) childContol;
                        SaveStringToLangPackageXML(resourceXML, pageView.TitleText);
                        SaveStringToLangPackageXML(resourceXML, pageView.LoadingText);
                    }

                    if (childContol.ContextMenu != null)
                    {
                        foreach (MenuItem subitem in childContol.ContextMenu.MenuItems)
                        {
                            SaveStringToLangPackageXML(resourceXML, subitem.Text);
                        }
                    }

                    // A control's own Text is written before recursing, so parent texts come
                    // before child texts in the file.
                    SaveStringToLangPackageXML(resourceXML, childContol.Text);
                    SaveStringsFromFormToLangPackageXML(childContol, resourceXML);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveResourceManagerStringsToLangPackageXML(XmlWriter resourceXML)
        {
            // Only string entries from the current culture's resource set are exported; images and
            // other objects are skipped.
            foreach (System.Collections.DictionaryEntry item in Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, false, true))
            {
                object value = item.Value;
                if (!(value.GetType() == typeof (string)))
                {
                    continue;
                }

                SaveStringToLangPackageXML(resourceXML, string.Concat(value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveStaticFieldsFromClassToLanguageResources(XmlWriter resourceXML)
        {
            FieldInfo[] fieldInfos = typeof (ExamResources.ExamStrings).GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField);

            for (int i = 0; i < fieldInfos.Length; i++)
            {
                FieldInfo field = fieldInfos[i];
                // Constants and readonly fields are skipped because they cannot be assigned when a
                // translation is applied.
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }

                SaveStringToLangPackageXML(resourceXML, string.Concat(field.GetValue(null)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void iterateFormAndMergeTextsToResources(Control form, LanguageManager handle)
        {
            if (form is TwTabForm)
            {
                TwTabForm LanguageLocalization = (TwTabForm) form;
                LanguageLocalization.Title = handle.mergeWithLang(LanguageLocalization.Title);
                LanguageLocalization.SubTitle = handle.mergeWithLang(LanguageLocalization.SubTitle);
            }

            foreach (Control childContrl in form.Controls)
            {
                // This skip rule must match the export walk, or exported keys and applied keys
                // drift apart.
                if (childContrl.Tag == null || !childContrl.Tag.Equals("frzel3"))
                {
                    if (childContrl.GetType() == typeof (TwImagePageView))
                    {
                        var img = (TwImagePageView) childContrl;
                        img.TitleText = handle.mergeWithLang(img.TitleText);
                        img.SelectedTextKeyword = handle.mergeWithLang(img.SelectedTextKeyword);
                        img.LoadingText = handle.mergeWithLang(img.LoadingText);
                    }
                    else if (childContrl.GetType() == typeof (TwPageView))
                    {
                        TwPageView progress = (TwPageView) childContrl;
                        progress.TitleText = handle.mergeWithLang(progress.TitleText);
                        progress.LoadingText = handle.mergeWithLang(progress.LoadingText);
                    }

                    if (childContrl.ContextMenu != null)
                    {
                        foreach (MenuItem Item in childContrl.ContextMenu.MenuItems)
                        {
                            Item.Text = handle.mergeWithLang(Item.Text);
                        }
                    }

                    childContrl.Text = handle.mergeWithLang(childContrl.Text);
                    iterateFormAndMergeTextsToResources(childContrl, handle);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mergeStaticFieldsFromClassTextsToResources(LanguageManager handle)
        {
            FieldInfo[] fieldInfos = typeof (ExamResources.ExamStrings).GetFields(BindingFlags.NonPublic | BindingFlags.Static);

            for (int i = 0; i < fieldInfos.Length; i++)
            {
                FieldInfo field = fieldInfos[i];
                // Only writable static fields are replaced, which keeps this set of fields the
                // same as the one export writes.
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }

                // The field is overwritten in place, so applying a second language looks up the
                // already translated text, not the original key.
                field.SetValue(null, handle.mergeWithLang(string.Concat(field.GetValue(null))));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveStringToLangPackageXML(XmlWriter resourceXML, string data)
        {
            if (data == null)
            {
                return;
            }

            // Whitespace-only and empty texts are never exported, which matches the lookup side
            // that never translates them.
            if (data.Trim().Length <= 0)
            {
                return;
            }

            // Skipping strings that were already written gives each key one entry across all forms
            // and static fields in a single export.
            if (doneStrings.Contains(data))
            {
                return;
            }

            // Key and value start out identical, so the template works as an identity translation
            // until a translator edits the values.
            resourceXML.WriteStartElement("langString");
            resourceXML.WriteAttributeString("key", data);
            resourceXML.WriteAttributeString("value", data);
            resourceXML.WriteEndElement();
            resourceXML.Flush();
            // The export's dedup list is static and shared, so it is reset at the start of each
            // export and is not safe for two exports at once.
            doneStrings.Add(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string mergeWithLang(string text)
        {
            if (text == null)
            {
                return text;
            }

            if (text.Trim().Length <= 0)
            {
                return text;
            }

            // An untranslated text is returned unchanged, so a partial language file still leaves
            // every control with readable text.
            if (!this.languageSet.ContainsKey(text))
            {
                return text;
            }

            return this.languageSet[text];
        }
    }
}
