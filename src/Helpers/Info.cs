/*
 * Small data holders: a description paired with a sprite, and a bare description.
 */
using UnityEngine;


namespace RalroLix.Helpers{
	public class HelperClasses {
		public HelperClasses() {
		}
	}

	[System.Serializable]
	public class SpriteSet{
		public string description;
		public Sprite sprite;
	}

	public class Info{
		public string description;
	}


}
