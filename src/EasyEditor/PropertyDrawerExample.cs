/*
 * Declares inspector fields with EasyEditor attributes: a three-choice popup string in a group, an
 * int tied to potionType, and Ingredient data.
 */
using UnityEngine;

namespace EasyEditor
{
	public class PropertyDrawerExample: MonoBehaviour
	{


		[Popup("Wizard Potion","Warrior Potion","Priest Potion"),Inspector(group="Potion Bag")]
		public string potionType;

		[Visibility("potionType", "Wizard Potion"),Popup(1,2,3)]
		public int wizardLevel;

		public Ingredient potionResult;

		public Ingredient[] potionIngredients;

	}

}
