/*
 * Exports and applies UI translations by walking Windows Forms control trees together with the
 * writable static fields of ExamResources.ExamStrings. Export writes each distinct non-blank text
 * as a langString element whose key and value are the same, using the static doneStrings list to
 * drop repeats. Localization loads a .lang XML file from the assembly's directory into
 * languageSet, then replaces every text that has an entry. Both walks skip and visit the same
 * controls and properties, which is what lets exported keys line up with the texts that are later
 * replaced.
 */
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
        /// <summary>
        /// Maps source text to translated text; it is filled by loadLanguageSetFromFile and read by
        /// mergeWithLang. Lookups are ordinal and case-sensitive, so a key must match a control's
        /// text exactly, whitespace included.
        /// </summary>
        private Dictionary<string, string> languageSet = new Dictionary<string, string>();
        private const string NoLocalizationKeywordInAttr = "LocalizationDisabled";

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetLanguageDirectory()
        {
            var codeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(codeBase.Path));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetLanguageFileName(string language)
        {
            return GetLanguageDirectory() + "/" + language + ".lang";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string[] GetLocaleNames()
        {
            try
            {
                // Any failure, such as a missing directory, is written to the console and results
                // in an empty array instead of an exception.
                var langFiles = Directory.GetFiles(GetLanguageDirectory() + "/", "*.lang");
                string[] output = new string[langFiles.Length];

                for (int i = 0; i < langFiles.Length; i++)
                {
                    // Replace removes every ".lang" occurrence, so "en.lang" becomes "en".
                    output[i] = Path.GetFileName(langFiles[i]).Replace(".lang", "");
                }

                return output;
            }
            catch (Exception exc)
            {
                Console.WriteLine(@"[LM]: " + exc.Message);
            }

            return new string[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool LocalizationFileExists(string language)
        {
            // Besides checking for the file, this loads a found file into languageSet, and
            // ApplyLocalization relies on it for that load.
            string LanguageFile = GetLanguageFileName(language);

            if (!File.Exists(LanguageFile))
            {
                return false;
            }

            loadLanguageSetFromFile(LanguageFile);
            return true;
        }

        private void loadLanguageSetFromFile(string LanguageFile)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, loading does not fetch external entities or DTDs.
            xmldoc.XmlResolver = null;
            xmldoc.Load(LanguageFile);
            // Clearing happens only after Load succeeds, so a malformed file throws and leaves the
            // previous set in place.
            this.languageSet.Clear();

            foreach (XmlNode node in xmldoc.SelectNodes("Resource/langString"))
            {
                // For duplicate keys the first entry wins. A langString missing its key or value
                // attribute yields a null attribute and throws.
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
                // The Resource element is never ended explicitly; closing the writer ends any open
                // elements, which still yields a single complete root.
                resourceXML.WriteStartElement("Resource");

                // doneStrings is static, so clearing it here makes deduplication span all forms
                // and the static fields of this export, but not earlier exports.
                doneStrings.Clear();

                foreach (Form form in formList)
                {
                    SaveStringsFromFormToLangPackageXML(form, resourceXML);
                }

                SaveStaticFieldsFromClassToLanguageResources(resourceXML);

                resourceXML.Flush();
                resourceXML.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyLocalization(Control form, string language)
        {
            LanguageManager manager = new LanguageManager();

            // Static fields are translated before the control tree. When the file is absent
            // nothing changes, and every text stays as it was.
            if (manager.LocalizationFileExists(language))
            {
                mergeStaticFieldsFromClassTextsToResources(manager);
                iterateFormAndMergeTextsToResources(form, manager);
            }
        }

        /// <summary>
        /// Holds the texts already written in the current export, checked by
        /// SaveStringToLangPackageXML with a linear List.Contains scan per string.
        /// </summary>
        private static List<string> doneStrings = new List<string>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveStringsFromFormToLangPackageXML(Control controlInFormControls, XmlWriter resourceXML)
        {
            // Only texts written here become keys that localization can later replace, so this
            // walk must cover the same properties as iterateFormAndMergeTextsToResources. The
            // passed control's own Text is never saved, only its children's, apart from a tab
            // form's title and subtitle.
            if (controlInFormControls is TwTabForm)
            {
                TwTabForm tabForm = (TwTabForm) controlInFormControls;
                SaveStringToLangPackageXML(resourceXML, tabForm.Title);
                SaveStringToLangPackageXML(resourceXML, tabForm.SubTitle);
            }

            foreach (Control childControl in controlInFormControls.Controls)
            {
                // A control tagged "frzel3" is skipped together with its whole subtree.
                if (childControl.Tag == null || !childControl.Tag.Equals("frzel3"))
                {
                    // GetType equality matches the exact type only, so a class derived from
                    // TwImagePageView or TwPageView contributes just its Text.
                    if (childControl.GetType() == typeof (TwImagePageView))
                    {
                        TwImagePageView imagePageView = (TwImagePageView) childControl;
                        SaveStringToLangPackageXML(resourceXML, imagePageView.TitleText);
                        SaveStringToLangPackageXML(resourceXML, imagePageView.SelectedTextKeyword);
                        SaveStringToLangPackageXML(resourceXML, imagePageView.LoadingText);
                    }
                    else if (childControl.GetType() == typeof (TwPageView))
                    {
                        var pageView = (TwPageView) childControl;
                        SaveStringToLangPackageXML(resourceXML, pageView.TitleText);
                        SaveStringToLangPackageXML(resourceXML, pageView.LoadingText);
                    }

                    if (childControl.ContextMenu != null)
                    {
                        // Only a context menu's top-level items are visited; items nested under
                        // them are not.
                        foreach (MenuItem subitem in childControl.ContextMenu.MenuItems)
                        {
                            SaveStringToLangPackageXML(resourceXML, subitem.Text);
                        }
                    }

                    SaveStringToLangPackageXML(resourceXML, childControl.Text);
                    SaveStringsFromFormToLangPackageXML(childControl, resourceXML);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveResourceManagerStringsToLangPackageXML(XmlWriter resourceXML)
        {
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
                // Const and readonly fields cannot be assigned by the merge step, so skipping them
                // keeps export and merge on the same set of fields. string.Concat turns a null
                // field into "", which is then dropped as blank.
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }

                SaveStringToLangPackageXML(resourceXML, string.Concat(field.GetValue(null)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void iterateFormAndMergeTextsToResources(Control form, LanguageManager manager)
        {
            if (form is TwTabForm)
            {
                TwTabForm tabForm = (TwTabForm) form;
                tabForm.Title = manager.mergeWithLang(tabForm.Title);
                tabForm.SubTitle = manager.mergeWithLang(tabForm.SubTitle);
            }

            foreach (Control childControl in form.Controls)
            {
                // The same skip tag and exact-type checks as the export walk make the lookups hit
                // the same strings that were exported.
                if (childControl.Tag == null || !childControl.Tag.Equals("frzel3"))
                {
                    if (childControl.GetType() == typeof (TwImagePageView))
                    {
                        var imagePageView = (TwImagePageView) childControl;
                        imagePageView.TitleText = manager.mergeWithLang(imagePageView.TitleText);
                        imagePageView.SelectedTextKeyword = manager.mergeWithLang(imagePageView.SelectedTextKeyword);
                        imagePageView.LoadingText = manager.mergeWithLang(imagePageView.LoadingText);
                    }
                    else if (childControl.GetType() == typeof (TwPageView))
                    {
                        TwPageView pageView = (TwPageView) childControl;
                        pageView.TitleText = manager.mergeWithLang(pageView.TitleText);
                        pageView.LoadingText = manager.mergeWithLang(pageView.LoadingText);
                    }

                    if (childControl.ContextMenu != null)
                    {
                        foreach (MenuItem item in childControl.ContextMenu.MenuItems)
                        {
                            item.Text = manager.mergeWithLang(item.Text);
                        }
                    }

                    // The child's text is replaced before recursing into its own children.
                    childControl.Text = manager.mergeWithLang(childControl.Text);
                    iterateFormAndMergeTextsToResources(childControl, manager);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void mergeStaticFieldsFromClassTextsToResources(LanguageManager manager)
        {
            FieldInfo[] fieldInfos = typeof (ExamResources.ExamStrings).GetFields(BindingFlags.NonPublic | BindingFlags.Static);

            for (int i = 0; i < fieldInfos.Length; i++)
            {
                FieldInfo field = fieldInfos[i];
                if (field.IsLiteral || field.IsInitOnly)
                {
                    continue;
                }

                // A null field becomes "" here, because string.Concat(null) is "" and
                // mergeWithLang returns blank text unchanged.
                field.SetValue(null, manager.mergeWithLang(string.Concat(field.GetValue(null))));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SaveStringToLangPackageXML(XmlWriter resourceXML, string data)
        {
            if (data == null)
            {
                return;
            }

            // Whitespace-only text such as "  " is skipped as well as empty text.
            if (data.Trim().Length <= 0)
            {
                return;
            }

            if (doneStrings.Contains(data))
            {
                return;
            }

            // Key and value are written the same, for example key="Open" value="Open", so
            // translating means editing only value.
            resourceXML.WriteStartElement("langString");
            resourceXML.WriteAttributeString("key", data);
            resourceXML.WriteAttributeString("value", data);
            resourceXML.WriteEndElement();
            // Flushing after each element pushes it to the file at once rather than at the end of
            // the export.
            resourceXML.Flush();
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

            // A text without an entry comes back unchanged. For example, "Open " with a trailing
            // space is returned as is when only "Open" is mapped.
            if (!this.languageSet.ContainsKey(text))
            {
                return text;
            }

            return this.languageSet[text];
        }
    }
}
