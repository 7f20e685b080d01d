/*
 * Serializable care-baby state holding a first-entry flag, two indices that cycle 0, 1, 2 and back
 * to 0, and lists of food and toy types. The constructor sets a fresh state; the scene index holds
 * still until the first-entry flag is cleared.
 */
using System;
using System.Collections.Generic;

namespace Main.ELLAZA.Scenes
{
	/// <summary>
	/// 说话数据
	/// </summary>
	[Serializable]
	public class CareBabyData
	{
		public bool IsFirstEnterMainScene;
		public int SceneChangeIndex;
		public int StartVoiceContentIndex;
		public int StartELLAZACryIndex;
		//喂食 类型 目前处于第几套
		public List<FoodType> StaticFoodTypes1;
		public List<FoodType> StaticFoodTypes2;
		//玩具 类型 目前处于第几套
		public List<ToyType> StaticToyTypes;

		public CareBabyData()
		{
			IsFirstEnterMainScene = true;
			SceneChangeIndex = 0;
			StartVoiceContentIndex = 0;

			StaticFoodTypes1 = new List<FoodType>();

			StaticFoodTypes2 = new List<FoodType>();

			StaticToyTypes = new List<ToyType>();
		}

		public void UpdateStartVoiceContentIndex()
		{
			StartVoiceContentIndex++;

			// At 2 the increment gives 3, which resets to 0.
			if (StartVoiceContentIndex >= 3)
				StartVoiceContentIndex = 0;
		}

		public void UpdateSceneChangeIndex()
		{
			// The index only advances once IsFirstEnterMainScene is false.
			if (IsFirstEnterMainScene)
				return;

			SceneChangeIndex++;

			if (SceneChangeIndex >= 3)
				SceneChangeIndex = 0;
		}
	}
}
