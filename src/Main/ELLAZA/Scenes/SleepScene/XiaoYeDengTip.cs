/*
 * Moves a hint between two anchored positions, read from named points when it wakes, and starts at
 * once. BeginTip restarts cleanly from the start point. EndTip stops the motion and hides Tip.
 */
using Talmenix;
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class XiaoYeDengTip : CommonSComp
    {
        public RectTransform Tip;

        public Vector2 EndPos;
        public Vector2 StartPos;

        private Tweener _tweener;

        protected override void OnAwake(params object [] args)
        {
            var data = SleepCommon.Ins.UIData;
            Tip = data.GetRectTransform("小夜灯箭头提示", "Tip");
            StartPos = transform.GetAnchoredPosition("起点");
            EndPos = transform.GetAnchoredPosition("终点");
            // The hint starts moving as soon as the component wakes, even if its panel is hidden
            // later.
            BeginTip();
        }

        public void BeginTip()
        {
            // A tween from an earlier call is killed and the position reset to the start point, so
            // the motion always begins there. The first call starts from wherever the transform
            // already is.
            if (_tweener != null)
            {
                _tweener.Kill(false);
                transform.SetAnchoredPosition("起点");
            }
            Tip.gameObject.SetActive(true);
            // The tween moves this transform, not Tip, yoyoing to EndPos over 1 s each way.
            _tweener = transform.GetRectTransform()
                .DOAnchorPos(EndPos, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        public void EndTip()
        {
            // The reset to the start point happens only while the tween is playing; otherwise only
            // Tip is hidden.
            if (_tweener != null && _tweener.IsPlaying())
            {
                _tweener.Kill(false);
                transform.SetAnchoredPosition("起点");
            }
            Tip.gameObject.SetActive(false);
        }

    }

}
