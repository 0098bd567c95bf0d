// Stand-in for the licence server behind IInstallerService, which can't be had here.
// It always refuses: no key is ever activated or valid.
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using TelteRel.ClientHelper.Connected_Services.ServiceReference1;

namespace TelteRel.Stubs.LicenceServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class RefusingInstallerService : IInstallerService
	{
		public const string ConnectionAnswer = "TelteRel licence server stand-in";

		public static ServiceHost Start(int port)
		{
			var host = new ServiceHost(new RefusingInstallerService());
			host.AddServiceEndpoint(typeof(IInstallerService), new BasicHttpBinding(), new Uri("http://127.0.0.1:" + port + "/InstallerService"));
			host.Open();
			return host;
		}

		public ActivationStatusInfo ActivateKey(ActivationInfo activationInfo)
		{
			return new ActivationStatusInfo { IsActivated = false };
		}

		public Task<ActivationStatusInfo> ActivateKeyAsync(ActivationInfo activationInfo)
		{
			return Task.FromResult(ActivateKey(activationInfo));
		}

		public bool IsValid(string key)
		{
			return false;
		}

		public Task<bool> IsValidAsync(string key)
		{
			return Task.FromResult(false);
		}

		public bool IsHardwareValid(string key, string hardwareInfo)
		{
			return false;
		}

		public Task<bool> IsHardwareValidAsync(string key, string hardwareInfo)
		{
			return Task.FromResult(false);
		}

		public string CheckConnection()
		{
			return ConnectionAnswer;
		}

		public Task<string> CheckConnectionAsync()
		{
			return Task.FromResult(ConnectionAnswer);
		}

		public void InitializeDb()
		{
		}

		public Task InitializeDbAsync()
		{
			return Task.CompletedTask;
		}
	}
}
