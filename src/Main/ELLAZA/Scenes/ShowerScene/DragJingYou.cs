/*
 * Makes an object draggable under an axis limit built from its up direction, and reports whether
 * it is near either of two target transforms. Pressing stops the idle tip, enlarges the object,
 * applies the "拿起" rotation, moves it to the 道具 layer and reports near or far at once. Each drag
 * update repeats that check. Releasing restores the "初始" rotation right away and tweens back to
 * the "初始" position. Only after it arrives does the layer return to Default, the tip restart and
 * dragging come back.
 */
using System;
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.ShowerScene
{
    public class DragJingYou
    {
        public Transform DragTarget1;         
        public Transform DragTarget2;        
        public Action OnPointDownNotify; 
        public Action onDragNearNotify;      
        public Action onDragFarNotify;       
        public Action dragUpNotify;         
        /// <summary>
        /// Both thresholds are compared against x and y distance only, and they cannot be set from
        /// outside.
        /// </summary>
        private float Mindistance1 = 0.6f;      
        private float Mindistance2 = 0.6f;
       
        private GameObject gameObject;
        private Transform transform;
        private Coroutine _tipCoroutine;
        
        public void Init(Camera camera, Transform target1, Transform target2, GameObject obj)
        {
            gameObject = obj;
            transform = obj.transform;
            DragTarget1 = target1;
            DragTarget2 = target2;
            _tipCoroutine = MyCoroutine.Ins.InvokeRepeatingWaitForSeconds(Tip, 3);
            // The up vector is a struct value read once here, so later rotations of the object do
            // not change the axis passed.
            obj.OnDrag3D(camera, OnDown, OnDrag, OnDragEnd).SetAxisLimit(LimitShaft.Normal, obj.transform.up);
        }
        
        private void OnDown(DragEvent3D dragEvent3D)
        {
            transform.DOKill();
            AudioManager.Ins.PlaySound("YX1904011", AudioPlayMode.OnlyPlayOne);
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            transform.DOScale(1.15f* Vector3.one, 0.15f);
            transform.eulerAngles = transform.GetTransformInformation("拿起").eulerAngles;
            gameObject.SetLayer(GameLayer.道具);
            OnPointDownNotify?.Invoke();
            // Calling OnDrag here gives subscribers a near or far notification on press, before
            // the object has moved.
            OnDrag(dragEvent3D);
        }
        
        private void OnDrag(DragEvent3D dragEvent3D)
        {
            // Near if within 0.6 of either target in x and y. With pos at (0.5,0.4), target1 at
            // (0,0) is about 0.64 away and fails, but target2 at (0.3,0.3) is about 0.22 away, so
            // onDragNearNotify fires.
            if ((IsInTarget1Top(transform.position)) || (IsInTarget2Top(transform.position)))
            {
                onDragNearNotify?.Invoke();
            }
            else
            {
                onDragFarNotify?.Invoke();
            }
        }
        
        private void OnDragEnd(DragEvent3D dragEvent3D)
        {
            dragEvent3D.enabled = false;
            // Rotation snaps back at once, while position and scale tween over 0.3 s.
            transform.eulerAngles = transform.GetTransformInformation("初始").eulerAngles;
            transform.DOMove(transform.GetTransformInformation("初始").position, 0.3f).OnComplete(() =>
            {
                // The object keeps the 道具 layer until the return tween finishes.
                gameObject.SetLayer(GameLayer.Default);
                _tipCoroutine = MyCoroutine.Ins.InvokeRepeatingWaitForSeconds(Tip, 3);
                dragEvent3D.enabled = true;
            });
            transform.DOScale(Vector3.one, 0.3f);
            dragUpNotify?.Invoke();
        }
        
        public void CancelListen()
        {
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            transform.DOKill();
            onDragNearNotify = null;                   
            dragUpNotify = null;                       
            onDragFarNotify = null;
            // Dragging is left disabled, with nothing here to re-enable it.
            transform.GetComponent<DragEvent3D>().enabled = false;
        }
        
        private void Tip()
        {
            AudioManager.Ins.PlaySound("YX1904017", AudioPlayMode.OnlyPlayOne);
            transform.DOScale(Vector3.one*1.2f, 0.15f).SetLoops(6, LoopType.Yoyo);
        }
        
        public bool IsInTarget1Top(Vector3 pos)
        {
            if (Vector2.Distance(DragTarget1.transform.position, pos) <= Mindistance1)
            {
                return true;
            }

            return false;
        }
        
        public bool IsInTarget2Top(Vector3 pos)
        {
            if (Vector2.Distance(DragTarget2.transform.position, pos) <= Mindistance2)
            {
                return true;
            }

            return false;
        }
    }
}
