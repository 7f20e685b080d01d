/*
 * Controls a draggable shower head. Pressing it starts a looping water sound, shows the spray
 * effect and enlarges it. While it is dragged, its local height is held inside a narrow band, and
 * it reports whether it is horizontally close to the "位置记录/花洒喷淋目标" target. Releasing stops the
 * sound and effect and tweens it back to its "里" position, resuming the idle tip and dragging only
 * when that return completes. StartTip and StopTip manage the one tip routine shared by all
 * handlers.
 */
using System;
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using UnityEngine;
using DG.Tweening;

namespace Main.ELLAZA.Scenes.ShowerScene
{
    public class DragHuaSa
    {
        public Transform DragTarget;
        public Transform Effect;
        public float MaxX = 0.15f;
        /// <summary>
        /// HuaSaMinY and HuaSaMaxY bound localPosition.y, so they are in the parent's space, not
        /// world units.
        /// </summary>
        public float HuaSaMaxY = 53.24f;
        public float HuaSaMinY = 53.15f;
        public Action onDragNearNotify;      
        public Action onDragFarNotify;
        public Action dragUpNotify;
        public Action dragDownNotify;
       
        private GameObject gameObject;
        private Transform transform;
        private Coroutine _tipCoroutine;
        
        public void Init(Camera camera, GameObject obj)
        {
            gameObject = obj;
            transform = obj.transform;
            DragTarget = transform.parent.Find("位置记录/花洒喷淋目标");
            Effect = transform.Find("花洒特效");
            StartTip();
            gameObject.OnDrag3D(camera, OnDown, OnDrag, OnDragEnd);
        }
        
        private void OnDown(DragEvent3D dragEvent3D)
        {
            StopTip();
            transform.DOKill();
            Global.PlayLoopSound("YX1904006");
            transform.DOScale(1.1f * Vector3.one, 0.15f);
            dragDownNotify?.Invoke();
            Effect.gameObject.SetActive(true);
            AudioManager.Ins.PlaySound("YX1904024", AudioPlayMode.OnlyPlayOne);
        }

        private void OnDrag(DragEvent3D dragEvent3D)
        {
            // Clamps after the drag has moved it. A local y of 53.30 is set back to 53.24, and
            // 53.10 is raised to 53.15; x and z are kept.
            if (transform.localPosition.y > HuaSaMaxY)
            {
                transform.localPosition = new Vector3(transform.localPosition.x,HuaSaMaxY, transform.localPosition.z);
            }

            if (transform.localPosition.y < HuaSaMinY)
            {
                transform.localPosition = new Vector3(transform.localPosition.x,HuaSaMinY, transform.localPosition.z);
            }

            // Only world x is compared. With the target at x 1.00, a head at x 1.10 is 0.10 away
            // and counts as near under the default MaxX of 0.15, whatever its height or depth.
            if ((Math.Abs(transform.position.x - DragTarget.position.x) <= MaxX))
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
            AudioManager.Ins.DestroyAudio("YX1904006");
            Effect.gameObject.SetActive(false);
            dragEvent3D.enabled = false;
            // Dragging stays off during the 0.3 s return so a new press cannot interrupt the
            // tween.
            transform.DOMove(transform.GetPosition("里"), 0.3f).OnComplete(() =>
            {
                StartTip();
                dragEvent3D.enabled = true;
            });
            dragUpNotify?.Invoke();
            transform.DOScale(Vector3.one, 0.3f);
        }                        
        
        public void CancelListen()
        {
            AudioManager.Ins.DestroyAudio("YX1904006");
            transform.DOKill();
            StopTip();
            // Unlike release, this leaves the drag component disabled with no callback to
            // re-enable it, which ends the interaction.
            transform.GetComponent<DragEvent3D>().enabled = false;
            onDragNearNotify = null;                   
            dragUpNotify = null;                       
            onDragFarNotify = null;
            dragDownNotify = null;
        }
        
        private void Tip()
        {
            AudioManager.Ins.PlaySound("YX1904025", AudioPlayMode.OnlyPlayOne);
            transform.DOScale(Vector3.one * 1.2f, 0.15f).SetLoops(6, LoopType.Yoyo);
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
            StopTip();
            _tipCoroutine = MyCoroutine.Ins.InvokeRepeatingWaitForSeconds(Tip, 3);
        }
    }
}
