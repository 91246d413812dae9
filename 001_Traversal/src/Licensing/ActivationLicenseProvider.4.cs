/*
 * Runs the timed license checks for ActivationLicenseProvider. ActivationChecker.Verify sends a
 * signed request with a fresh nonce over a channel and renews lastCheck only when the signed reply
 * echoes that nonce and the installation id. Once recheckIntervalSeconds pass without a renewal,
 * it records an activation timeout and resets the license service. CheckTimerHandler and
 * ExpiryNotifier count a use through a LicenseCounter and, once the limit is reached, store an
 * expired result, may show a message, and may end the process. The ExpiryCallback timer ends the
 * process later when a reminder is enabled.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using App.Licensing;

namespace Licensing
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		private partial class ActivationChecker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void Verify(object b)
			{
				// The timeout test runs before the checkSuspended test, so a suspended checker
				// still times out once no reply has refreshed lastCheck within the interval.
				if ((DateTime.Now - lastCheck).TotalSeconds > (double)recheckIntervalSeconds)
				{
					if (LicenseService.GetInstance().GetKeyLocation() == KeyLocation.HDD)
					{
						LicenseService.GetInstance().SaveResultToDisk(ImportResult.ActivationTimeout);
					}
					if (LicenseService.GetInstance().GetKeyLocation() == KeyLocation.ExternalAssembly)
					{
						LicenseService.GetInstance().SaveResultToAssembly(ImportResult.ActivationTimeout);
					}
					ReleaseTimer();
					LicenseService.Reset();
					HandleLicenseState(licenseInfo);
					return;
				}
				if (checkSuspended)
				{
					return;
				}
				// The channel is opened lazily, and if opening fails this run is skipped, which
				// leaves lastCheck unchanged.
				if (channel == null)
				{
					OpenChannel();
				}
				if (channel == null)
				{
					return;
				}
				try
				{
					// The request layout is 1 flag byte, 8 bytes of licenseId, 8 nonce bytes, 16
					// installation id bytes, then licenseData. That puts licenseData at offset 33,
					// so 20 bytes of license data make a 53-byte request.
					byte[] idBytes = BitConverter.GetBytes(licenseId);
					// A new random nonce on every call stops an older signed reply from renewing
					// lastCheck.
					byte[] nonce = new byte[8];
					using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
					{
						rng.GetBytes(nonce);
					}
					byte[] request = new byte[33 + licenseData.Length];
					// The flag byte is 2 only when the timer state is the boxed boolean true; null
					// or any other state sends 1.
					request[0] = (b is bool && (bool)b) ? (byte)2 : (byte)1;
					Array.Copy(idBytes, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(installationId.ToByteArray(), 0, request, 17, 16);
					Array.Copy(licenseData, 0, request, 33, licenseData.Length);
					byte[] response = channel.Process(request);
					if (response != null && response.Length >= 8 && LicenseSettings.VerifySignature(response))
					{
						MemoryStream stream = new MemoryStream(response);
						BinaryReader reader = new BinaryReader(stream);
						stream.Position = 0L;
						// The reply starts with an Int32 signature length and the signature, and
						// the rest is the body. For example, 100 bytes with a 64-byte signature
						// leave 100 - 4 - 64 = 32 body bytes.
						byte[] signature = reader.ReadBytes(reader.ReadInt32());
						byte[] body = reader.ReadBytes((int)(stream.Length - 4L - signature.Length));
						reader.Close();
						// lastCheck advances only when BytesEqual matches both the nonce and the
						// installation id against the body; a verified but mismatched reply counts
						// as no reply.
						if (BytesEqual(nonce, body, 0, 0, 8) && BytesEqual(installationId.ToByteArray(), body, 0, 8, 16))
						{
							lastCheck = DateTime.Now;
						}
					}
				}
				catch
				{
					// On any failure the channel is recycled and errors from that are swallowed,
					// so the next tick retries with a new channel.
					try
					{
						CloseChannel();
						OpenChannel();
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// maxUses is compared against useCount only when EnableFeature01 is set; otherwise a
		/// single counted use is enough to expire.
		/// </summary>
		private class LicenseCounter
		{
			internal int maxUses;

			internal int useCount;
		}

		private class ExpiryNotifier
		{
			internal static ExpiryNotifier Instance;

			internal Timer reminderTimer;

			internal LicenseCounter usage;

			/// <summary>
			/// Ensures one instance adds at most one use however often its callback fires.
			/// </summary>
			private bool useCounted;

			private LicenseSettings settings;

			private Assembly assembly;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ExpiryNotifier(LicenseSettings settings, Assembly assembly)
			{
				this.assembly = assembly;
				this.settings = settings;
			}

			/// <summary>
			/// Clears the static Instance so a new notifier can be installed.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Release()
			{
				if (reminderTimer != null)
				{
					reminderTimer.Dispose();
				}
				Instance = null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void ShowExpiryReminder(object b)
			{
				try
				{
					// Disposing the timer first makes the reminder run at most once, and a failed
					// dispose is ignored.
					reminderTimer.Dispose();
				}
				catch
				{
				}
				if (!useCounted)
				{
					usage.useCount++;
					useCounted = true;
				}
				try
				{
					// With EnableFeature01 and maxUses 3, the use that raises useCount from 2 to 3
					// expires the license. Without EnableFeature01, the first counted use expires
					// it.
					if ((settings.EnableFeature01 && usage.maxUses <= usage.useCount) || (!settings.EnableFeature01 && usage.useCount > 0))
					{
						if (settings != null && settings.EnableDiagnostics)
						{
							LicenseService.GetInstance().SetResult(ImportResult.ExpiredWithDiagnostics);
						}
						else
						{
							LicenseService.GetInstance().SetResult(ImportResult.LicenseExpired);
						}
						// The result is saved to the same place the key was found, either on disk
						// or in the external assembly.
						if (LicenseService.GetInstance().GetKeyLocation() == KeyLocation.HDD)
						{
							LicenseService.GetInstance().SaveResultToDisk(LicenseService.GetInstance().GetResult());
						}
						if (LicenseService.GetInstance().GetKeyLocation() == KeyLocation.ExternalAssembly)
						{
							LicenseService.GetInstance().SaveResultToAssembly(LicenseService.GetInstance().GetResult());
						}
						if (settings.EnableFeature09)
						{
							if (settings.EnableFeature04)
							{
								// When enabled, a second timer ends the process after
								// ReminderDelay even if the message is never dismissed, and the
								// main window is disabled meanwhile.
								if (ReminderEnabled)
								{
									ExpiryCallback.ReminderTimer = new Timer(new ExpiryCallback().OnReminderElapsed, null, ReminderDelay, 30000);
								}
								try
								{
									EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							string text = settings.TextSetting07;
							ShowMessage(text);
						}
						// Termination follows the message, and a failed termination is ignored.
						if (settings.EnableFeature04)
						{
							try
							{
								TerminateProcess(GetCurrentProcess(), 1);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// ReminderTimer is static so OnReminderElapsed can dispose the timer that invoked it.
		/// </summary>
		private class ExpiryCallback
		{
			internal static Timer ReminderTimer;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void OnReminderElapsed(object b)
			{
				ReminderTimer.Dispose();
				try
				{
					TerminateProcess(GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		private class CheckTimerHandler
		{
			internal static CheckTimerHandler Instance;

			internal Timer checkTimer;

			internal LicenseCounter usage;

			private bool usageCounted;

			private LicenseSettings settings;

			private LicenseData state;

			private Type targetType;

			private byte[] keyMaterial;

			private byte[] payload;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public CheckTimerHandler(LicenseSettings settings, LicenseData state, Type targetType, byte[] keyMaterial, byte[] payload)
			{
				this.keyMaterial = new byte[0];
				this.payload = new byte[0];
				this.settings = settings;
				this.state = state;
				this.targetType = targetType;
				this.keyMaterial = keyMaterial;
				this.payload = payload;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Stop()
			{
				if (checkTimer != null)
				{
					checkTimer.Dispose();
				}
				Instance = null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void RunCheck(object b)
			{
				string text;
				bool flag = false;
				object obj = null;
				try
				{
					// The ref flag lets the finally block release LicenseLock only if it was
					// actually taken.
					Monitor.Enter(obj = LicenseLock, ref flag);
					// CheckStartDate only moves forward and is saved each time. If the clock is
					// set back, the stored date keeps its later value, which is what gets compared
					// with NextCheckDate.
					if (DateTime.Compare(DateTime.Now, state.CheckStartDate) >= 0)
					{
						state.CheckStartDate = DateTime.Now;
						SaveLicenseData(ref state, targetType, true, null);
					}
					if (state.CheckStartDate >= settings.NextCheckDate)
					{
						if (!usageCounted)
						{
							usage.useCount++;
							usageCounted = true;
						}
						// This uses the same expiry rule as ExpiryNotifier, applied through this
						// handler's own usage counter.
						if ((settings.EnableFeature01 && usage.maxUses <= usage.useCount) || (!settings.EnableFeature01 && usage.useCount > 0))
						{
							try
							{
								if (settings != null && settings.EnableDiagnostics)
								{
									LicenseService.GetInstance().SetResult(ImportResult.ExpiredWithDiagnostics);
								}
								else
								{
									LicenseService.GetInstance().SetResult(ImportResult.LicenseExpired);
								}
								if (LicenseService.GetInstance().GetKeyLocation() == KeyLocation.HDD)
								{
									LicenseService.GetInstance().SaveResultToDisk(LicenseService.GetInstance().GetResult());
								}
								if (LicenseService.GetInstance().GetKeyLocation() == KeyLocation.ExternalAssembly)
								{
									LicenseService.GetInstance().SaveResultToAssembly(LicenseService.GetInstance().GetResult());
								}
								// The periodic check stops once expiry is handled.
								checkTimer.Dispose();
								if (settings.EnableFeature07)
								{
									text = settings.TextSetting02;
									// The message template's tokens are filled with the scheduled
									// check date and the current time.
									text = text.Replace(MessageTokens.ConfigKey19, settings.NextCheckDate.ToString());
									text = text.Replace(MessageTokens.ConfigKey20, DateTime.Now.ToString());
									if (settings.EnableFeature04)
									{
										if (ReminderEnabled)
										{
											ExpiryCallback.ReminderTimer = new Timer(new ExpiryCallback().OnReminderElapsed, null, ReminderDelay, 30000);
										}
										try
										{
											EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch
										{
										}
									}
									ShowMessage(text);
								}
								if (settings.EnableFeature04)
								{
									try
									{
										// Both paths return right away. The finally block still
										// releases the lock before the method exits.
										TerminateProcess(GetCurrentProcess(), 1);
										return;
									}
									catch
									{
										return;
									}
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (flag)
					{
						Monitor.Exit(obj);
					}
				}
			}
		}

		private partial class ExpiryChecker
		{
			/// <summary>
			/// Stop clears this static reference so a later checker can take its place.
			/// </summary>
			internal static ExpiryChecker Instance;

			internal Timer CheckTimer;

			private LicenseSettings settings;

			private LicenseData state;

			internal LicenseCounter counter;

			private bool limitReached;

			private Type checkedType;

			private byte[] keyMaterial;

			private byte[] payload;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ExpiryChecker(LicenseSettings settings, LicenseData state, Type checkedType, byte[] keyMaterial, byte[] payload)
			{
				this.keyMaterial = new byte[0];
				this.payload = new byte[0];
				this.settings = settings;
				this.state = state;
				this.checkedType = checkedType;
				this.keyMaterial = keyMaterial;
				this.payload = payload;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Stop()
			{
				if (CheckTimer != null)
				{
					CheckTimer.Dispose();
				}
				Instance = null;
			}
		}
	}
}
