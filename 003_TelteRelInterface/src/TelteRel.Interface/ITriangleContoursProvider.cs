/*
 * Returns an array of section lists for the given levels and raises ContoursChanged.
 */
using System.Collections.Generic;
using TelteRel.Interface.Processing.Sections;

namespace TelteRel.Interface
{
	public interface ITriangleContoursProvider
	{
		List<AbstractTriangleSection>[] GetSections( IEnumerable<float> levels );
		event ContoursChangedDelegate ContoursChanged;
	}
}
