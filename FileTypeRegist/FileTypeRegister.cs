using System;
using Microsoft.Win32;

namespace FileTypeRegist
{
	/// <summary>
	/// A document type to register: its extension, description, icon and the program that opens
	/// it. The editor registers its own .tps documents.
	/// </summary>
	public class FileTypeInfo
	{
		public string ExtendName = ".tps";
		public string Description = "TP Editor Document";
		public string IconPath;
		public string FileExePath;

		public FileTypeInfo()
		{
		}

		public FileTypeInfo(string iconPath, string exePath)
		{
			IconPath = iconPath;
			FileExePath = exePath;
		}
	}

	/// <summary>
	/// Registers a document type with the system's file associations (HKEY_CLASSES_ROOT):
	/// .ext names a type key "extfile" whose shell\open\command starts the program with the
	/// document.
	/// </summary>
	public static class FileTypeRegister
	{
		private static string TypeKeyName(string extendName)
		{
			return extendName.TrimStart('.') + "file";
		}

		public static void RegisterFileType(FileTypeInfo info)
		{
			string typeKeyName = TypeKeyName(info.ExtendName);
			using (RegistryKey extKey = Registry.ClassesRoot.CreateSubKey(info.ExtendName))
			{
				extKey.SetValue("", typeKeyName);
			}
			using (RegistryKey typeKey = Registry.ClassesRoot.CreateSubKey(typeKeyName))
			{
				typeKey.SetValue("", info.Description);
				using (RegistryKey iconKey = typeKey.CreateSubKey("DefaultIcon"))
				{
					iconKey.SetValue("", info.IconPath ?? "");
				}
				using (RegistryKey cmdKey = typeKey.CreateSubKey(@"shell\open\command"))
				{
					cmdKey.SetValue("", "\"" + info.FileExePath + "\" \"%1\"");
				}
			}
		}

		public static bool FileTypeRegistered(string extendName)
		{
			using (RegistryKey extKey = Registry.ClassesRoot.OpenSubKey(extendName))
			{
				return extKey != null;
			}
		}

		/// <summary>
		/// What is registered for extendName, or null if nothing is.
		/// </summary>
		public static FileTypeInfo GetFileTypeRegInfo(string extendName)
		{
			if (!FileTypeRegistered(extendName)) return null;
			string typeKeyName = TypeKeyName(extendName);
			FileTypeInfo info = new FileTypeInfo();
			info.ExtendName = extendName;
			using (RegistryKey typeKey = Registry.ClassesRoot.OpenSubKey(typeKeyName))
			{
				if (typeKey == null) return info;
				info.Description = Convert.ToString(typeKey.GetValue(""));
				using (RegistryKey iconKey = typeKey.OpenSubKey("DefaultIcon"))
				{
					if (iconKey != null) info.IconPath = Convert.ToString(iconKey.GetValue(""));
				}
				using (RegistryKey cmdKey = typeKey.OpenSubKey(@"shell\open\command"))
				{
					if (cmdKey != null)
					{
						// "exe" "%1" → exe
						string command = Convert.ToString(cmdKey.GetValue(""));
						int nEnd = command.IndexOf('"', 1);
						info.FileExePath = command.StartsWith("\"") && nEnd > 0 ? command.Substring(1, nEnd - 1) : command;
					}
				}
			}
			return info;
		}
	}
}
