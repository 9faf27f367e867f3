/*
 * Zenject installer that binds UISelectorItem.Factory, so each Create call instantiates a new copy
 * of the configured prefab and returns its UISelectorItem component. Settings also lists named
 * item sets, and selectedSet chooses one of them.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;

namespace RalroLix.Helpers{
	public class UISelectorInstaller : MonoInstaller<UISelectorInstaller>
	{
		Settings settings;

		[Inject]
		public void Construct(Settings settings)
		{
			// Injected before InstallBindings runs, which reads the prefab from it.
			this.settings = settings;
		}

		public override void InstallBindings()
		{
			InstallFactories();
		}

		void InstallFactories()
		{
			Container.BindFactory<UISelectorItem, UISelectorItem.Factory>()
				.FromComponentInNewPrefab(settings.UISelectorItemPrefab);
		}

		[System.Serializable]
		public class Settings
		{
			public GameObject UISelectorItemPrefab;
			public string selectedSet;
			public List<ItemSet> itemSets = new List<ItemSet> ();

			public ItemSet ReturnSelectedSet(){
				return itemSets.FirstOrDefault(itemSet => itemSet.setDescription == selectedSet);
			}
		}

		[System.Serializable]
		public class ItemSet{
			public string setDescription;
			public List<string> itemDescriptions = new List<string>();
		}

	}
}
