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
			// Every value is a string, so each one is saved as a single element. Booleans write as
			// "True" or "False", which bool.TryParse reads back.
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

		/// <summary>
		/// The key names here must match GetKeyValues exactly. An unknown key is ignored without
		/// error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetKeyValue(string key, object objValue)
		{
			if (key == "DefaultTab")
			{
				this.DefaultTab = (string)objValue;
			}
			else
			{
				bool flag = key == "SideBarCollapsed";
				if (flag)
				{
					// If parsing fails, TryParse sets the field to false, not to its previous
					// value.
					bool.TryParse((string)objValue, out this.SideBarCollapsed);
				}
				else
				{
					bool flag3 = key == "CameraDialogCollapsed";
					if (flag3)
					{
						bool.TryParse((string)objValue, out this.CameraDialogCollapsed);
					}
					else
					{
						bool flag5 = key == "EnableTransparency";
						if (flag5)
						{
							bool.TryParse((string)objValue, out this.EnableTransparency);
						}
						else
						{
							bool flag6 = key == "TransparencyAlpha";
							if (flag6)
							{
								// If parsing fails, the alpha becomes 0. Its range is not checked
								// here.
								int.TryParse((string)objValue, out this.TransparencyAlpha);
							}
							else
							{
								bool flag7 = key == "RememberLastUsed";
								if (flag7)
								{
									bool.TryParse((string)objValue, out this.RememberLastUsed);
								}
								else
								{
									bool flag9 = key == "LastUsed";
									if (flag9)
									{
										this.LastUsed = (string)objValue;
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
