/*
 * An ad source that can be initialised, asked whether an ad is loaded, and shown.
 */
using System.Collections;

namespace SylaVio
{
	public interface AdCommercialHandler
	{
		void Init();

		bool isLoaded();

		IEnumerator Show();
	}
}
