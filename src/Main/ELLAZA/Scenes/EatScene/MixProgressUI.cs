/*
 * Shows mixing progress as a bar image slid along its anchored y, from -275 when empty to 0 when
 * full. Init shows and resets it, AddProgressFill positions it and Close hides it.
 */
using UnityEngine;
using Talmenix.CodingTools;
using DG.Tweening;
using Talmenix;
using Talmenix.Uno;
using UnityEngine.Events;
using UnityEngine.UI;
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class MixProgressUI : CommonSComp
    {
        public GameObject ProgressBG;
        public RectTransform ProgressImg;

        protected override void OnAwake(object[] args)
        {
            SSingleton<EatCommon>.Ins.MixProgressUI = this;
            var CSceneData = SSingleton<EatCommon>.Ins.UIData;
            ProgressBG = CSceneData.GetGameObject("搅拌进度UI", "进度背景");
            ProgressImg = CSceneData.GetRectTransform("搅拌进度UI", "进度");
            ProgressImg.SetAnchoredY(-275); 
        }
        public void Init()
        {
            ProgressBG.gameObject.SetActive(true);
            ProgressImg.gameObject.SetActive(true);
            ProgressImg.SetAnchoredY(-275);
        }
        public void AddProgressFill(float value)
        {
            // Once the bar is full, further calls are ignored until Init resets it.
            if (ProgressImg.anchoredPosition.y >= 0)
                return;
            if (value >= 1)
            {
                ProgressImg.SetAnchoredY(0);
                return;
            }    
            // value is the total fraction, not an increment: 0.4 gives (1-0.4)*-275 = -165.
            var y =(1-value)*(-275);
            ProgressImg.SetAnchoredY(y);
        }
        public void Close()
        {
            ProgressBG.gameObject.SetActive(false);
            ProgressImg.gameObject.SetActive(false);
        }
    }
}
