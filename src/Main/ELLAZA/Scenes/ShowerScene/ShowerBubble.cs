/*
 * Makes an object sway on local X without end. Each cycle picks a random offset, moves out from
 * the X recorded in OnAwake and back, then starts a new cycle.
 */
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.ShowerScene
{
    public class ShowerBubble : CommonSComp
    {
        private Tweener _showTweener;
        private float _startValue;

        protected override void OnAwake(params object[] args)
        {
            _startValue = transform.localPosition.x;
        }

        public void InitShowerBubble(float minValue,float maxValue,float time)
        {
            StartMove(minValue,maxValue,time);
        }

        private void StartMove(float minValue,float maxValue,float time)
        {
            var offset=Random.Range(minValue, maxValue);
            // Two yoyo loops go out and back, so one cycle lasts 2 × time. For example, a start X
            // of 0 and an offset of 0.5 run 0 → -0.5 → 0.
            _showTweener = transform.DOLocalMoveX(_startValue - offset, time).SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.Linear).OnComplete(() =>
                {
                    StartMove(minValue,maxValue,time);
                });
        }
    }
}
