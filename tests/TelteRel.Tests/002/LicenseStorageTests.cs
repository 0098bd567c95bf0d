using TelteRel.Core.LicenseStorage;
using Xunit;

namespace TelteRel.Tests
{
	public class LicenseStorageTests
	{
		[Fact]
		public void WithoutARegisteredLicenceEveryTierIsAllowed()
		{
			var tiers = new[] { Types.Trial, Types.Basic, Types.Advanced, Types.Ultimate, Types.Gallaren, Types.ValueData, Types.TelteRels, Types.Volumes, Types.Attention };

			foreach (var tier in tiers)
			{
				Assert.True(LicenseStorage.Check(tier), tier.ToString());
			}
		}
	}
}
