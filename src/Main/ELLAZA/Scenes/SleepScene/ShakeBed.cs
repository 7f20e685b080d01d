/*
 * Rocks the bed with chained DOTween rotations: one swing tilts to ShakeAngle, across to its
 * negation, then back to zero, and ShakeRotBed repeats until CurShakeCount reaches ShakeCount.
 * InitShakeCount sets up a run of automatic swings, while InitControlShakeBed lets a horizontal
 * drag on the DownStar object start a single swing whose direction follows the drag. _shakeTweener
 * always holds the leg in progress, which the drag guards read.
 */
using Talmenix.CodingTools;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class ShakeBed : CommonSComp
    {
        public Vector3 ShakeAngle = new Vector3(4, 0, 0);
        public float Duration = 1.25f;
        public int ShakeCount;
        public int CurShakeCount;

        Tweener _shakeTweener;

        private Vector2 _downPos;
        private Vector2 _movePos;

        protected override void OnAwake(object[] args)
        {
        }

        public void InitShakeCount(int shakeCount)
        {
            CurShakeCount = 0;
            ShakeCount = shakeCount;
        }

        /// <summary>
        /// One swing lasts Duration + 2 × Duration + Duration, 5 s at the default 1.25 s. The count
        /// rises before the return leg and is tested after it, so even a ShakeCount of 0 gives one
        /// full swing; complete runs only when the last swing ends.
        /// </summary>
        public void ShakeRotBed(System.Action complete =null)
        {
            _shakeTweener = transform.DOLocalRotate(ShakeAngle, Duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                _shakeTweener = transform.DOLocalRotate(-ShakeAngle, Duration+Duration).SetEase(Ease.Linear).OnComplete(() =>
                {
                    CurShakeCount++;
                    _shakeTweener = transform.DOLocalRotate(Vector3.zero, Duration).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        if (CurShakeCount>=ShakeCount)
                        {
                            complete?.Invoke();
                        }
                        else
                        {
                            ShakeRotBed(complete);
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Kills the current leg where it is, so its OnComplete does not start the next one.
        /// </summary>
        public void StopShakeRotBed()
        {
            if (_shakeTweener!=null)
            {
                _shakeTweener.Kill();
            }
        }

        public void InitControlShakeBed(DownStar downStar)
        {
            downStar.gameObject.OnDrag3D(Camera.main, OnDown, OnDrag, OnUp).SetUpdatePositionState(false);
        }

        void OnDown(DragEvent3D dragEvent3D)
        {
            // A press during a swing is ignored, so _downPos keeps the earlier press position.
            if (_shakeTweener!=null && _shakeTweener.IsPlaying())
            {
                return;
            }
            _downPos = dragEvent3D.PointerEventData.position;
        }

        void OnDrag(DragEvent3D dragEvent3D)
        {
            if (_shakeTweener!=null && _shakeTweener.IsPlaying())
            {
                return;
            }
            _movePos = dragEvent3D.PointerEventData.position;
            // A drag of 35 screen pixels in either direction starts one swing. With the default
            // (4,0,0), a drag 40 px to the right flips ShakeAngle to (-4,0,0), so the bed tilts to
            // -4 first; a leftward drag makes x positive. _downPos is not reset, so drag events
            // past the threshold after the swing ends start another swing.
            if (_movePos.x - _downPos.x >= 35)
            {
                CurShakeCount = 0;
                ShakeCount = 1;
                if (ShakeAngle.x > 0)
                {
                    ShakeAngle = -ShakeAngle;
                }
                ShakeRotBed();
            }
            else if(_movePos.x - _downPos.x <= -35)
            {
                CurShakeCount = 0;
                ShakeCount = 1;
                if (ShakeAngle.x < 0)
                {
                    ShakeAngle = -ShakeAngle;
                }
                ShakeRotBed();
            }
        }

        void OnUp(DragEvent3D dragEvent3D)
        {
            if (_shakeTweener!=null)
            {
                if (_shakeTweener.IsPlaying())
                {
                    return;
                }
            }
        }
    }
}
