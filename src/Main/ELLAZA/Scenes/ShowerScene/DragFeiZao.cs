/*
 * Drives a draggable soap object that pulses with a sound on a schedule while idle. While it is
 * dragged, a camera ray test checks whether it is over the "位置记录/抹肥皂位置" marker found beside it.
 * Over the marker, the rubbing sounds start once, the bubble effect shows, and onDragNearNotify
 * and dragNotify fire on every drag update; anywhere else, onDragFarNotify fires. Release stops
 * the sounds and tweens the soap back to its "里" position. Dragging and the tip come back only
 * after that return finishes, and CancelListen ends the interaction and drops most subscribers.
 */
using System;
using UnityEngine;
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;


namespace Main.ELLAZA.Scenes.ShowerScene
{
    public class DragFeiZao
    {
        private Transform _target;
        private Transform _effect;            
        public Action onDragNearNotify;
        public Action onDragFarNotify;
        public Action dragUpNotify;
        public Action dragDownNotify;
        public Action dragNotify;
        public float Mindistance = 0.17f;

        private GameObject gameObject;
        private Transform transform;
        private Coroutine _tipCoroutine;
        private Camera _camera;

        public void Init(Camera camera, GameObject obj)
        {
            gameObject = obj;
            transform = obj.transform;
            _tipCoroutine = MyCoroutine.Ins.InvokeRepeatingWaitForSeconds(Tip, 3);
            _effect = transform.Find("香皂泡泡特效");
            _target = transform.parent.Find("位置记录/抹肥皂位置");
            // The marker is shown here and hidden in CancelListen, so it is visible only while the
            // soap is usable.
            _target.gameObject.SetActive(true);
            gameObject.OnDrag3D(camera, OnDown, OnDrag, OnDragEnd);
            _camera = camera;
        }
        
        private void OnDown(DragEvent3D dragEvent3D)
        {
            AudioManager.Ins.PlaySound("YX1904013", AudioPlayMode.OnlyPlayOne);
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            transform.DOKill();
            transform.DOScale(1.15f * Vector3.one, 0.15f);
            dragDownNotify?.Invoke();
        }
        
        private void OnDrag(DragEvent3D dragEvent3D)
        {
            bool isInTarget = IsInTargetTop(transform.position);
            if (isInTarget)
            {
                // The IsPlaying guards stop each drag update over the marker from restarting or
                // stacking the same clips.
                if (!AudioManager.Ins.IsPlaying("YX1904004"))
                {
                    AudioManager.Ins.PlaySound("YX1904004", AudioPlayMode.OnlyPlayOne);
                } 
                if (!AudioManager.Ins.IsPlaying("YX1904023"))
                {
                    Global.PlayLoopSound("YX1904023");
                }
                // Moving off the marker does not hide the effect. It stays on until the return
                // tween after release completes.
                _effect.gameObject.SetActive(true);
                onDragNearNotify?.Invoke();
                dragNotify?.Invoke();
            }
            else
            {
                onDragFarNotify?.Invoke();
            }
        }
        
        private void OnDragEnd(DragEvent3D dragEvent3D)
        {
            AudioManager.Ins.DestroyAudio("YX1904004");
            AudioManager.Ins.DestroyAudio("YX1904023");
            // Dragging stays disabled until the soap is back in place, so a new grab cannot
            // interrupt the 0.3 s return tween.
            dragEvent3D.enabled = false;
            transform.DOMove(transform.GetPosition("里"), 0.3f).OnComplete(() =>
            {
                dragEvent3D.enabled = true;
                _effect.gameObject.SetActive(false);
                _tipCoroutine = MyCoroutine.Ins.InvokeRepeatingWaitForSeconds(Tip, 3);
            });
            transform.DOScale(Vector3.one, 0.3f);
            dragUpNotify?.Invoke();
        }
        
        public void CancelListen()
        {
            AudioManager.Ins.PlaySound("YX1902061", AudioPlayMode.OnlyPlayOne);
            AudioManager.Ins.DestroyAudio("YX1904023");
            AudioManager.Ins.DestroyAudio("YX1904004");
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            // Turns off the DragEvent3D found on the soap's own transform, the same switch release
            // uses to block grabs. Nothing here turns it back on.
            transform.GetComponent<DragEvent3D>().enabled = false;
            _target.gameObject.SetActive(false);
            transform.DOKill();
            dragDownNotify = null;
            onDragNearNotify = null;
            dragUpNotify = null;
            onDragFarNotify = null;
        }

        private void Tip()
        {
            AudioManager.Ins.PlaySound("YX1904017", AudioPlayMode.OnlyPlayOne);
            transform.DOScale(Vector3.one * 1.2f, 0.15f).SetLoops(6, LoopType.Yoyo);
        }
        
        public bool IsInTargetTop(Vector3 pos)
        {
            // Nearness is a ray hit on the marker seen from the camera at the soap's position, not
            // a distance check.
            if (_target.gameObject.IsRayHit(_camera, pos))
            {
                return true;
            }

            return false;
        }
    }
}
