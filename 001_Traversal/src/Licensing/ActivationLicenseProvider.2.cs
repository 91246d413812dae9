using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Licensing
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		internal class MessageTokens
		{
			internal static readonly string ConfigKey01 = ResourceStrings.GetString(41812);
			internal static readonly string ConfigKey02 = ResourceStrings.GetString(41858);
			internal static readonly string ConfigKey03 = ResourceStrings.GetString(41874);
			internal static readonly string ConfigKey04 = ResourceStrings.GetString(41924);
			internal static readonly string ConfigKey05 = ResourceStrings.GetString(41964);
			internal static readonly string ConfigKey06 = ResourceStrings.GetString(42002);
			internal static readonly string ConfigKey07 = ResourceStrings.GetString(42034);
			internal static readonly string ConfigKey08 = ResourceStrings.GetString(42072);
			internal static readonly string ConfigKey09 = ResourceStrings.GetString(42114);
			internal static readonly string ConfigKey10 = ResourceStrings.GetString(42156);
			internal static readonly string ConfigKey11 = ResourceStrings.GetString(42194);
			internal static readonly string ConfigKey12 = ResourceStrings.GetString(42232);
			internal static readonly string ConfigKey13 = ResourceStrings.GetString(42278);
			internal static readonly string ConfigKey14 = ResourceStrings.GetString(42312);
			internal static readonly string ConfigKey15 = ResourceStrings.GetString(42374);
			internal static readonly string ConfigKey16 = ResourceStrings.GetString(42406);
			internal static readonly string ConfigKey17 = ResourceStrings.GetString(42432);
			internal static readonly string ConfigKey18 = ResourceStrings.GetString(42462);
			internal static readonly string ConfigKey19 = ResourceStrings.GetString(42486);
			internal static readonly string ConfigKey20 = ResourceStrings.GetString(42524);
			internal static readonly string ConfigKey21 = ResourceStrings.GetString(42556);
			internal static readonly string ConfigKey22 = ResourceStrings.GetString(42598);
			internal static readonly string ConfigKey23 = ResourceStrings.GetString(42634);
			internal static readonly string ConfigKey24 = ResourceStrings.GetString(42672);
			internal static readonly string ConfigKey25 = ResourceStrings.GetString(42706);
			internal static readonly string ConfigKey26 = ResourceStrings.GetString(42742);
			internal static readonly string ConfigKey27 = ResourceStrings.GetString(42770);
			internal static readonly string ConfigKey28 = ResourceStrings.GetString(42776);
			internal static readonly string ConfigKey29 = ResourceStrings.GetString(42782);
			internal static readonly string ConfigKey30 = ResourceStrings.GetString(42788);
			internal static readonly string ConfigKey31 = ResourceStrings.GetString(42794);
			internal static readonly string ConfigKey32 = ResourceStrings.GetString(42800);
			internal static readonly string ConfigKey33 = ResourceStrings.GetString(42806);
			internal static readonly string ConfigKey34 = ResourceStrings.GetString(42812);
			internal static readonly string ConfigKey35 = ResourceStrings.GetString(42818);
			internal static readonly string ConfigKey36 = ResourceStrings.GetString(42824);
			internal static readonly string ConfigKey37 = ResourceStrings.GetString(42830);
			internal static readonly string ConfigKey38 = ResourceStrings.GetString(42836);
			internal static readonly string ConfigKey39 = ResourceStrings.GetString(42842);
			internal static readonly string ConfigKey40 = ResourceStrings.GetString(8944);
		}

		internal class LicenseData
		{
			internal DateTime CheckStartDate;

			internal DateTime LastSeenDate;

			internal DateTime ExpiryDate;

			internal int DaysRemaining;

			internal int GracePeriodDays;

			internal int EditionLevel;

			internal ulong MachineId;

			internal int UsageCount;

			internal string CustomerName;

			internal bool IsActive;

			internal string ContactEmail;

			internal string ExtraField;

			private string serializedBuffer;

			public LicenseData()
			{
				CheckStartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
				LastSeenDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
				ExpiryDate = new DateTime(1700, 1, 1);
				EditionLevel = 1;
				CustomerName = "";
				IsActive = true;
				ContactEmail = "";
				ExtraField = "";
				serializedBuffer = "";
			}

			internal bool DecryptAndParse(string data, byte[] key, byte[] iv)
			{
				byte[] cipherBytes = Convert.FromBase64String(data);
				System.Security.Cryptography.SymmetricAlgorithm algorithm = ResourceStrings.CreateSymmetricAlgorithm();
				algorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				MemoryStream plainStream = new MemoryStream();
				System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(plainStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Write);
				cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] plainBytes = plainStream.ToArray();
				plainStream.Close();
				cryptoStream.Close();
				data = Encoding.Unicode.GetString(plainBytes, 0, plainBytes.Length);
				try
				{
					string[] parts = data.Split('|');
					for (int i = 0; i < parts.Length / 2; i++)
					{
						if (parts[i * 2] == MessageTokens.ConfigKey27)
						{
							DaysRemaining = ParseInt(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey28)
						{
							GracePeriodDays = ParseInt(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey29)
						{
							EditionLevel = ParseInt(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey30)
						{
							UsageCount = ParseInt(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey31)
						{
							MachineId = ParseUInt64(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey32)
						{
							CheckStartDate = ParseDate(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey33)
						{
							LastSeenDate = ParseDate(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey35)
						{
							ExpiryDate = ParseDate(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey36)
						{
							IsActive = ParseBool(parts[i * 2 + 1]);
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey34)
						{
							CustomerName = parts[i * 2 + 1];
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey37)
						{
							ContactEmail = parts[i * 2 + 1];
							continue;
						}
						if (parts[i * 2] == MessageTokens.ConfigKey38)
						{
							ExtraField = parts[i * 2 + 1];
						}
					}
				}
				catch
				{
					bool flag = false;
					return flag;
				}
				return true;
			}

			internal bool ParseBool(string value)
			{
				if (value == ResourceStrings.GetString(39188))
				{
					return true;
				}
				return false;
			}

			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}

			internal ulong ParseUInt64(string value)
			{
				return Convert.ToUInt64(value);
			}

			internal DateTime ParseDate(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
			}

			internal string Serialize(byte[] key, byte[] iv)
			{
				serializedBuffer = "";
				AppendField(MessageTokens.ConfigKey27);
				AppendValue(DaysRemaining);
				AppendField(MessageTokens.ConfigKey28);
				AppendValue(GracePeriodDays);
				AppendField(MessageTokens.ConfigKey29);
				AppendValue(EditionLevel);
				AppendField(MessageTokens.ConfigKey30);
				AppendValue(UsageCount);
				AppendField(MessageTokens.ConfigKey31);
				AppendValue(MachineId);
				AppendField(MessageTokens.ConfigKey32);
				AppendValue(CheckStartDate);
				AppendField(MessageTokens.ConfigKey33);
				AppendValue(LastSeenDate);
				AppendField(MessageTokens.ConfigKey35);
				AppendValue(ExpiryDate);
				AppendField(MessageTokens.ConfigKey36);
				AppendValue(IsActive);
				AppendField(MessageTokens.ConfigKey34);
				AppendValue(CustomerName);
				AppendField(MessageTokens.ConfigKey37);
				AppendValue(ContactEmail);
				AppendField(MessageTokens.ConfigKey38);
				AppendValue(ExtraField);
				byte[] bytes = Encoding.Unicode.GetBytes(serializedBuffer);
				System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = ResourceStrings.CreateSymmetricAlgorithm();
				symmetricAlgorithm.Mode = System.Security.Cryptography.CipherMode.CBC;
				System.Security.Cryptography.ICryptoTransform cryptoTransform = symmetricAlgorithm.CreateEncryptor(key, iv);
				MemoryStream memoryStream = new MemoryStream();
				System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, cryptoTransform, System.Security.Cryptography.CryptoStreamMode.Write);
				cryptoStream.Write(bytes, 0, bytes.Length);
				cryptoStream.FlushFinalBlock();
				byte[] encrypted = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				serializedBuffer = Convert.ToBase64String(encrypted);
				return serializedBuffer;
			}

			internal void AppendField(string name)
			{
				if (serializedBuffer.Length > 0)
				{
					serializedBuffer += ResourceStrings.GetString(42850);
				}
				serializedBuffer += name;
			}

			internal void AppendValue(object value)
			{
				serializedBuffer += ResourceStrings.GetString(42850);
				if (value is int)
				{
					serializedBuffer += ((int)value).ToString();
					return;
				}
				if (value is DateTime)
				{
					serializedBuffer = serializedBuffer + ((DateTime)value).Year.ToString(ResourceStrings.GetString(42856)) + ((DateTime)value).Month.ToString(ResourceStrings.GetString(42864)) + ((DateTime)value).Day.ToString(ResourceStrings.GetString(42864));
					return;
				}
				if (value is ulong)
				{
					serializedBuffer += ((ulong)value).ToString();
					return;
				}
				if (value is string)
				{
					serializedBuffer += value.ToString();
					return;
				}
				if (value is bool)
				{
					if ((bool)value)
					{
						serializedBuffer += ResourceStrings.GetString(39188);
						return;
					}
					serializedBuffer += ResourceStrings.GetString(28908);
					return;
				}
				else
				{
					throw new Exception(ResourceStrings.GetString(42872));
				}
			}
		}

		internal class LicenseSettings
		{
			internal string ProductName;

			internal ArrayList ExtraEntries;

			internal bool AllowOfflineUse;

			internal bool AllowTrialExtension;

			internal bool ShowBalloonTips;

			internal bool ShowSplashScreen;

			internal bool ShowAboutBox;

			internal string ServerAddress;

			internal string BackupServerAddress;

			internal bool EnableUpdateCheck;

			internal bool EnableTelemetry;

			internal bool AutoActivate;

			internal bool RequireAdminRights;

			internal bool CheckClockRollback;

			internal bool ShowExpiryWarning;

			internal bool ShowUpgradePrompt;

			internal bool LogErrors;

			internal bool EnableDiagnostics;

			internal string LicenseMessage;

			internal bool ShowNagScreen;

			internal bool RestrictFeatures;

			internal bool ReadOnlyMode;

			internal string ContactUrl;

			internal bool AllowExport;

			internal int WarningDays;

			internal string SupportText;

			internal int TrialDays;

			internal int GraceDays;

			internal bool EnableWatermark;

			internal bool DisableCopy;

			internal int SessionTimeoutMinutes;

			internal bool PreventPrint;

			internal DateTime NextCheckDate;

			internal bool ShowDemoBanner;

			internal int MaxUsers;

			internal bool AllowNetworkUse;

			internal int MaxSessions;

			internal bool AllowRemoteDesktop;

			internal int IdleLimit;

			internal bool AllowVirtualMachine;

			internal int MaxInstallations;

			internal bool AllowUnlicensedReports;

			internal bool EnableFeature01;

			internal bool EnableFeature02;

			internal bool EnableFeature03;

			internal bool EnableFeature04;

			internal bool EnableFeature05;

			internal bool EnableFeature06;

			internal bool EnableFeature07;

			internal bool EnableFeature08;

			internal bool EnableFeature09;

			internal bool EnableFeature10;

			internal bool EnableFeature11;

			internal bool EnableFeature12;

			internal bool EnableFeatureReserved;

			internal bool EnableFeature13;

			internal bool EnableFeature14;

			internal bool EnableFeature15;

			internal string TextSetting01;

			internal string TextSetting02;

			internal string TextSetting03;

			internal string TextSetting04;

			internal string TextSetting05;

			internal string TextSetting06;

			internal string TextSetting07;

			internal string TextSetting08;

			internal string TextSetting09;

			internal string TextSetting10;

			internal string TextSetting11;

			internal bool EnableFeature16;

			internal int RetentionDays;

			internal string ExtraNotes;

			internal string FooterText;

			internal Hashtable SettingOverrides;

			internal static RsaKeyProvider SharedState;

			public LicenseSettings()
			{
				ProductName = "";
				ExtraEntries = new ArrayList();
				AllowOfflineUse = true;
				AllowTrialExtension = true;
				ServerAddress = "";
				BackupServerAddress = "";
				AutoActivate = true;
				ShowExpiryWarning = true;
				LicenseMessage = "";
				ShowNagScreen = true;
				ContactUrl = ResourceStrings.GetString(42908);
				WarningDays = 28;
				SupportText = MessageTokens.ConfigKey14;
				TrialDays = 5;
				SessionTimeoutMinutes = 31;
				NextCheckDate = DateTime.Now.AddDays(1.0);
				MaxUsers = 20;
				MaxSessions = 10;
				IdleLimit = 60;
				MaxInstallations = 1;
				EnableFeature01 = true;
				EnableFeature02 = true;
				EnableFeature03 = true;
				EnableFeature04 = true;
				EnableFeature05 = true;
				EnableFeature06 = true;
				EnableFeature07 = true;
				EnableFeature08 = true;
				EnableFeature09 = true;
				EnableFeature10 = true;
				EnableFeature11 = true;
				EnableFeature12 = true;
				EnableFeature13 = true;
				EnableFeature14 = true;
				EnableFeature15 = true;
				TextSetting01 = ResourceStrings.GetString(42926);
				TextSetting02 = ResourceStrings.GetString(43238);
				TextSetting03 = ResourceStrings.GetString(43460);
				TextSetting04 = ResourceStrings.GetString(43888);
				TextSetting05 = ResourceStrings.GetString(44158);
				TextSetting06 = ResourceStrings.GetString(44332);
				TextSetting07 = ResourceStrings.GetString(44666);
				TextSetting08 = ResourceStrings.GetString(44720);
				TextSetting09 = ResourceStrings.GetString(44882);
				TextSetting10 = ResourceStrings.GetString(45074);
				TextSetting11 = ResourceStrings.GetString(45260);
				EnableFeature16 = true;
				RetentionDays = 90;
				ExtraNotes = "";
				FooterText = ResourceStrings.GetString(45370);
				SettingOverrides = new Hashtable();
			}

			internal bool VerifySignature(byte[] data)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] payload = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)signature.Length));
					binaryReader.Close();
					if (ActivationLicenseProvider.VerifyRsaSignature(ActivationLicenseProvider.CreateRsaKey(ResourceStrings.GetString(39218), 2048), payload, signature))
					{
						return true;
					}
					return false;
				}
				catch
				{
					bool result = false;
					return result;
				}
			}

			private static byte[] ReadLengthPrefixed(ref int offset, byte[] data)
			{
				byte[] buffer = new byte[data[offset]];
				Array.Copy(data, offset + 1, buffer, 0, buffer.Length);
				offset = offset + 1 + buffer.Length;
				return buffer;
			}

			internal bool LoadSettings(byte[] data)
			{
				try
				{
					MemoryStream memoryStream = new MemoryStream(data);
					BinaryReader binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] payload = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - (long)signature.Length));
					binaryReader.Close();
					string[] entries = Encoding.Unicode.GetString(payload, 0, payload.Length).Split('|');
					ExtraEntries.Clear();
					SettingOverrides.Clear();
					for (int i = 0; i < entries.Length / 2; i++)
					{
						string key;
						if ((key = entries[i * 2]) != null)
						{
							if (KeyIndexTable.KeyIndexes == null)
							{
								Dictionary<string, int> keyIndexes = new Dictionary<string, int>(72)
								{
									{
										ResourceStrings.GetString(45468),
										0
									},
									{
										ResourceStrings.GetString(45512),
										1
									},
									{
										ResourceStrings.GetString(45546),
										2
									},
									{
										ResourceStrings.GetString(45588),
										3
									},
									{
										ResourceStrings.GetString(45616),
										4
									},
									{
										ResourceStrings.GetString(45636),
										5
									},
									{
										ResourceStrings.GetString(45658),
										6
									},
									{
										ResourceStrings.GetString(45680),
										7
									},
									{
										ResourceStrings.GetString(45706),
										8
									},
									{
										ResourceStrings.GetString(45734),
										9
									},
									{
										ResourceStrings.GetString(45744),
										10
									},
									{
										ResourceStrings.GetString(45754),
										11
									},
									{
										ResourceStrings.GetString(45766),
										12
									},
									{
										ResourceStrings.GetString(45774),
										13
									},
									{
										ResourceStrings.GetString(45798),
										14
									},
									{
										ResourceStrings.GetString(45824),
										15
									},
									{
										ResourceStrings.GetString(45850),
										16
									},
									{
										ResourceStrings.GetString(45860),
										17
									},
									{
										ResourceStrings.GetString(45882),
										18
									},
									{
										ResourceStrings.GetString(45910),
										19
									},
									{
										ResourceStrings.GetString(45930),
										20
									},
									{
										ResourceStrings.GetString(45960),
										21
									},
									{
										ResourceStrings.GetString(45994),
										22
									},
									{
										ResourceStrings.GetString(46028),
										23
									},
									{
										ResourceStrings.GetString(46052),
										24
									},
									{
										ResourceStrings.GetString(46096),
										25
									},
									{
										ResourceStrings.GetString(46128),
										26
									},
									{
										ResourceStrings.GetString(46166),
										27
									},
									{
										ResourceStrings.GetString(46198),
										28
									},
									{
										ResourceStrings.GetString(46242),
										29
									},
									{
										ResourceStrings.GetString(46274),
										30
									},
									{
										ResourceStrings.GetString(46318),
										31
									},
									{
										ResourceStrings.GetString(46342),
										32
									},
									{
										ResourceStrings.GetString(46378),
										33
									},
									{
										ResourceStrings.GetString(46396),
										34
									},
									{
										ResourceStrings.GetString(46426),
										35
									},
									{
										ResourceStrings.GetString(46450),
										36
									},
									{
										ResourceStrings.GetString(46486),
										37
									},
									{
										ResourceStrings.GetString(46508),
										38
									},
									{
										ResourceStrings.GetString(46542),
										39
									},
									{
										ResourceStrings.GetString(46558),
										40
									},
									{
										ResourceStrings.GetString(46606),
										41
									},
									{
										ResourceStrings.GetString(46660),
										42
									},
									{
										ResourceStrings.GetString(46686),
										43
									},
									{
										ResourceStrings.GetString(46720),
										44
									},
									{
										ResourceStrings.GetString(46768),
										45
									},
									{
										ResourceStrings.GetString(46794),
										46
									},
									{
										ResourceStrings.GetString(46820),
										47
									},
									{
										ResourceStrings.GetString(46858),
										48
									},
									{
										ResourceStrings.GetString(46904),
										49
									},
									{
										ResourceStrings.GetString(46940),
										50
									},
									{
										ResourceStrings.GetString(46970),
										51
									},
									{
										ResourceStrings.GetString(46994),
										52
									},
									{
										ResourceStrings.GetString(47034),
										53
									},
									{
										ResourceStrings.GetString(47074),
										54
									},
									{
										ResourceStrings.GetString(47118),
										55
									},
									{
										ResourceStrings.GetString(47150),
										56
									},
									{
										ResourceStrings.GetString(47188),
										57
									},
									{
										ResourceStrings.GetString(47226),
										58
									},
									{
										ResourceStrings.GetString(47276),
										59
									},
									{
										ResourceStrings.GetString(47334),
										60
									},
									{
										ResourceStrings.GetString(47382),
										61
									},
									{
										ResourceStrings.GetString(47424),
										62
									},
									{
										ResourceStrings.GetString(47460),
										63
									},
									{
										ResourceStrings.GetString(47512),
										64
									},
									{
										ResourceStrings.GetString(47568),
										65
									},
									{
										ResourceStrings.GetString(47620),
										66
									},
									{
										ResourceStrings.GetString(47664),
										67
									},
									{
										ResourceStrings.GetString(47694),
										68
									},
									{
										ResourceStrings.GetString(47738),
										69
									},
									{
										ResourceStrings.GetString(47782),
										70
									},
									{
										ResourceStrings.GetString(47808),
										71
									}
								};
								KeyIndexTable.KeyIndexes = keyIndexes;
							}
							int index;
							if (KeyIndexTable.KeyIndexes.TryGetValue(key, out index))
							{
								switch (index)
								{
								case 0:
									ShowSplashScreen = ParseBool(entries[i * 2 + 1]);
									break;
								case 1:
									ShowAboutBox = ParseBool(entries[i * 2 + 1]);
									break;
								case 2:
									ServerAddress = DecodeString(entries[i * 2 + 1]);
									break;
								case 3:
									BackupServerAddress = DecodeString(entries[i * 2 + 1]);
									break;
								case 4:
									EnableUpdateCheck = ParseBool(entries[i * 2 + 1]);
									break;
								case 5:
									AllowOfflineUse = ParseBool(entries[i * 2 + 1]);
									break;
								case 6:
									AllowTrialExtension = ParseBool(entries[i * 2 + 1]);
									break;
								case 7:
									ShowBalloonTips = ParseBool(entries[i * 2 + 1]);
									break;
								case 8:
									EnableTelemetry = ParseBool(entries[i * 2 + 1]);
									break;
								case 9:
									AutoActivate = ParseBool(entries[i * 2 + 1]);
									break;
								case 10:
									RequireAdminRights = ParseBool(entries[i * 2 + 1]);
									break;
								case 11:
									ShowExpiryWarning = ParseBool(entries[i * 2 + 1]);
									break;
								case 12:
									ShowUpgradePrompt = ParseBool(entries[i * 2 + 1]);
									break;
								case 13:
									LogErrors = ParseBool(entries[i * 2 + 1]);
									break;
								case 14:
									EnableDiagnostics = ParseBool(entries[i * 2 + 1]);
									break;
								case 15:
									LicenseMessage = DecodeString(entries[i * 2 + 1]);
									break;
								case 16:
									CheckClockRollback = ParseBool(entries[i * 2 + 1]);
									break;
								case 17:
									ShowNagScreen = ParseBool(entries[i * 2 + 1]);
									break;
								case 18:
									RestrictFeatures = ParseBool(entries[i * 2 + 1]);
									break;
								case 19:
									ReadOnlyMode = ParseBool(entries[i * 2 + 1]);
									break;
								case 20:
									ContactUrl = DecodeString(entries[i * 2 + 1]);
									break;
								case 21:
									AllowExport = ParseBool(entries[i * 2 + 1]);
									break;
								case 22:
									WarningDays = ParseInt(entries[i * 2 + 1]);
									break;
								case 23:
									SupportText = DecodeString(entries[i * 2 + 1]);
									break;
								case 24:
									TrialDays = ParseInt(entries[i * 2 + 1]);
									break;
								case 25:
									GraceDays = ParseInt(entries[i * 2 + 1]);
									break;
								case 26:
									EnableWatermark = ParseBool(entries[i * 2 + 1]);
									break;
								case 27:
									DisableCopy = ParseBool(entries[i * 2 + 1]);
									break;
								case 28:
									SessionTimeoutMinutes = ParseInt(entries[i * 2 + 1]);
									break;
								case 29:
									PreventPrint = ParseBool(entries[i * 2 + 1]);
									break;
								case 30:
									NextCheckDate = ParseDate(entries[i * 2 + 1]);
									break;
								case 31:
									ShowDemoBanner = ParseBool(entries[i * 2 + 1]);
									break;
								case 32:
									MaxUsers = ParseInt(entries[i * 2 + 1]);
									break;
								case 33:
									AllowNetworkUse = ParseBool(entries[i * 2 + 1]);
									break;
								case 34:
									MaxSessions = ParseInt(entries[i * 2 + 1]);
									break;
								case 35:
									AllowRemoteDesktop = ParseBool(entries[i * 2 + 1]);
									break;
								case 36:
									IdleLimit = ParseInt(entries[i * 2 + 1]);
									break;
								case 37:
									AllowVirtualMachine = ParseBool(entries[i * 2 + 1]);
									break;
								case 38:
									MaxInstallations = ParseInt(entries[i * 2 + 1]);
									break;
								case 39:
									AllowUnlicensedReports = ParseBool(entries[i * 2 + 1]);
									break;
								case 40:
									EnableFeature01 = ParseBool(entries[i * 2 + 1]);
									break;
								case 41:
									EnableFeature02 = ParseBool(entries[i * 2 + 1]);
									break;
								case 42:
									EnableFeature03 = ParseBool(entries[i * 2 + 1]);
									break;
								case 43:
									EnableFeature04 = ParseBool(entries[i * 2 + 1]);
									break;
								case 44:
									EnableFeature05 = ParseBool(entries[i * 2 + 1]);
									break;
								case 45:
									EnableFeature06 = ParseBool(entries[i * 2 + 1]);
									break;
								case 46:
									EnableFeature07 = ParseBool(entries[i * 2 + 1]);
									break;
								case 47:
									EnableFeature08 = ParseBool(entries[i * 2 + 1]);
									break;
								case 48:
									EnableFeature10 = ParseBool(entries[i * 2 + 1]);
									break;
								case 49:
									EnableFeature11 = ParseBool(entries[i * 2 + 1]);
									break;
								case 50:
									EnableFeature12 = ParseBool(entries[i * 2 + 1]);
									break;
								case 51:
									EnableFeatureReserved = ParseBool(entries[i * 2 + 1]);
									break;
								case 52:
									EnableFeature13 = ParseBool(entries[i * 2 + 1]);
									break;
								case 53:
									EnableFeature15 = ParseBool(entries[i * 2 + 1]);
									break;
								case 54:
									EnableFeature14 = ParseBool(entries[i * 2 + 1]);
									break;
								case 55:
									EnableFeature09 = ParseBool(entries[i * 2 + 1]);
									break;
								case 56:
									TextSetting01 = DecodeString(entries[i * 2 + 1]);
									break;
								case 57:
									TextSetting02 = DecodeString(entries[i * 2 + 1]);
									break;
								case 58:
									TextSetting03 = DecodeString(entries[i * 2 + 1]);
									break;
								case 59:
									TextSetting04 = DecodeString(entries[i * 2 + 1]);
									break;
								case 60:
									TextSetting05 = DecodeString(entries[i * 2 + 1]);
									break;
								case 61:
									TextSetting06 = DecodeString(entries[i * 2 + 1]);
									break;
								case 62:
									TextSetting08 = DecodeString(entries[i * 2 + 1]);
									break;
								case 63:
									TextSetting09 = DecodeString(entries[i * 2 + 1]);
									break;
								case 64:
									TextSetting10 = DecodeString(entries[i * 2 + 1]);
									break;
								case 65:
									TextSetting11 = DecodeString(entries[i * 2 + 1]);
									break;
								case 66:
									TextSetting07 = DecodeString(entries[i * 2 + 1]);
									break;
								case 67:
									EnableFeature16 = ParseBool(entries[i * 2 + 1]);
									break;
								case 68:
									RetentionDays = ParseInt(entries[i * 2 + 1]);
									break;
								case 69:
									ExtraNotes = DecodeString(entries[i * 2 + 1]);
									break;
								case 70:
									FooterText = DecodeString(entries[i * 2 + 1]);
									break;
								case 71:
								{
									string[] pairs = DecodeString(entries[i * 2 + 1]).Split('|');
									for (int j = 0; j < pairs.Length / 2; j++)
									{
										SettingOverrides.Add(pairs[j * 2].Replace(ResourceStrings.GetString(47838), ResourceStrings.GetString(42850)), pairs[j * 2 + 1].Replace(ResourceStrings.GetString(47838), ResourceStrings.GetString(42850)));
									}
									break;
								}
								}
							}
						}
					}
					if (DisableCopy | PreventPrint | ShowDemoBanner | AllowNetworkUse | AllowRemoteDesktop | AllowVirtualMachine)
					{
						AllowUnlicensedReports = false;
					}
				}
				catch
				{
					bool result = false;
					return result;
				}
				return true;
			}

			internal bool ParseBool(string value)
			{
				if (value == ResourceStrings.GetString(39188))
				{
					return true;
				}
				return false;
			}

			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}

			internal string DecodeString(string value)
			{
				if (value.Length != 0)
				{
					byte[] bytes = Convert.FromBase64String(value);
					return Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				return "";
			}

			internal DateTime ParseDate(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ReturnTrue()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ReturnFalse()
			{
				return false;
			}
		}

		internal class ActivationClient
		{
			private object activationProxy;

			public ActivationClient(string url)
			{
				activationProxy = new ActivationService(url);
			}

			public byte[] Activate2(byte[] request)
			{
				return ((ActivationService)activationProxy).Activate(request);
			}
		}

		[GeneratedCode("wsdl", "2.0.50727.42")]
		[DebuggerStepThrough]
		[DesignerCategory("code")]
		[WebServiceBinding(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
		internal partial class ActivationService : SoapHttpClientProtocol
		{
			private System.Threading.SendOrPostCallback activateCompletedCallback;

			private ActivateCompletedEventHandler activateCompletedHandler;

			public ActivationService(string url)
			{
				Url = url;
			}
		}
	}
}
