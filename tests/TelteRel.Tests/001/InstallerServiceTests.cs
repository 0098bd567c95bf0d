using System.ServiceModel;
using TelteRel.ClientHelper.Connected_Services.ServiceReference1;
using TelteRel.Stubs.LicenceServer;
using Xunit;

namespace TelteRel.Tests
{
	public class InstallerServiceTests
	{
		[Fact]
		public void ActivateKey_IsRefusedByTheStandIn()
		{
			const int port = 18731;
			var host = RefusingInstallerService.Start(port);
			try
			{
				var factory = new ChannelFactory<IInstallerService>(new BasicHttpBinding(), "http://127.0.0.1:" + port + "/InstallerService");
				var client = factory.CreateChannel();
				Assert.Equal(RefusingInstallerService.ConnectionAnswer, client.CheckConnection());
				var status = client.ActivateKey(new ActivationInfo { Key = "KEY", HardwareInfo = "HW" });
				Assert.False(status.IsActivated);
				Assert.Null(status.Product);
				Assert.False(client.IsValid("KEY"));
				factory.Close();
			}
			finally
			{
				host.Close();
			}
		}
	}
}
