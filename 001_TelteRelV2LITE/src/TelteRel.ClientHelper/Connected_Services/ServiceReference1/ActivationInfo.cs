using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace TelteRel.ClientHelper.Connected_Services.ServiceReference1
{
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "ActivationInfo", Namespace = "http://schemas.datacontract.org/2004/07/InstallerService")]
	public class ActivationInfo
	{
		[DataMember]
		public string Key { get; set; }

		[DataMember]
		public string HardwareInfo { get; set; }
	}
}
