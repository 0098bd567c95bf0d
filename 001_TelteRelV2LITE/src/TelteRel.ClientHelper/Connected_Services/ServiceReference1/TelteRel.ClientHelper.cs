using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;

namespace TelteRel.ClientHelper.Connected_Services.ServiceReference1
{
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[ServiceContract(ConfigurationName = "ServiceReference1.IInstallerService")]
	public interface IInstallerService
	{
		[OperationContract(Action = "http://tempuri.org/IInstallerService/ActivateKey", ReplyAction = "http://tempuri.org/IInstallerService/ActivateKeyResponse")]
		ActivationStatusInfo ActivateKey(ActivationInfo activationInfo);

		[OperationContract(Action = "http://tempuri.org/IInstallerService/ActivateKey", ReplyAction = "http://tempuri.org/IInstallerService/ActivateKeyResponse")]
		Task<ActivationStatusInfo> ActivateKeyAsync(ActivationInfo activationInfo);

		[OperationContract(Action = "http://tempuri.org/IInstallerService/IsValid", ReplyAction = "http://tempuri.org/IInstallerService/IsValidResponse")]
		bool IsValid(string key);

		[OperationContract(Action = "http://tempuri.org/IInstallerService/IsValid", ReplyAction = "http://tempuri.org/IInstallerService/IsValidResponse")]
		Task<bool> IsValidAsync(string key);

		[OperationContract(Action = "http://tempuri.org/IInstallerService/IsHardwareValid", ReplyAction = "http://tempuri.org/IInstallerService/IsHardwareValidResponse")]
		bool IsHardwareValid(string key, string hardwareInfo);

		[OperationContract(Action = "http://tempuri.org/IInstallerService/IsHardwareValid", ReplyAction = "http://tempuri.org/IInstallerService/IsHardwareValidResponse")]
		Task<bool> IsHardwareValidAsync(string key, string hardwareInfo);

		[OperationContract(Action = "http://tempuri.org/IInstallerService/CheckConnection", ReplyAction = "http://tempuri.org/IInstallerService/CheckConnectionResponse")]
		string CheckConnection();

		[OperationContract(Action = "http://tempuri.org/IInstallerService/CheckConnection", ReplyAction = "http://tempuri.org/IInstallerService/CheckConnectionResponse")]
		Task<string> CheckConnectionAsync();

		[OperationContract(Action = "http://tempuri.org/IInstallerService/InitializeDb", ReplyAction = "http://tempuri.org/IInstallerService/InitializeDbResponse")]
		void InitializeDb();

		[OperationContract(Action = "http://tempuri.org/IInstallerService/InitializeDb", ReplyAction = "http://tempuri.org/IInstallerService/InitializeDbResponse")]
		Task InitializeDbAsync();
	}
}
