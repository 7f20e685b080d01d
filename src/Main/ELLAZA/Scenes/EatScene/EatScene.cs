/*
 * Sets up the feeding scene. Awake configures global state, stores the "Root" and "UIRoot"
 * SceneData on the EatCommon singleton, and creates the model area with the CareBabyEat entity.
 * InitModel and InitUI build the remaining model and UI entities by looking up objects through
 * that stored SceneData, so both need Awake to have run first.
 */
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.EatScene
{
    [SceneEntrance("喂食")]
    public class EatScene : SScene
    {
        public SArea ModelArea;

        public SEntity CareBabyEat;
        public SEntity EatFoodAni;
        public SEntity EatFoodFanEntity;
        public SArea UIArea;
        public SEntity UI;

        protected override void Awake()
        {
            Global.CollectSendAioloPagePath("做饭喂食场景");
            Global.Ins.SetGravity();
            Global.Ins.HideAdvertising();
            EatCommon.Ins.Initialize();
            // MainData and UIData must be assigned here, because InitModel and InitUI fetch their
            // GameObjects through them; InitModel also adds entities to ModelArea, which is
            // created below.
            EatCommon.Ins.MainData = ILRSObjectRegistry.GetByID("Root").GetComponent<Talmenix.CodingTools.SceneData>();
            EatCommon.Ins.UIData = ILRSObjectRegistry.GetByID("UIRoot").GetComponent<Talmenix.CodingTools.SceneData>();
            ModelArea = AddArea("模型交互Area");
            CareBabyEat = ModelArea.AddEntity("喂食主管理");
            CareBabyEat.AddComp<CareBabyEat>();
        }

        public void InitModel()
        {
            EatFoodAni = ModelArea.AddEntity("喂食动作管理");
            EatFoodAni.AddComp<EatFoodAni>();
            EatFoodFanEntity= ModelArea.AddEntity("风扇");
            // The fan entity is bound to its scene object and has updates enabled before the
            // EatFoodFan component is attached.
            this.EatFoodFanEntity.UnityObject = EatCommon.Ins.MainData.GetGameObject("风扇", "风扇主体");
            this.EatFoodFanEntity.EnableUpdate();
            this.EatFoodFanEntity.AddComp<EatFoodFan>();
        }

        public void InitUI()
        {
            UIArea = AddArea("UI交互Area");
            UI = UIArea.AddEntity("UI");
            UI.AddComp<EatFoodUI>();
            // The swipe-light and cutting children get their scene objects from UIData, while the
            // mix progress child is created without a Unity object.
            var mouseFollower = UI.AddChild("滑动光效");
            mouseFollower.UnityObject = EatCommon.Ins.UIData.GetGameObject("滑动光效");
            mouseFollower.EnableUpdate();
            mouseFollower.AddComp<MouseFollower>();
            var mixProgressUI = UI.AddChild("搅拌进度UI");
            mixProgressUI.AddComp<MixProgressUI>();
            var cuttingFruit = UI.AddChild("切割");
            cuttingFruit.UnityObject = EatCommon.Ins.UIData.GetGameObject("切割");
            cuttingFruit.AddComp<CuttingFruit>();
        }
    }
}
