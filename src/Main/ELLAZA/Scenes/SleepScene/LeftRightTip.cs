/*
 * Shows a hint that swings left and right. BeginTip places it at X 50 and yoyos it to -50 each
 * second without end. StopTip kills the tween and hides this object.
 */
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class LeftRightTip : CommonSComp
    {
        public Transform TipUI;
        private float StartPos_X = 50;
        private float EndPos_X = -50;
        protected override void OnAwake(params object [] args)
        {
            var data = SleepCommon.Ins.UIData;
            TipUI = data.GetRectTransform("摇奶左右提示", "TipUI");
        }

        public void BeginTip()
        {
            TipUI.gameObject.SetActive(true);
            TipUI.transform.localPosition=new Vector3(StartPos_X,0,0);
            TipUI.DOLocalMoveX(EndPos_X, 1).SetLoops(-1, LoopType.Yoyo);
        }

        public void StopTip()
        {
            // Killing without completing leaves the hint wherever the tween had reached.
            TipUI.DOKill(false);
            gameObject.SetActive(false);
        }
    }

}
