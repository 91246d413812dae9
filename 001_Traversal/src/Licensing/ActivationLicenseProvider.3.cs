using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.ServiceModel;
using w;

namespace Licensing
{
	internal partial class ActivationLicenseProvider : System.ComponentModel.LicenseProvider
	{
		internal partial class ActivationService : System.Web.Services.Protocols.SoapHttpClientProtocol {

			public event ActivateCompletedEventHandler ActivateCompleted {
				[MethodImpl(MethodImplOptions.NoInlining)]
				add {
					ActivateCompletedEventHandler activateCompleted = this.activateCompletedHandler;
					ActivateCompletedEventHandler eventHandler3;
					do
					{
						eventHandler3 = activateCompleted;
						ActivateCompletedEventHandler value2 = (ActivateCompletedEventHandler)Delegate.Combine(eventHandler3, value);
						activateCompleted = Interlocked.CompareExchange<ActivateCompletedEventHandler>(ref this.activateCompletedHandler, value2, eventHandler3);
					}
					while (activateCompleted != eventHandler3);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				remove {
					ActivateCompletedEventHandler activateCompleted = this.activateCompletedHandler;
					ActivateCompletedEventHandler eventHandler3;
					do
					{
						eventHandler3 = activateCompleted;
						ActivateCompletedEventHandler value2 = (ActivateCompletedEventHandler)Delegate.Remove(eventHandler3, value);
						activateCompleted = Interlocked.CompareExchange<ActivateCompletedEventHandler>(ref this.activateCompletedHandler, value2, eventHandler3);
					}
					while (activateCompleted != eventHandler3);
				}
			}

			[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Activate", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
			public byte[] Activate([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] license) {
				object[] y = Invoke(ResourceStrings.bfv(47854), new object[] {
							license});
				return ((byte[])(y[0]));
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public System.IAsyncResult BeginActivate(byte[] license, System.AsyncCallback callback, object asyncState) {
				return BeginInvoke(ResourceStrings.bfv(47854), new object[] {
							license}, callback, asyncState);
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public byte[] EndActivate(System.IAsyncResult asyncResult) {
				object[] y = EndInvoke(asyncResult);
				return ((byte[])(y[0]));
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void ActivateAsync(byte[] license) {
				ActivateAsync(license, null);
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void ActivateAsync(byte[] license, object userState) {
				if ((this.activateCompletedCallback == null)) {
					this.activateCompletedCallback = new System.Threading.SendOrPostCallback(this.OnActivateOperationCompleted);
				}
				InvokeAsync(ResourceStrings.bfv(47854), new object[] {
							license}, this.activateCompletedCallback, userState);
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void OnActivateOperationCompleted(object arg) {
				if ((this.activateCompletedHandler != null)) {
					System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
					this.activateCompletedHandler(this, new ActivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
				}
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void CancelActivation(object userState) {
				this.CancelAsync(userState);
			}
		}
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
		[System.Diagnostics.DebuggerStepThroughAttribute()]
		[System.ComponentModel.DesignerCategoryAttribute("code")]
		internal class ActivateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
			
			private object[] results;
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal ActivateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
					base(exception, cancelled, userState) {
				y.AppBootstrap.SLV0fFIsptsZtjvFft17();
				this.results = results;
			}
			
			public byte[] Result {
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get {
					base.RaiseExceptionIfNecessary();
					return ((byte[])(this.results[0]));
				}
			}
			
		}
		
		private class LicenseCheckTimer {

			internal static System.Threading.Timer CheckTimer;

			private static bool isStarted;
			
			private static object syncRoot;
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void OnTimerTick(object state) {
				lock (syncRoot) {
					if (!isStarted && ActivationLicenseProvider.bis) {
						isStarted = true;
						ActivationLicenseProvider.bkr(true);
						StopTimer();
					}
				}
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public static void StopTimer() {
				if ((ActivationLicenseProvider.LicenseCheckTimer.CheckTimer != null)) {
					ActivationLicenseProvider.LicenseCheckTimer.CheckTimer.Dispose();
				}
				ActivationLicenseProvider.LicenseCheckTimer.CheckTimer = null;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public LicenseCheckTimer() {
				y.AppBootstrap.SLV0fFIsptsZtjvFft17();
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			static LicenseCheckTimer() {
				y.AppBootstrap.SLV0fFIsptsZtjvFft17();
				ActivationLicenseProvider.LicenseCheckTimer.isStarted = false;
				ActivationLicenseProvider.LicenseCheckTimer.syncRoot = new object();
			}
		}
		
		private class LicenseValidator2 {
			
			internal static ActivationLicenseProvider.LicenseValidator2 Instance;
			
			internal System.Threading.Timer checkTimer;

			private ulong licenseId;
			
			private byte[] licenseData;
			
			private int validitySeconds;
			
			private string encryptionKey;
			
			private System.DateTime lastVerified;
			
			private System.Guid machineId;
			
			private int productCode;
			
			private ActivationLicenseProvider.LicenseSettings licenseInfo;
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal static void HandleLicenseState(ActivationLicenseProvider.LicenseSettings settings) {
				if (settings.EnableFeature14) {
					string message = settings.TextSetting10;
					if (settings.EnableFeature04) {
						if (ActivationLicenseProvider.bit) {
							ActivationLicenseProvider.ExpiryCallback.ReminderTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ActivationLicenseProvider.ExpiryCallback().OnReminderElapsed), null, ActivationLicenseProvider.biu, 30000);
						}
						try {
							ActivationLicenseProvider.bld(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
						}
						catch {
						}
					}
					ActivationLicenseProvider.ShowMessage(message);
				}
				if (settings.EnableFeature04) {
					try {
						ActivationLicenseProvider.blg(ActivationLicenseProvider.blh(), 1);
					}
					catch {
					}
				}
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public LicenseValidator2(ulong expiryTicks, byte[] expiryData, System.Guid floatingLicenceID, int validitySeconds, string licenceServiceURL, int timerPeriod, ActivationLicenseProvider.LicenseSettings settings) {
				y.AppBootstrap.SLV0fFIsptsZtjvFft17();
				this.licenseId = expiryTicks;
				this.licenseData = expiryData;
				this.machineId = floatingLicenceID;
				this.validitySeconds = validitySeconds;
				this.encryptionKey = licenceServiceURL;
				this.productCode = timerPeriod;
				this.licenseInfo = settings;
				this.lastVerified = System.DateTime.Now;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void ReleaseTimer() {
				if ((this.checkTimer != null)) {
					this.checkTimer.Dispose();
				}
				ActivationLicenseProvider.LicenseValidator2.Instance = null;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void CheckLicense(object state) {
				if (((System.DateTime.Now - this.lastVerified).TotalSeconds > this.validitySeconds)) {
					if ((App.Licensing.LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IHDFHFIGEGOHOHJEPJDBJPJPECGCHLGKKMLM() == App.Licensing.KeyLocation.HDD)) {
						App.Licensing.LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().HBKJPDKEMIGGOHDDPFKEFCKDBAGCEPFELEDE(App.Licensing.ImportResult.POB);
					}
					if ((App.Licensing.LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().IHDFHFIGEGOHOHJEPJDBJPJPECGCHLGKKMLM() == App.Licensing.KeyLocation.ExternalAssembly)) {
						App.Licensing.LicenseService.FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII().HNLBBCFHAAEPHHHKOEHDDFGDIKDMKBKAFPAI(App.Licensing.ImportResult.POB);
					}
					this.ReleaseTimer();
					App.Licensing.LicenseService.BDKDCLADGMMCCJMKIJNLFCPOAHPNBFEEONJK();
					ActivationLicenseProvider.LicenseValidator2.HandleLicenseState(this.licenseInfo);
					return;
				}
				try {
					byte[] expected = System.BitConverter.GetBytes(this.licenseId);
					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] randomChallenge = new byte[8];
					random.GetBytes(randomChallenge);
					byte[] t = new byte[33 + this.licenseData.Length];
					t[0] = 1;
					System.Array.Copy(expected, 0, t, 1, 8);
					System.Array.Copy(randomChallenge, 0, t, 9, 8);
					System.Array.Copy(this.machineId.ToByteArray(), 0, t, 17, 16);
					System.Array.Copy(this.licenseData, 0, t, 33, this.licenseData.Length);
					ActivationLicenseProvider.ActivationClient lpd = new ActivationLicenseProvider.ActivationClient(this.encryptionKey);
					byte[] repmp = lpd.Activate2(t);
					if ((repmp != null && repmp.Length >= 8)) {
						byte[] decryptedResp = new byte[0];

						SymmetricAlgorithm Provider = ResourceStrings.bfs();

						Provider.Mode = System.Security.Cryptography.CipherMode.CBC;
						ICryptoTransform Transform = Provider.CreateDecryptor(ActivationLicenseProvider.bid, ActivationLicenseProvider.bie);

						MemoryStream MStream = new MemoryStream();
						CryptoStream CStream = new CryptoStream(MStream, Transform, CryptoStreamMode.Write);

						CStream.Write(repmp, 0, repmp.Length);

						CStream.FlushFinalBlock();

						decryptedResp = MStream.ToArray();

						MStream.Close();
						CStream.Close();

						if ((decryptedResp != null && decryptedResp.Length == 8 && ActivationLicenseProvider.bkk(decryptedResp, randomChallenge, 0, 0, 8))) {
							this.lastVerified = System.DateTime.Now;
						}
					}
				}
				catch {
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			static LicenseValidator2() {
				y.AppBootstrap.SLV0fFIsptsZtjvFft17();
			}
		}
		
		private partial class ActivationChecker {
			
			internal static ActivationLicenseProvider.ActivationChecker Instance;
			
			internal System.Threading.Timer refreshTimer;

			private ulong licenseId;
			
			private byte[] licenseData;
			
			private int recheckIntervalSeconds;
			
			private string productKey;
			
			private System.DateTime lastCheck;
			
			private System.Guid installationId;
			
			private int productCode;
			
			private IActivationService channel;
			
			private ActivationLicenseProvider.LicenseSettings licenseInfo;
			
			private System.ServiceModel.ChannelFactory<IActivationService> channelFactory;
			
			private bool checkSuspended;
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private static void HandleLicenseState(ActivationLicenseProvider.LicenseSettings settings) {
				ActivationLicenseProvider.LicenseValidator2.HandleLicenseState(settings);
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ActivationChecker(ulong expiryTicks, byte[] expiryData, System.Guid floatingLicenceID, int recheckIntervalSeconds, string licenceServiceURL, int timerPeriod, ActivationLicenseProvider.LicenseSettings settings, IActivationService srvLiscCfgWorker, System.ServiceModel.ChannelFactory<IActivationService> myService) {
				y.AppBootstrap.SLV0fFIsptsZtjvFft17();
				this.licenseId = expiryTicks;
				this.licenseData = expiryData;
				this.installationId = floatingLicenceID;
				this.recheckIntervalSeconds = recheckIntervalSeconds;
				this.productKey = licenceServiceURL;
				this.productCode = timerPeriod;
				this.licenseInfo = settings;
				this.channel = srvLiscCfgWorker;
				this.lastCheck = System.DateTime.Now;
				this.channelFactory = myService;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void ReleaseTimer() {
				if ((this.refreshTimer != null)) {
					this.refreshTimer.Dispose();
				}
				ActivationLicenseProvider.ActivationChecker.Instance = null;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void CloseChannel() {
				System.ServiceModel.Channels.IChannel tempObj = null;
				try {
					if ((this.channel != null)) {
						tempObj = ((System.ServiceModel.Channels.IChannel)(this.channel));
						if ((tempObj.State != System.ServiceModel.CommunicationState.Faulted)) {
							tempObj.Close();
						}
						else {
							tempObj.Abort();
						}
					}
				}
				catch (System.ServiceModel.CommunicationException) {
					if ((tempObj != null)) {
						tempObj.Abort();
					}
				}
				catch (System.TimeoutException) {
					if ((tempObj != null)) {
						tempObj.Abort();
					}
				}
				catch (System.Exception) {
					if ((tempObj != null)) {
						tempObj.Abort();
					}
				}
				finally {
					this.channel = null;
				}
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal void OpenChannel() {
				this.checkSuspended = true;
				try {
					this.channel = this.channelFactory.CreateChannel();
				}
				catch {
				}
				
				this.checkSuspended = false;
			}
		}
	}
}
