/*
 * Makes a scene object draggable toward a target transform and pulses it with a sound while it
 * sits idle. Init registers press and release handlers. Pressing stops the pulse and enlarges the
 * object. Releasing either fires NearNotify, when the object is within Mindistance of DragTarget,
 * or tweens it back to its "里" position and resumes the pulse.
 */
using System;
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using UnityEngine;
using DG.Tweening;

namespace Main.ELLAZA.Scenes.ShowerScene
{
    public class DragDiaper
    {

        public Transform DragTarget;
        public float Mindistance = 0.25f;
        public Action NearNotify;
        private GameObject gameObject;
        private Transform transform;
        private Coroutine _tipCoroutine;
        
        public void Init(Camera camera, GameObject obj, Transform target, float mindistance)
        {
            gameObject = obj;
            transform = obj.transform;
            DragTarget = target;
            Mindistance = mindistance;
            StartTip();
            gameObject.OnDrag3D(camera, OnDown, null, OnDragEnd);
        }
        
        private void OnDown(DragEvent3D dragEvent3D)
        {
            // Kills the tip's yoyo scale loop so it cannot fight the 1.1 grab scale.
            transform.DOKill();
            transform.DOScale(1.1f * Vector3.one, 0.15f);
            StopTip();
            AudioManager.Ins.PlaySound("YX1902045", AudioPlayMode.OnlyPlayOne);
        }
        
        public void OnDragEnd(DragEvent3D dragEvent3D)
        {
            transform.DOKill();
            // Dragging is switched off so the object cannot be grabbed mid-return. On the success
            // path it stays off and the tip is not restarted, so what follows is left to
            // NearNotify subscribers.
            dragEvent3D.enabled = false;
            if (IsInTargetTop(transform.position))
            {
                NearNotify?.Invoke();
            }
            else
            {
                StartTip();
                transform.DOScale(Vector3.one, 0.35f);
                transform.DOMove(transform.GetPosition("里"), 0.35f).OnComplete(() =>
                {
                    dragEvent3D.enabled = true;
                });
            }
        }
        
        private void Tip()
        {
            AudioManager.Ins.PlaySound("YX1904017", AudioPlayMode.OnlyPlayOne);
            // Six yoyo loops of 0.15 s give three pulses up to 1.2 over 0.9 s. An even loop count
            // ends back at the starting scale.
            transform.DOScale(Vector3.one * 1.2f, 0.15f).SetLoops(6, LoopType.Yoyo);
        }                               
        
        public bool IsInTargetTop(Vector3 pos)
        {
            // The Vector3 values convert to Vector2, so z is dropped. With the target at (0,0,0),
            // pos (0.15,0.2,5) is 0.25 away and passes the default 0.25.
            if (Vector2.Distance(DragTarget.transform.position, pos) <= Mindistance)
            {
                return true;
            }

            return false;
        }
        
        private void StopTip()
        {
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
        }
        
        private void StartTip()
        {
            // Stopping first keeps a single scheduled tip when a failed drop restarts it.
            StopTip();
            _tipCoroutine = MyCoroutine.Ins.InvokeRepeatingWaitForSeconds(Tip, 3);
        }
    }
}
