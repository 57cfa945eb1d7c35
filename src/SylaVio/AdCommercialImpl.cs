/*
 * Keeps one ad handler per ad kind and forwards Init, Show and isLoaded to it; Init starts only
 * handlers registered by then, and any unregistered kind throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace SylaVio
{
	public class AdCommercialImpl : AdCommercial
	{
		Dictionary<AdCommercialType, AdCommercialHandler> handlers;

		public AdCommercialImpl ()
		{
			handlers = new Dictionary<AdCommercialType, AdCommercialHandler> ();
		}

		public void AddHandler (AdCommercialType cType, AdCommercialHandler handler)
		{
			if (handlers.ContainsKey (cType)) {
				throw new Exception ("This type of handler it's already added.");

			} 

			handlers.Add (cType, handler);
		
		}

		/// <summary>
		/// Removal goes by kind alone; the handler argument is never compared.
		/// </summary>
		public void RemoveHandler (AdCommercialType cType, AdCommercialHandler handler)
		{
			if (!handlers.ContainsKey (cType)) {
				throw new Exception ("Can't remove handler. Handler do not exist.");
			}

			handlers.Remove (cType);
		}

		public void Init ()
		{
			foreach (KeyValuePair<AdCommercialType,AdCommercialHandler> pair in handlers) {
				pair.Value.Init ();
			}
		}

		/// <summary>
		/// As an iterator, the missing-handler exception surfaces only when the coroutine is first
		/// advanced; with no argument, NonSkippable is used.
		/// </summary>
		public IEnumerator Show (AdCommercialType cType = AdCommercialType.NonSkippable)
		{
			if (!handlers.ContainsKey (cType)) {
				throw new Exception ("Can't call method Show. Handler do not exist. Handler type is : " + cType);
			}

			yield return handlers [cType].Show ();
		
		}

		public bool isLoaded (AdCommercialType cType = AdCommercialType.NonSkippable)
		{
			if (!handlers.ContainsKey (cType)) {
				throw new Exception ("Can't call method isLoaded. Handler do not exist.");
			}
				
			return handlers [cType].isLoaded ();
		
		}

	}
}
