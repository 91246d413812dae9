/*
 * Runs the timed license limit checks and defines a license object, a validator class and an RSA
 * key reader. ExpiryChecker.CheckExpiry adds the whole days elapsed since state.LastSeenDate to
 * state.EditionLevel, while UsageLimiter.CheckUsage adds one to state.GracePeriodDays per call.
 * Both run under a lock on ActivationLicenseProvider.bhq, hand the new count to the object
 * returned by LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII(), pass state to bkz and compare
 * the count with a configured limit. Past that limit each records one use on its counter. Once the
 * counter condition holds, each reports an ImportResult, acts on the key location, disposes its
 * own timer and may show a message.
 */
using System;
using System.ComponentModel;
using System.Management;
using System.Web.Services;
using System.Windows.Forms;
using System.Runtime.InteropServices;  //for DLLImport
using System.Threading;  // For timer
using System.IO;
using BelreTo;
using System.Xml;
using System.Security.Cryptography;
using System.Security;
using System.Diagnostics;
using FreeImageAPI;
using Touchless.Vision.Contracts;
using Touchless.Vision.Camera;
using System.Runtime.CompilerServices;
using App.Licensing;

namespace Licensing {
    partial class ActivationLicenseProvider : LicenseProvider {
        private partial class ExpiryChecker {
            /// <summary>
            /// Takes the timerState argument only to match the TimerCallback signature and never
            /// reads it. The condition on the next lines holds only when DateTime.Now and
            /// LastSeenDate differ by at least one whole day, in either direction. Example:
            /// LastSeenDate is midnight on day 10 and now is 09:00 on day 13; Days is 3, so
            /// EditionLevel goes from 5 to 8 and LastSeenDate becomes midnight on day 13.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void CheckExpiry(object timerState) {
                int licWarningDays;
                string messageText;
                bool lockTaken = false;
                try {
                    // The overload with a ref bool sets lockTaken only once the lock is held, so
                    // the finally block releases only a lock that was actually taken. CheckUsage
                    // locks the same object, so runs of the two checks never overlap.
                    Monitor.Enter(ActivationLicenseProvider.bhq, ref lockTaken);
                    licWarningDays = state.EditionLevel;
                    if (licWarningDays != state.EditionLevel + System.Math.Abs(DateTime.Now.Subtract(state.LastSeenDate).Days)) {
                        DateTime currentState = DateTime.Now;
                        // When the clock reads earlier than LastSeenDate, Abs still yields a
                        // positive day count but nothing is added. Only LastSeenDate is reset to
                        // today, so turning the clock back never adds days.
                        if (currentState.CompareTo(state.LastSeenDate) > 0) //Prevent time reversal
                        {
                            state.EditionLevel += System.Math.Abs(DateTime.Now.Subtract(state.LastSeenDate).Days);
                        }
                        // Keeps only the date part, so the next elapsed-day count starts from
                        // midnight and the time of day cannot shift it.
                        state.LastSeenDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

                        LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().MHCPOAMCIFFCNCIIMAGEILGBLCAJMKLGGNJM(state.EditionLevel);

                        // state is passed by ref, so bkz can replace the value held in this field.
                        ActivationLicenseProvider.bkz(ref state, checkedType, true, null);
                    }
                    // Strictly greater: with a limit of 30, day 30 passes and day 31 enters this
                    // branch. CheckUsage uses >= instead.
                    if (state.EditionLevel > settings.SessionTimeoutMinutes) {
                        // The timer keeps firing after the limit is passed, so limitReached allows
                        // only one increment per checker instance.
                        if (!limitReached) {
                            counter.useCount++;
                            limitReached = true;
                        }
                        // With EnableFeature01 set, the branch waits until useCount reaches
                        // maxUses: with maxUses 3, the third recorded use triggers it. Without the
                        // flag, any use at all triggers it.
                        if (((settings.EnableFeature01 && counter.maxUses <= counter.useCount)
                            || (!settings.EnableFeature01 && (counter.useCount > 0))))
                        {
                            // The empty catch at the end of this block discards any exception from
                            // reporting, timers or messages, so the callback returns normally and
                            // the finally block still unlocks.
                            try {
                                if (settings != null &&
                                    settings.EnableDiagnostics) {
                                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().FHOENKMDFKBMEICGDAMCHGGCFAPHBIPHDJAN(ImportResult.HardError);
                                }
                                else {
                                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().FHOENKMDFKBMEICGDAMCHGGCFAPHBIPHDJAN(ImportResult.Warning);
                                }
                                // The key location chooses which method receives the value from
                                // FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO. For any location other
                                // than HDD or ExternalAssembly, neither call is made.
                                if (LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IHDFHFIGEGOHOHJEPJDBJPJPECGCHLGKKMLM()
                                    == KeyLocation.HDD)
                                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().HBKJPDKEMIGGOHDDPFKEFCKDBAGCEPFELEDE(
                                        LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII()
                                            .FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO());

                                if (
                                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IHDFHFIGEGOHOHJEPJDBJPJPECGCHLGKKMLM()
                                    == KeyLocation.ExternalAssembly)
                                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().HNLBBCFHAAEPHHHKOEHDDFGDIKDMKBKAFPAI(
                                        LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII()
                                            .FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO());
                                // Disposing the timer stops further scheduled checks from this
                                // instance once the limit path has run.
                                CheckTimer.Dispose();
                                if (settings.EnableFeature06) {
                                    // Clamped at zero so the message never shows a negative count.
                                    // Example: a limit of 30 and a count of 33 give -3, which
                                    // becomes 0.
                                    int licRemainingDays = settings.SessionTimeoutMinutes -
                                                           state.EditionLevel;
                                    if (licRemainingDays < 0)
                                        licRemainingDays = 0;
                                    // TextSetting01 is a template: each token is replaced with the
                                    // current count, the limit or the remaining days, in that
                                    // order.
                                    messageText = settings.TextSetting01;
                                    messageText = messageText.Replace(MessageTokens.ConfigKey15, state.EditionLevel.ToString());
                                    messageText = messageText.Replace(MessageTokens.ConfigKey18, settings.SessionTimeoutMinutes.ToString());
                                    messageText = messageText.Replace(MessageTokens.ConfigKey16, licRemainingDays.ToString());

                                    if (settings.EnableFeature04) {
                                        if (ActivationLicenseProvider.bit) {
                                            // Replaces the static ExpiryCallback.ReminderTimer
                                            // with a timer that first fires after biu milliseconds
                                            // and then every 30000 ms (30 s). Any earlier timer in
                                            // that field stops being referenced here.
                                            ExpiryCallback.ReminderTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryCallback().OnReminderElapsed), null, ActivationLicenseProvider.biu, 30000);
                                        }
                                        try {
                                            // MainWindowHandle is IntPtr.Zero when the process has
                                            // no main window. Any exception from bld is ignored.
                                            ActivationLicenseProvider.bld(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle,
                                                false);
                                        }
                                        catch {
                                        }
                                    }

                                    ActivationLicenseProvider.ShowMessage(messageText);
                                }
                                // Runs whether or not the message was shown, because it depends
                                // only on EnableFeature04.
                                if (settings.EnableFeature04) {
                                    try {
                                        ActivationLicenseProvider.blg(ActivationLicenseProvider.blh(), 1);
                                    }
                                    catch {
                                    }
                                }
                            }
                            catch {
                            }
                        }
                    }
                }
                finally {
                    if (lockTaken)
                        Monitor.Exit(ActivationLicenseProvider.bhq);
                }
            }
        }
        /// <summary>
        /// Counts checks rather than elapsed days: GracePeriodDays grows by one per CheckUsage
        /// call. Release clears the static Instance slot and stops usageTimer. The constructor
        /// stores the settings, state, type and key and IV arrays, but never sets counter, so
        /// counter must be assigned before a call reaches the limit branch.
        /// </summary>
        private class UsageLimiter {
            internal static UsageLimiter Instance;
            /// <summary>
            /// Disposed both by Release and by CheckUsage when the limit is acted on.
            /// </summary>
            internal System.Threading.Timer usageTimer;
            private LicenseSettings settings;
            private LicenseData state;
            internal LicenseCounter counter;
            /// <summary>
            /// Makes sure this instance adds one to counter.useCount only once, however many ticks
            /// follow.
            /// </summary>
            private bool limitReached;
            private Type checkedType;
            private byte[] keyData;
            private byte[] ivData;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Release() {
                if (usageTimer != null)
                    usageTimer.Dispose();
                Instance = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public UsageLimiter(LicenseSettings licenseSettings, LicenseData licenseData, Type type, byte[] key, byte[] iv) {
                // The parameters overwrite these empty arrays right away, so a null key or iv
                // leaves the field null.
                keyData = new byte[0];
                ivData = new byte[0];
                settings = licenseSettings;
                state = licenseData;
                checkedType = type;
                keyData = key;
                ivData = iv;
            }

            /// <summary>
            /// Each tick adds exactly one, whatever time has passed. With IdleLimit 10, the tenth
            /// call reaches the limit, because the comparison is &gt;=. This branch has no
            /// enclosing catch: an exception here leaves the method, with the finally block still
            /// releasing the lock.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void CheckUsage(object timerState) {
                int remainingDays;
                string messageText;
                bool lockTaken = false;
                try {
                    Monitor.Enter(ActivationLicenseProvider.bhq, ref lockTaken);
                    state.GracePeriodDays++;

                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().JCAGPLFGKDPLCGIHGMAPBFJFLCNHJLHLNEFG(state.GracePeriodDays);

                    // The count is passed on and state goes through bkz on every call, not only
                    // when the value changes as in CheckExpiry.
                    ActivationLicenseProvider.bkz(ref state, checkedType, true, null);
                    if (state.GracePeriodDays >= settings.IdleLimit)
                    {
                        if (!limitReached)
                        {
                            counter.useCount++;
                            limitReached = true;
                        }
                        if (((settings.EnableFeature01 && counter.maxUses <= counter.useCount)
                            || (!settings.EnableFeature01 && (counter.useCount > 0))))
                        {
                            if (settings != null &&
                                settings.EnableDiagnostics) {
                                LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().FHOENKMDFKBMEICGDAMCHGGCFAPHBIPHDJAN(ImportResult.HardError);
                            }
                            else {
                                LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().FHOENKMDFKBMEICGDAMCHGGCFAPHBIPHDJAN(ImportResult.Warning);
                            }

                            if (
                                LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IHDFHFIGEGOHOHJEPJDBJPJPECGCHLGKKMLM()
                                == KeyLocation.HDD)
                                LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().HBKJPDKEMIGGOHDDPFKEFCKDBAGCEPFELEDE(
                                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII()
                                        .FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO());

                            if (
                                LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IHDFHFIGEGOHOHJEPJDBJPJPECGCHLGKKMLM()
                                == KeyLocation.ExternalAssembly)
                                LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().HNLBBCFHAAEPHHHKOEHDDFGDIKDMKBKAFPAI(
                                    LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII()
                                        .FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO());
                            // Stops further ticks. Because limitReached is already set, a later
                            // tick could only repeat the counter test, not increment it again.
                            usageTimer.Dispose();
                            // Follows the same pattern as CheckExpiry, with EnableFeature12, the
                            // TextSetting06 template and its own tokens for count, limit and
                            // remaining value.
                            if (settings.EnableFeature12) {
                                remainingDays = settings.IdleLimit -
                                                state.GracePeriodDays;
                                if (remainingDays < 0)
                                    remainingDays = 0;
                                messageText = settings.TextSetting06;
                                messageText = messageText.Replace(MessageTokens.ConfigKey25, state.GracePeriodDays.ToString());
                                messageText = messageText.Replace(MessageTokens.ConfigKey26, settings.IdleLimit.ToString());
                                messageText = messageText.Replace(MessageTokens.ConfigKey17, remainingDays.ToString());
                                if (settings.EnableFeature04) {
                                    if (ActivationLicenseProvider.bit) {
                                        ExpiryCallback.ReminderTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryCallback().OnReminderElapsed), null, ActivationLicenseProvider.biu, 30000);
                                    }
                                    try {
                                        ActivationLicenseProvider.bld(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle,
                                            false);
                                    }
                                    catch {
                                    }
                                }

                                ActivationLicenseProvider.ShowMessage(messageText);
                            }
                            if (settings.EnableFeature04) {
                                try {
                                    ActivationLicenseProvider.blg(ActivationLicenseProvider.blh(), 1);
                                }
                                catch {
                                }
                            }
                        }
                    }
                }
                finally {
                    if (lockTaken)
                        Monitor.Exit(ActivationLicenseProvider.bhq);
                }
            }
        }
        /// <summary>
        /// The attribute names ActivationLicenseProvider as the provider for this class.
        /// LicenseManager.Validate looks up the provider declared on TwainDotNetCameraService and
        /// throws LicenseException when no valid license is granted.
        /// </summary>
        [LicenseProvider(typeof(ActivationLicenseProvider))]
        private class LicenseValidator {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ValidateLicense() {
                LicenseManager.Validate(typeof(TwainDotNetCameraService));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public LicenseValidator() {
            }
        }
        /// <summary>
        /// Holds the owner object and key text given at construction; LicenseKey returns that text
        /// as given. Dispose is empty because the object holds no resources.
        /// </summary>
        private class ProviderLicense : License {
            private object owner;
            private string licenseKeyText;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ProviderLicense(object licenseOwner, string licenseKey) {
                owner = licenseOwner;
                licenseKeyText = licenseKey;
            }

            public override string LicenseKey {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return licenseKeyText; }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Dispose() {
            }
        }
        internal partial class RsaKeyProvider : RSA {
            private const int PublicKeyBlobVersion = 1;
            private const int PrivateKeyBlobVersion = 2;
            internal static byte[] DefaultPublicKey;
            /// <summary>
            /// Counted in bytes, not bits. The default constructor's 256 equals 2048 bits. This
            /// field hides the KeySize property inherited from AsymmetricAlgorithm, so code holding
            /// an RSA reference reads the base property instead.
            /// </summary>
            internal int KeySize;
            internal BranchMachine Modulus;
            internal BranchMachine Exponent;
            internal BranchMachine P;
            internal BranchMachine Q;
            internal BranchMachine DP;
            internal BranchMachine DQ;
            internal BranchMachine InverseQ;
            internal BranchMachine D;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RsaKeyProvider() {
                KeySize = 256;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RsaKeyProvider(int keySizeInBits) {
                // Integer division drops any remainder: 2048 gives 256, but 1020 gives 127.
                KeySize = keySizeInBits / 8;
            }

            /// <summary>
            /// All parameters are cleared first, so any element missing from the XML leaves its
            /// field null instead of keeping an earlier value. With DtdProcessing.Prohibit, a
            /// DOCTYPE makes the reader throw XmlException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void FromXmlString(string xmlString) {
                StringReader sr = new StringReader(xmlString);
                XmlTextReader xmlReader = new XmlTextReader(sr);
                xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                D = null;
                Modulus = Exponent = P = Q = DP = DQ = InverseQ = null;
                while (true) {
                    // MoveToContent skips whitespace, comments, processing instructions and the
                    // XML declaration. It returns None at end of input, which ends parsing
                    // normally.
                    XmlNodeType nodeType = xmlReader.MoveToContent();
                    if (nodeType == XmlNodeType.None)
                        return;
                    if (nodeType == XmlNodeType.Element) {
                        string name = xmlReader.Name;
                        // Each candidate field is passed by ref together with the element name and
                        // a resource string. When the helper returns true, the element counts as
                        // handled and the loop moves on.
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(47874), ref Modulus))
                            continue;
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(47892), ref Exponent))
                            continue;
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(47912), ref P))
                            continue;
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(47918), ref Q))
                            continue;
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(47924), ref DP))
                            continue;
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(47932), ref DQ))
                            continue;
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(47940), ref InverseQ))
                            continue;
                        if (GFHMHECHPCDCFHJEEFAIKBJNPIJMIGLPHNCE(xmlReader, name, w.ResourceStrings.bfv(42800), ref D))
                            continue;
                        // For an unknown element, ReadString consumes its text. On an outer
                        // wrapper element, it stops at the first child, so the loop then reaches
                        // the parameter elements inside it.
                        xmlReader.ReadString();
                    }
                    else if (nodeType == XmlNodeType.EndElement) {
                        xmlReader.ReadEndElement();
                    }
                    else {
                        // Any other node at this point, such as text outside an element, rejects
                        // the whole input.
                        throw new ArgumentException();
                    }
                }
            }
        }
    }
}
