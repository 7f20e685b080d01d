/*
 * Owns the sleep scene's hint widgets: the direction arrow, the left-right swing hint, the arrow
 * for the XiaoYeDeng hint and the star click area. On awake it looks up each object in UIData,
 * wraps it in a child entity with its component, and hands the star its click-effect object. It
 * hides every hint panel, so nothing shows until BabySleepUI calls a show method. Each show method
 * activates the panel and starts the component's animation. Each hide method stops the animation
 * and deactivates the panel.
 */
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class SleepPanel : CommonSComp
    {
        private SEntity _tipDirctPanelEntity;
        private PantsDirecTiptUI _pantsDirecTiptUI;
        private SEntity _leftRightTipEntity;
        private LeftRightTip _leftRightTip;
        private SEntity _xiaoYeDengTipEntity;
        private XiaoYeDengTip _xiaoYeDengTip;
        private SEntity _downStarEntity;
        private DownStar _downStar;

        public Transform TipDirctPanel;
        public Transform YaoNaiPanel;

        public Transform XiaoYeDengTip;
      
        protected override void OnAwake(params object [] args)
        {
            var data = SleepCommon.Ins.UIData;
           
            TipDirctPanel = data.GetRectTransform("哄睡", "旋奶盖箭头提示");
            YaoNaiPanel = data.GetRectTransform("哄睡", "摇奶左右提示");
            XiaoYeDengTip = data.GetRectTransform("哄睡", "小夜灯箭头提示");
            _tipDirctPanelEntity = Entity.AddChild("旋奶盖箭头提示");
            _tipDirctPanelEntity.UnityObject = TipDirctPanel.gameObject;
            _pantsDirecTiptUI = _tipDirctPanelEntity.AddComp<PantsDirecTiptUI>();
            
            _leftRightTipEntity = Entity.AddChild("摇奶左右提示");
            _leftRightTipEntity.UnityObject = YaoNaiPanel.gameObject;
            _leftRightTip = _leftRightTipEntity.AddComp<LeftRightTip>();
            
            _xiaoYeDengTipEntity = Entity.AddChild("指向小夜灯CD箭头提示");
            _xiaoYeDengTipEntity.UnityObject = XiaoYeDengTip.gameObject;
            _xiaoYeDengTip = _xiaoYeDengTipEntity.AddComp<XiaoYeDengTip>();
            
            
            _downStarEntity = Entity.AddChild(nameof(DownStar));
            
            // The star component gets its click area as its scene object and the click-effect
            // object through Init.
            _downStarEntity.UnityObject = data.GetGameObject("哄睡", "星星点击区域");
            _downStar=_downStarEntity.AddComp<DownStar>();
            GameObject clickObj = data.GetGameObject("哄睡", "星星点击特效");
            _downStar.Init(clickObj);
            // Panels are hidden only after all components are added, so each component's setup
            // sees its objects first.
            TipDirctPanel.gameObject.SetActive(false);
            YaoNaiPanel.gameObject.SetActive(false);
            XiaoYeDengTip.gameObject.SetActive(false);
        }

        public void InitDirct()
        {
          
        }
        /// <summary>
        /// 旋转左右提示
        /// </summary>
        public void ShowTip_Left(float start,float end)
        {
            TipDirctPanel.gameObject.SetActive(true);
            _pantsDirecTiptUI.BeginTip(PantsTipUIDir.朝左,start,end);
        }
        /// <summary>
        /// The same as ShowTip_Left except for the direction given to the arrow.
        /// </summary>
        public void ShowTip_Right(float start,float end)
        {
            TipDirctPanel.gameObject.SetActive(true);
            _pantsDirecTiptUI.BeginTip(PantsTipUIDir.朝右,start,end);
        }

        /// <summary>
        /// StopTip already deactivates the arrow's own object, which is TipDirctPanel.
        /// </summary>
        public void HideTip()
        {
            _pantsDirecTiptUI.StopTip();
            TipDirctPanel.gameObject.SetActive(false);
        }

        public void YaoNaiShowTip()
        {
            YaoNaiPanel.gameObject.SetActive(true);
            _leftRightTip.BeginTip();
        }

        public void YaoNaiHideTip()
        {
            _leftRightTip.StopTip();
            YaoNaiPanel.gameObject.SetActive(false);
        }

        public void BeginXiaoYeDengTip()
        {
            XiaoYeDengTip.gameObject.SetActive(true);
            _xiaoYeDengTip.BeginTip();
        }

        /// <summary>
        /// Unlike the other hide methods, this one also deactivates the whole panel.
        /// </summary>
        public void StopXiaoYeDengTip()
        {
            _xiaoYeDengTip.EndTip();
            XiaoYeDengTip.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
        /// <summary>
        /// The star is opened and returned so the caller can work with it directly.
        /// </summary>
        public DownStar OpenDownStar()
        {
            _downStar.Open();
            return _downStar;
        }
        
       
    }
    
  
}
