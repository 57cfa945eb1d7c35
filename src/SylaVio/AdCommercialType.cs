/*
 * Kinds of ad that AdCommercial.Show accepts, of which NonSkippable is the only one.
 */
namespace SylaVio
{
	public enum AdCommercialType
	{
		NonSkippable
	}
}
