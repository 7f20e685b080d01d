/*
 * Sets up the sleep scene on wake by recording a page path, setting gravity, hiding ads and
 * creating a model area and a UI area. InitUI runs before InitModel. Each one fetches an object
 * from the registry, stores its scene data on the shared SleepCommon singleton, wraps the object
 * in an entity and then adds that entity's component.
 */
using UnityEngine;
using ILRuntime.Redstone;
using Talmenix.CodingTools;

namespace Main.ELLAZA.Scenes.SleepScene
{
    [SceneEntrance("睡觉")]
    public class SleepScene : SScene
    {
        public SArea ModelArea;
        public SArea UIArea;
        public SEntity Model;
        public SEntity UI;

        protected override void Awake()
        {
            Global.CollectSendAioloPagePath("睡觉场景", null);
            Global.Ins.SetGravity();
            Global.Ins.HideAdvertising();
            ModelArea = AddArea(nameof(ModelArea));
            UIArea = AddArea(nameof(UIArea));
            // Because of this order, SleepCommon.UIData is already assigned when SleepControl is
            // added.
            InitUI();
            InitModel();
        }

        /// <summary>
        /// 创建模型
        /// </summary>
        public void InitModel()
        {
            GameObject mainObj = ILRSObjectRegistry.GetByID("Root");
            SleepCommon.Ins.MainData = mainObj.GetComponent<SceneData>();
            SleepCommon.Ins.MainArray = mainObj.GetComponent<SceneDataArray>();
            // The camera is read from MainData, so MainData must be assigned before this line.
            SleepCommon.Ins.MainCamera = SleepCommon.Ins.MainData.GetCamera("主相机");
            
            Model = ModelArea.AddEntity(nameof(SleepControl));
            Model.UnityObject = mainObj;
            // UnityObject is assigned before the component is added.
            Model.AddComp<SleepControl>();
        }
        
        /// <summary>
        /// 创建UI
        /// </summary>
        public void InitUI()
        {
            GameObject uiObj = ILRSObjectRegistry.GetByID("UIRoot");
            SleepCommon.Ins.UIData = uiObj.GetComponent<SceneData>();
            UI = UIArea.AddEntity("UI");
            UI.UnityObject = uiObj;
            UI.AddComp<BabySleepUI>();
        }
    }
}
