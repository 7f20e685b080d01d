/*
 * Shows an arrow hint that slides from local y 132 down to -132 over 3 seconds and restarts from
 * the top until StopTip.
 */
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class ShowClickTip : CommonSComp
    {
        private float StartPos_Y = 132;
        private float EndPos_Y = -132;
        public Transform _Arraw;

        protected override void OnAwake(params object[] args)
        {
            _Arraw = UnityObject.transform.GetChild(0);
        }
        public void BeginTip()
        {
            _Arraw.gameObject.SetActive(true);
            _Arraw.transform.localPosition = new Vector3(0, StartPos_Y, 0);
            _Arraw.DOLocalMoveY(EndPos_Y, 3f).SetLoops(-1, LoopType.Restart).OnStepComplete(() =>
            {
            });
        }

        public void StopTip()
        {
            // Kills the slide without hiding the arrow, which stays where the tween stopped.
            DOTween.Kill(_Arraw);
        }
    }
}
