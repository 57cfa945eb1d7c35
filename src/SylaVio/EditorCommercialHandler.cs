/*
 * Ad handler with no SDK behind it: it always reports loaded, and Show at once tells the listener
 * the ad finished, then yields one frame.
 */
using System.Collections;
using UnityEngine;

namespace SylaVio
{
	public class EditorCommercialHandler : AdCommercialHandler
	{
		private AdCommercialListener listener;

		public EditorCommercialHandler(AdCommercialListener listener)
		{
			if (listener == null)
			{
				throw new UnityException("Listener is null");
			}
			this.listener = listener;
		}

		public void Init()
		{
		}

		public bool isLoaded()
		{
			return true;
		}

		public IEnumerator Show()
		{
			listener.OnAdCommercialFinished();
			yield return null;
		}
	}
}
