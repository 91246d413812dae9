/*
 * Reads and writes string values in an INI-format file through the Windows profile-string
 * functions in kernel32. FilePath must be set before either method is called.
 */
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Config
{
	internal class IniFile
	{
		public string FilePath;

		[DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
		private static extern long WritePrivateProfileString(string sec, string key, string val, string filePath);

		[DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
		private static extern int GetPrivateProfileString(string sec, string key, string def, StringBuilder retVal, int size, string filePath);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteIniValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, this.FilePath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReadIniValue(string Section, string Key, string def = "")
		{
			// The native call fills at most 1024 characters, so longer values come back cut short.
			StringBuilder buffer = new StringBuilder(1024);
			// An empty default is passed to the native call, so a missing key and an empty value
			// both return a length of 0. In either case the caller's def is returned.
			if (GetPrivateProfileString(Section, Key, "", buffer, 1024, this.FilePath) > 0)
			{
				return buffer.ToString();
			}
			return def;
		}
	}
}
