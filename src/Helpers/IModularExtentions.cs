/*
 * Generic helpers that cast an object to an action's parameter type and run the action, either on
 * one object or on each item of a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalroLix.Helpers {
	public static class IModularExtentions{
		public static void TakeAction<TModular, TAction>(this TModular modularClass, Action<TAction> action)
		{
			if (modularClass == null || action == null)
			{
				Debug.LogWarning("ModularCLass.TakeAction null parameter");
				return;
			}
			// Casting through object allows any TModular, but an incompatible TAction throws
			// InvalidCastException.
			action((TAction)(object)modularClass);
		}
		public static void Iterate<TModular, TAction>(this IList<TModular> list, Func<bool> condition, Action<TAction> taction)
		{
			if (list == null)
			{
				Debug.LogWarning("null list");
				return;
			}
			lock (list)
			{
				foreach (TModular item in list)
				{
					if (item == null)
					{
						Debug.LogWarning("null item for list: " + list.ToString());
						continue;
					}

					// The condition is evaluated again for each non-null item.
					if (condition() == true)
					{
						TakeAction<TModular, TAction>(item, taction);
					}
				}
			}
		}
	}
}
