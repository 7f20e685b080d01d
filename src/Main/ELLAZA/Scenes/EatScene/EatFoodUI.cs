/*
 * Holds the eat scene's shared UI. It looks up the up-down tip, feeding panel and back button from
 * UIData, wraps the tip in an updating child entity driven by an UpDownTip component, and adds a
 * banana arrow tip component on another child. Callers show or hide these through its methods.
 * Juice progress is forwarded to the MixProgressUI registered on EatCommon, which must have woken
 * before the first progress call.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Talmenix.CodingTools;
using DG.Tweening;
using Talmenix;
using Talmenix.Uno;
using TMPro;
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class EatFoodUI : CommonSComp
    {
        public GameObject UpDownTip,FeedPanel, BackButton;
        SEntity _bananaTipUIEntity;
        BananaTipUI _bananaTipUI;
        SEntity _upDownTipEntity;
        UpDownTip _upDownTip;

        protected override void OnAwake(object[] args)
        {
            SSingleton<EatCommon>.Ins.EatFoodUI = this;
            var CSceneData = SSingleton<EatCommon>.Ins.UIData;
            UpDownTip = CSceneData.GetGameObject("通用", "上下提示UI");
            FeedPanel = CSceneData.GetGameObject("通用", "喂食Panel");
            BackButton = CSceneData.GetGameObject("通用", "返回按钮");
            SSingleton<Global>.Ins.AddBackButtonEvent(BackButton);
            _upDownTipEntity = Entity.AddChild("上下提示UI");
            _upDownTipEntity.UnityObject = UpDownTip;
            _upDownTipEntity.EnableUpdate();
            _upDownTip = _upDownTipEntity.AddComp<UpDownTip>();
            _bananaTipUIEntity = Entity.AddChild("剥香蕉箭头提示");
            _bananaTipUI = _bananaTipUIEntity.AddComp<BananaTipUI>();


        }
        public void ShowUpDownTip(){
            // Reactivated here because UpDownTip.StopTip deactivates this same object, so BeginTip
            // alone would not show it again.
            UpDownTip.gameObject.SetActive(true);
            _upDownTip.BeginTip();
        }
        public void StopUpDownTip(){
            _upDownTip.StopTip();
        }
        public void Feed_ShowTipRight(){
            FeedPanel.transform.Find("剥香蕉箭头提示").gameObject.SetActive(true);
            _bananaTipUI.ShowBananaTip(3);
            FeedPanel.gameObject.SetActive(true);
        }
        public void Feed_HideTip(){
            _bananaTipUI.StopBananaTip();
            FeedPanel.transform.Find("剥香蕉箭头提示").gameObject.SetActive(false);
            FeedPanel.gameObject.SetActive(false);
        }
        public void ShowJuiceProgress(float value)
        {
            // A value of exactly 0 marks the start and resets the bar before it is filled.
            if (value == 0)
            {
                SSingleton<EatCommon>.Ins.MixProgressUI.Init();
            }
            SSingleton<EatCommon>.Ins.MixProgressUI.AddProgressFill(value);
        }

        public void HideJuiceProgress()
        {
            SSingleton<EatCommon>.Ins.MixProgressUI.Close();
        }
    }
}
