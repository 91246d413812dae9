/*
 * Localizes Windows Forms screens and static string fields from XML language files whose items map
 * a hash-based key to display text. Export walks a control tree and a class's static fields,
 * writing one item per key, and translation walks the same trees with the same key formula,
 * replacing each text with the value loaded into a per-call dictionary. The language folder comes
 * from a per-product registry value or falls back to a folder beside the assembly. The selected
 * language is read from a small XML file or from a custom delegate. Merging joins the items of
 * several language files into one through a temp file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using BelreTo.Controls;
using BelreTo.Forms;
namespace TwLanguage
{
	public partial class LanguageManager
	{
		private const string LocalizationDisabledTag = "LocalizationDisabled";
		/// <summary>
		/// Directory that GetLanguageFilePath puts in front of a language name to find its file.
		/// </summary>
		private string languageRootDir;
		/// <summary>
		/// Key-to-text map for the loaded language, refilled by LoadLanguageDictionary and read
		/// only by ResolveLanguageString.
		/// </summary>
		private Dictionary<string, string> languageDictionary;
		/// <summary>
		/// Keys already written during the current export, shared by every export method and
		/// cleared at the start of each GenerateLanguageResourceXML call, so a key repeated
		/// anywhere in the trees is written once with its first text.
		/// </summary>
		private static List<string> exportedKeys;
		/// <summary>
		/// When set, GetSelectedLanguage returns this delegate's result and ignores the product ID
		/// and every selection file.
		/// </summary>
		public static LanguageManager.GetSelectedLanguageCustomFunc GetSelectedLanguageCustom;
		/// <summary>
		/// Merges with a completion message and an explorer window, keeping the source files.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MergeXMLs(List<string> filesToMerge, string mergeToXML)
		{
			LanguageManager.MergeXMLs(filesToMerge, mergeToXML, false, false);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MergeXMLs(List<string> filesToMerge, string mergeToXML, bool silent, bool deleteOrig)
		{
			// Any earlier merged file is removed first, so the result holds only items from the
			// files in this list.
			string mergedFile = mergeToXML + LanguageStrings.LanguageFileExtension;
			if (File.Exists(mergedFile))
			{
				File.Delete(mergedFile);
			}
			foreach (string file in filesToMerge)
			{
				// Each call rewrites the merged file as its current items followed by this file's
				// items, so items end up in list order and duplicate keys are all kept;
				// LoadLanguageDictionary later keeps the first one, so earlier files win.
				LanguageManager.MergeLanguageFile(file, mergeToXML, deleteOrig);
			}
			if (!silent)
			{
				MessageBox.Show(LanguageStrings.MergeCompletedMessage + new FileInfo(mergedFile).FullName, LanguageStrings.MergeCompletedCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// Starts the process named by ExplorerProcess with the select argument and the
				// merged file's full path.
				Process.Start(LanguageStrings.ExplorerProcess, LanguageStrings.ExplorerSelectArgument + new FileInfo(mergedFile).FullName);
			}
		}
		/// <summary>
		/// Appends one source file to the merged file: the merged file cannot be written while it
		/// is being read, so both are copied into a temp file, which then replaces the merged file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void MergeLanguageFile(string sourceFile, string mergeToXML, bool deleteOrig)
		{
			string mergedFile = mergeToXML + LanguageStrings.LanguageFileExtension;
			string tempFile = mergeToXML + LanguageStrings.TempFileSuffix;
			if (File.Exists(tempFile))
			{
				File.Delete(tempFile);
			}
			XmlWriter writer = XmlWriter.Create(tempFile, LanguageManager.CreateWriterSettings());
			try
			{
				writer.WriteStartElement(LanguageStrings.RootElement);
				// Merged items come before source items; a missing file is skipped by
				// CopyLanguageItems, so the first merge copies only the source.
				LanguageManager.CopyLanguageItems(mergedFile, writer);
				LanguageManager.CopyLanguageItems(sourceFile, writer);
			}
			finally
			{
				// The writer must be closed before the delete and move below, or the temp file
				// would still be locked and incomplete; a failed copy closes it too.
				writer.Close();
			}
			// File.Move throws if its destination exists, so the old merged file is deleted first;
			// the source is deleted only on request and only after the temp file is complete.
			if (File.Exists(mergedFile))
			{
				File.Delete(mergedFile);
			}
			if (deleteOrig && File.Exists(sourceFile))
			{
				File.Delete(sourceFile);
			}
			File.Move(tempFile, mergedFile);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static XmlWriterSettings CreateWriterSettings()
		{
			return new XmlWriterSettings
			{
				Indent = true,
				IndentChars = LanguageStrings.IndentChars,
				NewLineOnAttributes = true
			};
		}
		/// <summary>
		/// Copies each item's key and value attributes from one language file into an open writer;
		/// a missing file adds nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void CopyLanguageItems(string file, XmlWriter writer)
		{
			if (!File.Exists(file))
			{
				return;
			}
			XmlDocument document = new XmlDocument();
			// With no resolver, external resources named in the file are not fetched while
			// loading.
			document.XmlResolver = null;
			document.Load(file);
			foreach (XmlNode node in document.SelectNodes(LanguageStrings.ItemXPath))
			{
				writer.WriteStartElement(LanguageStrings.ItemElement);
				// Here each item must carry both attributes, because the Value is read without a
				// null check, whereas LoadLanguageDictionary skips incomplete items.
				writer.WriteAttributeString(LanguageStrings.KeyAttribute, node.Attributes[LanguageStrings.KeyAttribute].Value);
				writer.WriteAttributeString(LanguageStrings.ValueAttribute, node.Attributes[LanguageStrings.ValueAttribute].Value);
				writer.WriteEndElement();
				writer.Flush();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetLanguageFilePath(String language)
		{
			// Joins root folder, separator, language name and extension, so the language name is
			// also the file's base name.
			return this.languageRootDir + LanguageStrings.PathSeparator + language + LanguageStrings.LanguageFileExtension;
		}
		/// <summary>
		/// Returns false and leaves the dictionary as it was when the language has no file;
		/// otherwise refills it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool LoadLanguage(String language)
		{
			string path = this.GetLanguageFilePath(language);
			if (!File.Exists(path))
			{
				return false;
			}
			this.LoadLanguageDictionary(path);
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadLanguageDictionary(String path)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(path);
			// Clearing after Load means a file that fails to parse leaves the previous language in
			// place.
			this.languageDictionary.Clear();
			foreach (XmlNode node in document.SelectNodes(LanguageStrings.ItemXPath))
			{
				if (node.Attributes[LanguageStrings.KeyAttribute] == null)
				{
					continue;
				}
				if (node.Attributes[LanguageStrings.ValueAttribute] == null)
				{
					continue;
				}
				// Items without a key or value are skipped, and for a repeated key the first value
				// stays.
				if (!this.languageDictionary.ContainsKey(node.Attributes[LanguageStrings.KeyAttribute].Value))
				{
					this.languageDictionary.Add(node.Attributes[LanguageStrings.KeyAttribute].Value, node.Attributes[LanguageStrings.ValueAttribute].Value);
				}
			}
		}
		/// <summary>
		/// Exports with each control's runtime Name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GenerateLanguageResourceXML(String fileName, List<Form> controlList, List<Type> constantClassList)
		{
			return LanguageManager.GenerateLanguageResourceXML(fileName, controlList, constantClassList, false);
		}
		/// <summary>
		/// Writes a new language file from the given forms and constant classes and returns its
		/// name; either list may be null and is then skipped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GenerateLanguageResourceXML(String fileName, List<Form> controlList, List<Type> constantClassList, bool designMode)
		{
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = LanguageStrings.IndentChars,
				NewLineOnAttributes = true
			};
			XmlWriter writer = XmlWriter.Create(fileName, settings);
			writer.WriteStartElement(LanguageStrings.RootElement);
			// Clearing here makes deduplication cover this file only; controls are written before
			// constant strings, so a key found in both keeps the control text.
			LanguageManager.exportedKeys.Clear();
			if (controlList != null)
			{
				foreach (Form form in controlList)
				{
					LanguageManager.ExportControl(form, writer, designMode);
				}
			}
			if (constantClassList != null)
			{
				foreach (Type constantClass in constantClassList)
				{
					LanguageManager.ExportConstantString(constantClass, writer);
				}
			}
			writer.Flush();
			writer.Close();
			return fileName;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GenerateLanguageXml(List<Form> controlList, List<Type> constantClassList)
		{
			// The name uses only the millisecond part of the current time, 0 to 999, so at
			// 12:00:05.347 it is prefix + "347" + extension and repeats whenever that part
			// matches; it is relative, so it lands in the current directory.
			return LanguageManager.GenerateLanguageResourceXML(string.Concat(LanguageStrings.GeneratedFilePrefix, DateTime.Now.Millisecond, LanguageStrings.LanguageFileExtension), controlList, constantClassList);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TranslateControls(Control parent)
		{
			LanguageManager.TranslateControls(parent, RegistryLanguageProductId.NotConfigured);
		}
		/// <summary>
		/// Each call builds a fresh manager for the product's folder and loads the selected
		/// language; if that language has no file, no control changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TranslateControls(Control parent, RegistryLanguageProductId productID)
		{
			LanguageManager instance = new LanguageManager(LanguageManager.GetLanguageRootDir(productID));
			if (instance.LoadLanguage(LanguageManager.GetSelectedLanguage(productID)))
			{
				LanguageManager.TranslateControl(parent, instance);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TranslateConstantClass(Type constantClass)
		{
			LanguageManager.TranslateConstantClass(constantClass, RegistryLanguageProductId.NotConfigured);
		}
		/// <summary>
		/// Same flow as TranslateControls, applied to a class's static string fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void TranslateConstantClass(Type constantClass, RegistryLanguageProductId productID)
		{
			LanguageManager instance = new LanguageManager(LanguageManager.GetLanguageRootDir(productID));
			if (instance.LoadLanguage(LanguageManager.GetSelectedLanguage(productID)))
			{
				LanguageManager.TranslateConstantClass(instance, constantClass);
			}
		}
		/// <summary>
		/// Only static non-public fields that are neither const nor readonly are changed; each must
		/// hold a non-null string, or the cast or the hash throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void TranslateConstantClass(LanguageManager instance, Type constantClass)
		{
			FieldInfo[] fields = constantClass.GetFields(BindingFlags.Static | BindingFlags.NonPublic);
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				if (field.IsLiteral || field.IsInitOnly)
				{
					continue;
				}
				// The field's own text serves as both name and text of the key, matching
				// ExportConstantString; after one run the field holds translated text, whose key
				// is normally absent, so a second run leaves it unchanged.
				field.SetValue(null, instance.ResolveLanguageString(LanguageManager.GenerateStringHash((string)field.GetValue(null), (string)field.GetValue(null)), (string)field.GetValue(null)));
			}
		}
		/// <summary>
		/// Walks the control tree exactly as ExportControl does, so keys built from the same names
		/// and texts find the exported items; the root's own Text is not translated unless it is a
		/// TwTabForm subclass.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void TranslateControl(Control control, LanguageManager instance)
		{
			// IsSubclassOf is true only for types derived from TwTabForm, not for TwTabForm
			// itself.
			if (control.GetType().IsSubclassOf(typeof(TwTabForm)))
			{
				TwTabForm tabForm = (TwTabForm)control;
				tabForm.Title = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(tabForm.Name, tabForm.Title), tabForm.Title);
				tabForm.SubTitle = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(tabForm.Name, tabForm.SubTitle), tabForm.SubTitle);
			}
			foreach (Control child in control.Controls)
			{
				// The continue comes before the recursion, so a child tagged NoTranslationTag
				// keeps its whole subtree untranslated.
				if (child.Tag != null && child.Tag.Equals(LanguageStrings.NoTranslationTag))
				{
					continue;
				}
				// Types are compared exactly, so a subclass of these controls gets only the common
				// Text and context-menu handling.
				if (child.GetType() == typeof(TwImagePageView))
				{
					TwImagePageView imagePageView = (TwImagePageView)child;
					imagePageView.TitleText = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(imagePageView.Name, imagePageView.TitleText), imagePageView.TitleText);
					imagePageView.SelectedTextKeyword = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(imagePageView.Name, imagePageView.SelectedTextKeyword), imagePageView.SelectedTextKeyword);
					imagePageView.LoadingText = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(imagePageView.Name, imagePageView.LoadingText), imagePageView.LoadingText);
				}
				else if (child.GetType() == typeof(TwPageView))
				{
					TwPageView pageView = (TwPageView)child;
					if (pageView.TitleText != null)
					{
						pageView.TitleText = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(pageView.Name, pageView.TitleText), pageView.TitleText);
					}
					if (pageView.LoadingText != null)
					{
						pageView.LoadingText = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(pageView.Name, pageView.LoadingText), pageView.LoadingText);
					}
				}
				else if (child.GetType() == typeof(TwListBox))
				{
					TwListBox listBox = (TwListBox)child;
					listBox.HeaderName = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(listBox.Name, listBox.HeaderName), listBox.HeaderName);
				}
				else if (child.GetType() == typeof(TwListViewEx))
				{
					TwListViewEx listView = (TwListViewEx)child;
					foreach (ColumnHeader column in listView.Columns)
					{
						// Columns are keyed by the list view's Name plus the column text, so equal
						// headers in one list share one key.
						column.Text = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(listView.Name, column.Text), column.Text);
					}
				}
				else if (child.GetType() == typeof(MenuStrip))
				{
					LanguageManager.TranslateControl(((MenuStrip)child).Items, instance);
				}
				if (child.ContextMenu != null)
				{
					foreach (MenuItem menuItem in child.ContextMenu.MenuItems)
					{
						menuItem.Text = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(menuItem.Name, menuItem.Text), menuItem.Text);
					}
				}
				// Every child that was not skipped gets its Text translated, after its special
				// properties and before its own children.
				child.Text = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(child.Name, child.Text), child.Text);
				LanguageManager.TranslateControl(child, instance);
			}
		}
		/// <summary>
		/// Stores the selection by setting the text of every item in the selection file, creating
		/// that file with the default language first if needed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSelectedLanguage(string language, RegistryLanguageProductId productID)
		{
			string path = LanguageManager.GetLanguageRootDir(productID) + LanguageStrings.SelectedLanguageFileName;
			if (productID == RegistryLanguageProductId.TSPrintClient)
			{
				// For TSPrintClient the file sits in the parent of the assembly's folder, the same
				// place GetSelectedLanguage uses as its fallback.
				path = Directory.GetParent(LanguageManager.GetAssemblyLocation()).FullName + LanguageStrings.SelectedLanguageFileName;
			}
			if (!File.Exists(path))
			{
				LanguageManager.CreateLanguageLocaleFile(path);
			}
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(path);
			foreach (XmlNode node in document.DocumentElement.SelectNodes(LanguageStrings.ItemXPath))
			{
				node.InnerText = language;
			}
			document.Save(path);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetSelectedLanguage()
		{
			return LanguageManager.GetSelectedLanguage(RegistryLanguageProductId.NotConfigured);
		}
		/// <summary>
		/// Order of lookup: custom delegate, product folder file, file in the assembly folder's
		/// parent, then DefaultLanguage; a file there must contain at least one item, whose text is
		/// returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetSelectedLanguage(RegistryLanguageProductId productID)
		{
			if (LanguageManager.GetSelectedLanguageCustom != null)
			{
				return LanguageManager.GetSelectedLanguageCustom();
			}
			string path = LanguageManager.GetLanguageRootDir(productID) + LanguageStrings.SelectedLanguageFileName;
			string fallbackPath = Directory.GetParent(LanguageManager.GetAssemblyLocation()).FullName + LanguageStrings.SelectedLanguageFileName;
			if (File.Exists(path))
			{
				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.Load(path);
				return document.SelectSingleNode(LanguageStrings.ItemXPath).InnerText;
			}
			if (File.Exists(fallbackPath))
			{
				XmlDocument fallbackDocument = new XmlDocument();
				fallbackDocument.XmlResolver = null;
				fallbackDocument.Load(fallbackPath);
				return fallbackDocument.SelectSingleNode(LanguageStrings.ItemXPath).InnerText;
			}
			return LanguageStrings.DefaultLanguage;
		}
		/// <summary>
		/// Writes a selection file with a root and one item holding DefaultLanguage as element
		/// text, not as attributes; closing the writer ends the open root.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void CreateLanguageLocaleFile(string filePath)
		{
			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = LanguageStrings.IndentChars,
				NewLineOnAttributes = true
			};
			XmlWriter writer = XmlWriter.Create(filePath, settings);
			writer.WriteStartElement(LanguageStrings.RootElement);
			writer.WriteStartElement(LanguageStrings.ItemElement);
			writer.WriteString(LanguageStrings.DefaultLanguage);
			writer.WriteEndElement();
			writer.Flush();
			writer.Close();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] GetSupportedLanguages()
		{
			return LanguageManager.GetSupportedLanguages(RegistryLanguageProductId.NotConfigured);
		}
		/// <summary>
		/// Lists language names from the product's language folder, or an empty array when the
		/// folder does not exist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] GetSupportedLanguages(RegistryLanguageProductId productID)
		{
			List<string> languages = new List<string>();
			string rootDir = LanguageManager.GetLanguageRootDir(productID);
			if (!Directory.Exists(rootDir))
			{
				return languages.ToArray();
			}
			string[] files = Directory.GetFiles(rootDir, LanguageStrings.LanguageFileSearchPattern);
			for (int i = 0; i < files.Length; i++)
			{
				// Replace removes every occurrence of the extension, not only the suffix; a file
				// named "X" + extension yields "X".
				string language = Path.GetFileName(files[i]).Replace(LanguageStrings.LanguageFileExtension, "");
				languages.Add(language);
			}
			return languages.ToArray();
		}
		/// <summary>
		/// Reads the product's folder from the registry; null and empty values are returned
		/// unchanged, so GetLanguageRootDir falls back to the pack folder.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetLanguageDirectoryPath(RegistryLanguageProductId productID)
		{
			string path = RegistryHelper.GetValue(LanguageStrings.RegistryKeyPrefix + LanguageManager.GetProductIDFolderName(productID), LanguageStrings.RegistryValueName);
			if (path == null)
			{
				return path;
			}
			if (path.Length <= 0)
			{
				return path;
			}
			// Trims, then drops one leading and one trailing QuoteCharacter: a value of spaces,
			// QuoteCharacter, D, QuoteCharacter, spaces becomes D.
			path = path.Trim();
			if (path.StartsWith(LanguageStrings.QuoteCharacter))
			{
				path = path.Substring(1);
			}
			if (path.EndsWith(LanguageStrings.QuoteCharacter))
			{
				path = path.Substring(0, path.Length - 1);
			}
			return path;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetProductIDFolderName(RegistryLanguageProductId productID)
		{
			// The six product IDs map to their folders; NotConfigured and any other value use
			// DefaultProductFolder.
			switch (productID)
			{
				case RegistryLanguageProductId.TSPrintClient:
					{
						return LanguageStrings.PrintClientFolder;
					}
				case RegistryLanguageProductId.TSPrintServer:
					{
						return LanguageStrings.PrintServerFolder;
					}
				case RegistryLanguageProductId.TSScanClient:
					{
						return LanguageStrings.ScanClientFolder;
					}
				case RegistryLanguageProductId.TSScanServer:
					{
						return LanguageStrings.ScanServerFolder;
					}
				case RegistryLanguageProductId.TSWebCamClient:
					{
						return LanguageStrings.WebCamClientFolder;
					}
				case RegistryLanguageProductId.TSWebCamServer:
					{
						return LanguageStrings.WebCamServerFolder;
					}
				default:
					{
						return LanguageStrings.DefaultProductFolder;
					}
			}
		}
		/// <summary>
		/// Ignores the registry and always returns the pack folder beside the assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLanguageRootDir()
		{
			return LanguageManager.GetLanguagePackPath();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLanguageRootDir(RegistryLanguageProductId productID)
		{
			// The registry folder is used only when it is set and exists; otherwise the pack
			// folder beside the assembly is used.
			string path = LanguageManager.GetLanguageDirectoryPath(productID);
			if (path == null)
			{
				return LanguageManager.GetLanguagePackPath();
			}
			if (!Directory.Exists(path))
			{
				return LanguageManager.GetLanguagePackPath();
			}
			return path;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetLanguagePackPath()
		{
			// Plain concatenation, so LanguagePackFolder supplies any separator.
			return LanguageManager.GetAssemblyLocation() + LanguageStrings.LanguagePackFolder;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetAssemblyLocation()
		{
			// CodeBase is a URI, so its escaped path is unescaped, turning %20 back into spaces,
			// before the file name is removed.
			UriBuilder assembly = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
			return Path.GetDirectoryName(Uri.UnescapeDataString(assembly.Path));
		}
		/// <summary>
		/// Recursively translates menu items and their drop-down items; entries that are not
		/// ToolStripMenuItem or a subclass, such as separators, are skipped along with anything
		/// beneath them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void TranslateControl(ToolStripItemCollection itemCollection, LanguageManager instance)
		{
			foreach (ToolStripItem toolStripItem in itemCollection)
			{
				ToolStripMenuItem item = toolStripItem as ToolStripMenuItem;
				if (item == null)
				{
					continue;
				}
				item.Text = instance.ResolveLanguageString(LanguageManager.GenerateStringHash(item.Name, item.Text), item.Text);
				LanguageManager.TranslateControl(item.DropDownItems, instance);
			}
		}
		/// <summary>
		/// Exports the same fields that TranslateConstantClass changes, keyed the same way, so the
		/// two stay in step.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ExportConstantString(Type constantClass, XmlWriter writer)
		{
			FieldInfo[] fields = constantClass.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField);
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				if (field.IsLiteral || field.IsInitOnly)
				{
					continue;
				}
				// Arguments run left to right, so a null field is first rendered as empty and then
				// makes the hash throw before anything is written.
				LanguageManager.WriteLanguageItem(writer, string.Concat(field.GetValue(null)), LanguageManager.GenerateStringHash((string)field.GetValue(null), (string)field.GetValue(null)));
			}
		}
		/// <summary>
		/// Mixes characters in pairs: even positions into h1, odd positions into h2, each step
		/// multiplying by 33 through a shift and add and then XOR-ing the character. For "abc", i=0
		/// mixes 'a' into h1 and 'b' into h2, and i=2 mixes 'c' into h1 then stops at the last
		/// index. An empty string returns the combination of the two seeds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static int ComputeStringHash(string text)
		{
			int h1 = 352654597;
			int h2 = h1;
			for (int i = 0; i < text.Length; i += 2)
			{
				h1 = ((h1 << 5) + h1) ^ text[i];
				if (i == text.Length - 1)
				{
					break;
				}
				h2 = ((h2 << 5) + h2) ^ text[i + 1];
			}
			// In the default unchecked context the multiply and add wrap on overflow instead of
			// throwing.
			return h1 + h2 * 1566083941;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GenerateStringHash(string name, string text)
		{
			// A key is "abs(hash(name))" + HashSeparator + "abs(hash(text))". Callers pass the
			// owner's Name and the display text, so the same text under two names gets two keys.
			// Math.Abs throws OverflowException if a hash equals int.MinValue. A null name or
			// text throws when the hash reads its Length.
			return string.Concat(Math.Abs(LanguageManager.ComputeStringHash(name)), LanguageStrings.HashSeparator, Math.Abs(LanguageManager.ComputeStringHash(text)));
		}
		/// <summary>
		/// Writes an item for each translatable text under this control, visiting children in the
		/// same order and with the same branches as TranslateControl.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ExportControl(Control control, XmlWriter writer, bool designMode)
		{
			if (control.GetType().IsSubclassOf(typeof(TwTabForm)))
			{
				TwTabForm tabForm = (TwTabForm)control;
				LanguageManager.WriteLanguageItem(writer, tabForm.Title, LanguageManager.GenerateStringHash(tabForm.Name, tabForm.Title));
				LanguageManager.WriteLanguageItem(writer, tabForm.SubTitle, LanguageManager.GenerateStringHash(tabForm.Name, tabForm.SubTitle));
			}
			foreach (Control child in control.Controls)
			{
				if (child.Tag != null && child.Tag.Equals(LanguageStrings.NoTranslationTag))
				{
					continue;
				}
				if (child.GetType() == typeof(TwImagePageView))
				{
					TwImagePageView imagePageView = (TwImagePageView)child;
					LanguageManager.WriteLanguageItem(writer, imagePageView.TitleText, LanguageManager.GenerateStringHash(imagePageView.Name, imagePageView.TitleText));
					LanguageManager.WriteLanguageItem(writer, imagePageView.SelectedTextKeyword, LanguageManager.GenerateStringHash(imagePageView.Name, imagePageView.SelectedTextKeyword));
					LanguageManager.WriteLanguageItem(writer, imagePageView.LoadingText, LanguageManager.GenerateStringHash(imagePageView.Name, imagePageView.LoadingText));
				}
				else if (child.GetType() == typeof(TwPageView))
				{
					TwPageView pageView = (TwPageView)child;
					if (pageView.TitleText != null)
					{
						LanguageManager.WriteLanguageItem(writer, pageView.TitleText, LanguageManager.GenerateStringHash(pageView.Name, pageView.TitleText));
					}
					if (pageView.LoadingText != null)
					{
						LanguageManager.WriteLanguageItem(writer, pageView.LoadingText, LanguageManager.GenerateStringHash(pageView.Name, pageView.LoadingText));
					}
				}
				else if (child.GetType() == typeof(TwListBox))
				{
					TwListBox listBox = (TwListBox)child;
					LanguageManager.WriteLanguageItem(writer, listBox.HeaderName, LanguageManager.GenerateStringHash(listBox.Name, listBox.HeaderName));
				}
				else if (child.GetType() == typeof(TwListViewEx))
				{
					TwListViewEx listView = (TwListViewEx)child;
					foreach (ColumnHeader column in listView.Columns)
					{
						LanguageManager.WriteLanguageItem(writer, column.Text, LanguageManager.GenerateStringHash(listView.Name, column.Text));
					}
				}
				else if (child.GetType() == typeof(MenuStrip))
				{
					LanguageManager.ExportControl(((MenuStrip)child).Items, writer);
				}
				if (child.ContextMenu != null)
				{
					foreach (MenuItem menuItem in child.ContextMenu.MenuItems)
					{
						LanguageManager.WriteLanguageItem(writer, menuItem.Text, LanguageManager.GenerateStringHash(menuItem.Name, menuItem.Text));
					}
				}
				string name = child.Name;
				if (designMode)
				{
					// In design mode the Name comes from the component's property descriptor, so
					// the key uses the name shown in the designer.
					name = (string)TypeDescriptor.GetProperties(child)[LanguageStrings.NamePropertyName].GetValue(child);
				}
				LanguageManager.WriteLanguageItem(writer, child.Text, LanguageManager.GenerateStringHash(name, child.Text));
				LanguageManager.ExportControl(child, writer, designMode);
			}
		}
		/// <summary>
		/// Recursively exports items whose type is exactly ToolStripMenuItem, with their drop-down
		/// items; other entries and their children are not written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ExportControl(ToolStripItemCollection itemCollection, XmlWriter writer)
		{
			foreach (ToolStripItem toolStripItem in itemCollection)
			{
				if (toolStripItem.GetType() == typeof(ToolStripMenuItem))
				{
					ToolStripMenuItem item = (ToolStripMenuItem)toolStripItem;
					LanguageManager.WriteLanguageItem(writer, item.Text, LanguageManager.GenerateStringHash(item.Name, item.Text));
					LanguageManager.ExportControl(item.DropDownItems, writer);
				}
			}
		}
		/// <summary>
		/// Writes one item unless the text is null or only whitespace or the key was already
		/// exported; the value keeps the untrimmed text, and the key is recorded only after it is
		/// written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void WriteLanguageItem(XmlWriter writer, String text, String key)
		{
			if (text == null)
			{
				return;
			}
			if (text.Trim().Length <= 0)
			{
				return;
			}
			if (LanguageManager.exportedKeys.Contains(key))
			{
				return;
			}
			writer.WriteStartElement(LanguageStrings.ItemElement);
			writer.WriteAttributeString(LanguageStrings.KeyAttribute, key);
			writer.WriteAttributeString(LanguageStrings.ValueAttribute, text);
			writer.WriteEndElement();
			writer.Flush();
			LanguageManager.exportedKeys.Add(key);
		}
		/// <summary>
		/// Returns the loaded translation for a key, or the caller's current text when the key is
		/// null, blank or not loaded, so untranslated texts stay as they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string ResolveLanguageString(String key, String defaultText)
		{
			if (key == null)
			{
				return defaultText;
			}
			if (key.Trim().Length <= 0)
			{
				return defaultText;
			}
			if (!this.languageDictionary.ContainsKey(key))
			{
				return defaultText;
			}
			return this.languageDictionary[key];
		}
		static LanguageManager()
		{
			// Creates the shared key list once, before any static member of the class is used.
			LanguageManager.exportedKeys = new List<string>();
			LanguageManager.GetSelectedLanguageCustom = null;
		}
	}
}
