using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalroLix.Helpers {
	public static class IModularExtentions{
		public static void TakeAction<IModular, IAction>(this IModular modularClass, Action<IAction> action)
		{
			if (modularClass == null || action == null)
			{
				Debug.LogWarning("ModularCLass.TakeAction null parameter");
				return;
			}
			action((IAction)(object)modularClass);
		}
		public static void Iterate<IModular, TAction>(this IList<IModular> list, Func<bool> condition, Action<TAction> taction)
		{
			if (list == null)
			{
				Debug.LogWarning("null list");
				return;
			}
			lock (list)
			{
				foreach (IModular item in list)
				{
					if (item == null)
					{
						Debug.LogWarning("null item for list: " + list.ToString());
						continue;
					}

					// The condition takes no item, so it is evaluated again for each element and
					// may change between them.
					if (condition() == true)
					{
						TakeAction<IModular, TAction>(item, taction);
					}
				}
			}
		}
	}
}
