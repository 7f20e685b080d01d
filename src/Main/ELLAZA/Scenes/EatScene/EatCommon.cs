/*
 * Shared singleton registry for the eat scene: components store themselves here (CareBabyEat does
 * so in OnAwake) and read each other back, along with the main and UI scene data.
 */
using ILRuntime.Redstone;
using Talmenix.CodingTools;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class EatCommon : SSingleton<EatCommon>
    {
        public EatFoodUI EatFoodUI;
        public MixProgressUI MixProgressUI;
        public CuttingFruit CuttingFruit;
        public MouseFollower MouseFollower;
        public CareBabyEat CareBabyEat;
        public EatFoodAni EatFoodAni;
        public EatFoodFan EatFoodFan;
        public MakeEggSoup MakeEggSoup;
        public MakeRicePaste MakeRicePaste;
        public MakeFruitJuice MakeFruitJuice;
        public MakeSaLad MakeSaLad;
        /// <summary>
        /// 主场景数据
        /// </summary>
        public SceneData MainData;
        public SceneData UIData;

        protected override void Awake()
        {
        }

        /// <summary>
        /// Drops only the scene data references on dispose; the component fields keep their values.
        /// </summary>
        protected override void OnDispose()
        {
            MainData = null;
            UIData = null;
        }
    }
}
