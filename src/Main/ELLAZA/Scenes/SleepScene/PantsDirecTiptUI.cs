/*
 * Animates a direction arrow that repeatedly slides along one axis. Each direction sets its own
 * rotation and axis.
 */
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class PantsDirecTiptUI : CommonSComp
    {
        public Transform TipUI;
        protected override void OnAwake(params object [] args)
        {
            var data = SleepCommon.Ins.UIData;
            TipUI = data.GetRectTransform("旋奶盖箭头提示", "TipUI");
        }

        public void BeginTip(PantsTipUIDir dir,float start,float end)
        {
            // Any running tween is killed first, so repeated calls replace the motion and do not
            // add to it.
            TipUI.DOKill(false);
            TipUI.gameObject.SetActive(true);
            // Up and down rotate by -90 and 90 and move on Y. Left and right rotate by 0 and -180
            // and move on X. Restart loops jump back to start every 2 seconds: for example, a left
            // tip with 100 and -100 slides from X 100 to -100, then snaps back. A value that
            // matches no case leaves the arrow shown but still.
            switch (dir)
            {
                case PantsTipUIDir.朝上:
                    TipUI.transform.localEulerAngles=new Vector3(0,0,-90);
                    TipUI.transform.localPosition = new Vector3(0, start, 0);
                    TipUI.DOLocalMoveY(end, 2).SetLoops(-1, LoopType.Restart); 
                    break;
                case PantsTipUIDir.朝下:
                    TipUI.transform.localEulerAngles=new Vector3(0,0,90);
                    TipUI.transform.localPosition = new Vector3(0, start, 0);
                    TipUI.DOLocalMoveY(end, 2).SetLoops(-1, LoopType.Restart); 
                    break;
                case PantsTipUIDir.朝左:
                    TipUI.transform.localEulerAngles=new Vector3(0,0,0);
                    TipUI.transform.localPosition = new Vector3(start,0, 0);
                    TipUI.DOLocalMoveX(end, 2).SetLoops(-1, LoopType.Restart); break;
                case PantsTipUIDir.朝右:
                    TipUI.transform.localEulerAngles=new Vector3(0,0,-180);
                    TipUI.transform.localPosition = new Vector3(start,0, 0);
                    TipUI.DOLocalMoveX(end, 2).SetLoops(-1, LoopType.Restart); break;
            }
        }

        public void StopTip()
        {
            TipUI.DOKill(false);
            gameObject.SetActive(false);
        }

    }

}
