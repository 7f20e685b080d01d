/*
 * Builds the sleep scene's UI layer and gives others one place to show and hide its tips. On awake
 * it registers itself on SleepCommon and looks up its objects by name in SleepCommon.Ins.UIData,
 * which must already be set. It wraps the sleep panel and the finger-direction object in child
 * entities with their components. Most show methods activate SleepPanel and then hand off to the
 * SleepPanel component. The hide methods can leave the panel open when other tips still need it.
 */
using UnityEngine;
using ILRuntime.Redstone;
// ReSharper disable RedundantUsingDirective



namespace Main.ELLAZA.Scenes.SleepScene
{
    public class BabySleepUI : CommonSComp
    {
        public GameObject SleepPanel;
        private SEntity _sleepPanelEntity;
        private SleepPanel _sleepPanel;
        public GameObject ShadePanel;
        public GameObject SleepFingerPanel;
        private SEntity _sleepFingerPanelEntity;
        private SleepFingerDirection _sleepFingerDirection;

        protected override void OnAwake(params object[] args)
        {
            // Other scene code reaches this UI through the singleton, not through a direct
            // reference.
            SleepCommon.Ins.BabySleepUI = this;
            var data = SleepCommon.Ins.UIData;
            SleepPanel = data.GetGameObject("哄睡Panel");
            ShadePanel = data.GetGameObject("遮罩Panel");
            var backButton = data.GetGameObject("返回");
            Global.Ins.AddBackButtonEvent(backButton);
            
            
            
            // Each entity has its scene object bound before its component is added, and the same
            // order is used for the finger-direction entity below.
            _sleepPanelEntity = Entity.AddChild("哄睡Panel");
            _sleepPanelEntity.UnityObject = SleepPanel;
            _sleepPanel = _sleepPanelEntity.AddComp<SleepPanel>();
            SleepFingerPanel = data.GetGameObject("手指方向判断");
            _sleepFingerPanelEntity = Entity.AddChild("手指方向判断Panel");
            _sleepFingerPanelEntity.UnityObject = SleepFingerPanel;
            _sleepFingerDirection = _sleepFingerPanelEntity.AddComp<SleepFingerDirection>();
        }

        /// <summary>
        /// With the defaults, the arrow slides along X from 100 to -100 and repeats. The right-hand
        /// variant has no defaults, so callers must give both values.
        /// </summary>
        public void Sleep_ShowLeftTip(float start = 100f, float end = -100f)
        {
            SleepPanel.SetActive(true);
           _sleepPanel.ShowTip_Left(start,end);
        }
        public void Sleep_ShowRightTip(float start,float end)
        {
            SleepPanel.SetActive(true);
           _sleepPanel.ShowTip_Right(start,end);
        }

        public void Sleep_ShowYaoNaiTip()
        {
            SleepPanel.SetActive(true);
            _sleepPanel.YaoNaiShowTip();
        }

        /// <summary>
        /// Pass false to stop only this tip and keep SleepPanel active for other tips shown on it.
        /// </summary>
        public void Sleep_HideYaoNaiTip(bool panelClose=true)
        {
            _sleepPanel.YaoNaiHideTip();
            if (panelClose)
            {
                SleepPanel.SetActive(false);
            }
        }

        public DownStar Sleep_OpenDownStar()
        {
            return _sleepPanel.OpenDownStar();
        }

        /// <summary>
        /// This only deactivates the panel and does not stop the direction tip's tween.
        /// </summary>
        public void HideXuanNaiGaiPros()
        {
            SleepPanel.SetActive(false);
        }

        public void Sleep_HideTip(bool panelClose=true)
        {
            _sleepPanel.HideTip();
            if (panelClose)
            {
                SleepPanel.SetActive(false);
            }
        }

        public void ShowShadePanel()
        {
            ShadePanel.gameObject.SetActive(true);
        }
        
        public void HideShadePanel()
        {
            ShadePanel.gameObject.SetActive(false);
        }

        public void Sleep_XiaoyedengTip()
        {
            SleepPanel.gameObject.SetActive(true);
            _sleepPanel.BeginXiaoYeDengTip();

        }

        /// <summary>
        /// No panelClose flag is needed here, because SleepPanel.StopXiaoYeDengTip deactivates the
        /// panel itself.
        /// </summary>
        public void Sleep_XiaoyedengStopTip()
        {
            _sleepPanel.StopXiaoYeDengTip();
        }
    }
}
