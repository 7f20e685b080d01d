/*
 * Makes an object draggable toward a target. Dropping it while it touches the target runs a
 * callback, and dropping it anywhere else tweens it back to where it started. InitDrag records the
 * start pose and hooks press, drag and release handlers through Camera.main. It also hooks trigger
 * handlers on the target, and these set _isEnter when this item's own transform enters. The flags
 * _isDragging, _isEnter and _isDragComplete gate the handlers and are reset only when MoveBack's
 * rotation tween completes or CancelDrag runs. An optional tip is stopped on press and restarted
 * by MoveBack.
 */
using System;
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes
{
    public class DraggedItem : CommonSComp
    {
        /// <summary>
        /// Default press scale; InitDrag overwrites it.
        /// </summary>
        public float DownScale = 1.1f;
        public Transform Target;
        public System.Action NearAction;

        private bool _isOnce;
        private bool _isDragging;
        private bool _isEnter;
        private bool _isDragComplete;

        private DragEvent3D _dragEvent;
        private MonoOnTrigger _onTrigger;

        private Vector3 _originalScale;
        private Vector3 _originalEulerAngles;
        private Vector3 _originalPos;

        private bool _isInitTip;
        private float _startWait;
        private float _reStartWait;
        private System.Action _tipAction;

        /// <summary>
        /// Must run before any drag, because MoveBack returns to the pose captured here and
        /// CancelDrag uses the components created here. Target is activated so its trigger can
        /// fire.
        /// </summary>
        public void InitDrag(Transform target, float downScale, System.Action nearAction, bool setLayer = true, bool isOnce = true)
        {
            _originalEulerAngles = transform.localEulerAngles;
            _originalPos = transform.localPosition;
            _originalScale = transform.localScale;
            
            if (setLayer)
            {
                gameObject.SetLayer(GameLayer.道具);
            }
            Target = target;
            DownScale = downScale;
            NearAction = nearAction;
            _isOnce = isOnce;
            _isDragging = false;
            _isDragComplete = false;
            Target.gameObject.SetActive(true);
            _dragEvent = transform.OnDrag3D(Camera.main, OnDown,OnDrag,OnUp);
            _onTrigger = Target.OnTrigger(OnTriggerEnter,null,OnTriggerExit);
            
        }

        /// <summary>
        /// Turns off both the drag and trigger components and hides the target. The item is not
        /// moved back to its start pose.
        /// </summary>
        public void CancelDrag()
        {
            _isEnter = false;
            _isDragging = false;
            _isDragComplete = false;
            _dragEvent.enabled = false;
            _onTrigger.enabled = false;
            Target.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps the tip settings so MoveBack can restart the same tip after a failed drop.
        /// </summary>
        public void InitTip(float startWait, float reStartWait, System.Action tipAction)
        {
            _isInitTip = true;
            _startWait = startWait;
            _reStartWait = reStartWait;
            _tipAction = tipAction;
            StartCommonTip(startWait, reStartWait, tipAction);
        }
        
        private void OnDown(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            // Further presses are ignored until MoveBack's rotation tween resets _isDragging,
            // which includes the 0.2 return time.
            if (_isDragging) return;
            _isDragging = true;
            // Finishes any running tweens, such as a MoveBack, so the press scale starts from
            // their end state.
            transform.DOComplete();
            transform.DOScale(DownScale, 0.2f);

            StopCommonTip();

            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902063",AudioPlayMode.Cancel);
        }

        private void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            if (!_isDragging) return;

            
        }

        private void OnUp(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            if (!_isDragging) return;
            // Dropping on the target runs NearAction only once per drag. With isOnce, dragging is
            // also shut off after it; without, the item goes back for the next drag.
            if (_isEnter && !_isDragComplete)
            {
                _isDragComplete = true;
                NearAction?.Invoke();

                
                if (_isOnce)
                {
                    NearAction = null;
                    CancelDrag();
                }
                else
                {
                    MoveBack();
                }
                
                
            }
            else if (!_isEnter && !_isDragComplete)
            {
                // When _isDragComplete is already true, a release matches neither branch and does
                // nothing.
                MoveBack();
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            if (!enabled) return;
            if (_isEnter) return;
            // The trigger belongs to Target, so this checks that the collider entering it is this
            // item and not some other object.
            if (collider.transform.Equals(transform))
            {
                _isEnter = true;
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (!enabled) return;
            if (!_isEnter) return;
            if (collider.transform.Equals(transform))
            {
                _isEnter = false;
            }
        }

        /// <summary>
        /// All three tweens last 0.2, so resetting the flags when the rotation completes also marks
        /// the end of the return move.
        /// </summary>
        public void MoveBack()
        {
            if (_isInitTip)
            {
                StartCommonTip(_startWait, _reStartWait, _tipAction);
            }
            transform.DOScale(_originalScale, 0.2f);
            transform.DOLocalMove(_originalPos,0.2f).SetEase(Ease.Linear).OnComplete(()=>
            {
               
            });
            transform.DOLocalRotate(_originalEulerAngles, 0.2f).OnComplete(() =>
            {
                _isDragComplete = false;
                _isDragging = false;
                _isEnter = false;
            });
        }
    }
}
