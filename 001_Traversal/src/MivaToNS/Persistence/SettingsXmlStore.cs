/*
 * Keeps four settings sections and saves them as one XML file at GlobalAccess.SettingsSavePath,
 * under a RemoteSettings root with one element per section. Create builds the store with each
 * section's defaults, writes those defaults out when no file exists yet, and then always loads the
 * file back into the sections. Loading and saving both go through each section's GetKeyValues, so
 * a key's current value type decides whether it is stored as a text element or as a list of
 * id-tagged children; values of any other type are skipped both ways.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml;
using MivaToNS.Settings;
using MivaToMain.Settings;

namespace MivaToNS.Persistence
{
	class SettingsXmlStore
	{
		public TabSettings TabSection = new TabSettings();
		public GeneralSettings GeneralSection = new GeneralSettings();
		public CameraSettings CameraSection = new CameraSettings();
		public XRaySettings XRaySection = new XRaySettings(); 
		
		/// <summary>
		/// Directory of the executing assembly's code base, with escaped characters such as %20
		/// turned back into spaces.
		/// </summary>
		string AssemblyDirectory
		{
			get
			{
				Assembly coreAssembly = Assembly.GetExecutingAssembly();
				UriBuilder uri = new UriBuilder(coreAssembly.CodeBase);
				return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path)); 
			}
		}

		internal static string JoinStrings(string[] values)
		{
			return String.Join(",", Array.ConvertAll(values, x => x.ToString()));
		}

		/// <summary>
		/// Values holding a comma do not round-trip: {"a,b","c"} joins to "a,b,c" and splits back
		/// into three items.
		/// </summary>
		internal static string[] SplitList(string text)
		{
			return text.Split(',');
		}

		void loadFile(string path)
		{
			XmlDocument loadedSettings = new XmlDocument();
			// With no resolver the loader fetches no external DTDs or entities that the file
			// refers to.
			loadedSettings.XmlResolver = null;
			loadedSettings.Load(path);

			loadSettings(loadedSettings, this.GeneralSection);
			loadSettings(loadedSettings, this.CameraSection);
			loadSettings(loadedSettings, this.TabSection);
			loadSettings(loadedSettings, this.XRaySection);
		}

		void loadSettings(XmlDocument document, ITabSettings settings)
		{
			Dictionary<string, object> keyValues = settings.GetKeyValues();
			foreach (string key in keyValues.Keys)
			{
				// The type of the current value chooses the format: a string (or a value not set
				// yet) is one text element, a dictionary is a list of child elements with an id
				// attribute.
				if (keyValues[key] is string || keyValues[key] == null)
				{
					// A missing element leaves the section's current value as it is.
					XmlNode node = document.DocumentElement.SelectSingleNode("/RemoteSettings/" + settings.GetTabName() + "/" + key);
					if (node != null)
						settings.SetKeyValue(key, node.InnerText);
				}
				else if (keyValues[key] is Dictionary<string, string>)
				{
					XmlNode nodes = document.DocumentElement.SelectSingleNode("/RemoteSettings/" + settings.GetTabName() + "/" + key);
					if (nodes != null)
					{
						Dictionary<string, string> valuePairs = new Dictionary<string, string>();
						foreach (XmlNode node in nodes)
						{
							if (node.Attributes["id"] != null)
							{
								string id = node.Attributes["id"].Value;
								string value = node.InnerText;
								// Children without an id are skipped; a repeated id makes Add
								// throw.
								valuePairs.Add(id, value);
							}
						}
						settings.SetKeyValue(key, valuePairs);
					}
				}
			}
		}

		public void SaveSettings()
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "    ";
			settings.NewLineOnAttributes = true;

			using (XmlWriter writer = XmlWriter.Create(GlobalAccess.SettingsSavePath, settings))
			{
				writer.WriteStartElement("RemoteSettings");
				saveGroup(writer, this.GeneralSection);
				saveGroup(writer, this.CameraSection);
				saveGroup(writer, this.TabSection);
				saveGroup(writer, this.XRaySection);

				writer.WriteEndElement();
				writer.Flush();
			}
		}

		internal static SettingsXmlStore Create()
		{
			SettingsXmlStore store = new SettingsXmlStore();
			// The defaults are written before loading so that the load always has a file to read.
			if (!File.Exists(GlobalAccess.SettingsSavePath))
				store.SaveSettings();
			store.loadFile(GlobalAccess.SettingsSavePath);
			return store;
		}

		void saveGroup(XmlWriter writer, ITabSettings settings)
		{
			Dictionary<string, object> keyValues = settings.GetKeyValues();
			writer.WriteStartElement(settings.GetTabName());
			foreach (string key in keyValues.Keys)
			{
				if (keyValues[key] is string || keyValues[key] == null)
				{
					// A null value is written as an empty element and reads back as an empty
					// string, so a DefaultTab of null becomes "".
					writer.WriteElementString(key, (string)keyValues[key]);
				}
				else if (keyValues[key] is Dictionary<string, string>)
				{
					Dictionary<string, string> valuePairs = (Dictionary<string, string>)keyValues[key];
					writer.WriteStartElement(key);
					foreach (KeyValuePair<string, string> valuePair in valuePairs)
					{
						writer.WriteStartElement("valuePair");
						writer.WriteAttributeString("id", valuePair.Key);
						writer.WriteValue(valuePair.Value);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
	}
}
