/*
 * Exposes the tab and window options to the XML store as string key/value pairs and parses them
 * back one key at a time. GetKeyValues turns each bool and int into text with ToString, and
 * SetKeyValue reverses that with TryParse, ignoring keys it does not know.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MivaToNS;
using MivaToNS.Settings;

namespace MivaToNS.Settings
{
	public class TabSettings : MivaToNS.Persistence.ITabSettings
	{
		public string DefaultTab;

		public bool SideBarCollapsed;

		public bool CameraDialogCollapsed;

		public bool EnableTransparency;

		public bool RememberLastUsed;

		public string LastUsed;

		// Opacity of the windows when transparency is enabled (255 is opaque).
		public int TransparencyAlpha = 230;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetTabName()
		{
			return "TabSettings";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Dictionary<string, object> GetKeyValues()
		{
			return new Dictionary<string, object>
				{
					{"DefaultTab", this.DefaultTab},
					{"SideBarCollapsed", this.SideBarCollapsed.ToString()},
					{"CameraDialogCollapsed", this.CameraDialogCollapsed.ToString()},
					{"EnableTransparency", this.EnableTransparency.ToString()},
					{"TransparencyAlpha", this.TransparencyAlpha.ToString()},
					{"RememberLastUsed", this.RememberLastUsed.ToString()},
					{"LastUsed", this.LastUsed}
				};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetKeyValue(string key, object objValue)
		{
			if (key == "DefaultTab")
			{
				// A null value clears the tab name.
				this.DefaultTab = (string)objValue;
			}
			else if (key == "SideBarCollapsed")
			{
				// TryParse writes its out field even when parsing fails, so unreadable text resets
				// the option to false.
				bool.TryParse((string)objValue, out this.SideBarCollapsed);
			}
			else if (key == "CameraDialogCollapsed")
			{
				bool.TryParse((string)objValue, out this.CameraDialogCollapsed);
			}
			else if (key == "EnableTransparency")
			{
				bool.TryParse((string)objValue, out this.EnableTransparency);
			}
			else if (key == "TransparencyAlpha")
			{
				// Unparsable text sets the alpha to 0, not back to the 230 default: "abc" gives 0.
				int.TryParse((string)objValue, out this.TransparencyAlpha);
			}
			else if (key == "RememberLastUsed")
			{
				bool.TryParse((string)objValue, out this.RememberLastUsed);
			}
			else if (key == "LastUsed")
			{
				this.LastUsed = (string)objValue;
			}
		}
	}
}
