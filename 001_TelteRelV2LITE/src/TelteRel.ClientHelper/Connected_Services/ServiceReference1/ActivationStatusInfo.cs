using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace TelteRel.ClientHelper.Connected_Services.ServiceReference1
{
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "ActivationStatusInfo", Namespace = "http://schemas.datacontract.org/2004/07/InstallerService")]
	public class ActivationStatusInfo
	{
		[DataMember]
		public bool IsActivated { get; set; }

		[DataMember]
		public Product? Product { get; set; }
	}
}
