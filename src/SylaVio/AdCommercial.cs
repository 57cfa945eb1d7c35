/*
 * Shows an ad through an IEnumerator, NonSkippable by default.
 */
using System.Collections;

namespace SylaVio
{
	public interface AdCommercial
	{
		IEnumerator Show(AdCommercialType cType = AdCommercialType.NonSkippable);
	}
}
