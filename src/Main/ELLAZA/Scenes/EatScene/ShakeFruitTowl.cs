/*
 * Makes the player drag an object up and down a set number of times, then shuts off its input and
 * advances the salad stage. OnAwake registers a drag limited to the Y shaft and keeps it off. Init
 * turns on drag, effect and collider, resets the count, shows the EatFoodUI up-down tip and starts
 * a repeating rotation shake as a hint. On press the hints stop; each drag frame moves the object
 * vertically, counts alternating moves and clamps its local height; release restores the hints.
 * Reaching the count ends input, and in the 摇晃沙拉开始 stage moves to the next stage.
 */
using System.Collections;
using System.Collections.Generic;
using Talmenix;
using Talmenix.CodingTools;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace Main.ELLAZA.Scenes.EatScene
{
    /// <summary>
    /// 摇晃 切好的水果盆
    /// </summary>
    public class ShakeFruitTowl : CommonSComp
    {
        private CareBabyEat _careBabyEat;
        private EatFoodUI _eatFoodUI;
        private MakeSaLad _makeSaLad;
        private Coroutine _tipCoroutine;
        /// <summary>
        /// 应该达到的摇晃次数
        /// </summary>
        readonly int compeleteShakeCount = 5;
        public Camera MainCam;
        public GameObject _effect;
        /// <summary>
        /// Counts direction changes of at least 0.05 units; even values wait for an upward move and
        /// odd values for a downward one, so 5 means up, down, up, down, up.
        /// </summary>
        private int _shakeCount;
        /// <summary>
        /// Reference point for the current direction: the lowest y seen while waiting to go up, or
        /// the highest while waiting to go down.
        /// </summary>
        private Vector3 startEnterPos;

        protected override void OnAwake(object[] args)
        {
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _eatFoodUI = SSingleton<EatCommon>.Ins.EatFoodUI;
            _makeSaLad = SSingleton<EatCommon>.Ins.MakeSaLad;
            _dragEvent3D = transform.OnDrag3D(_careBabyEat.MAINCAM, OnPointerDown, OnDrag, OnPointerUp);
            _dragEvent3D.SetLimitShaft(LimitShaft.Y);
            _dragEvent3D.enabled = false;
            enabled = true;

        }
        /// <summary>
        /// True from Init until the count is reached; after that every pointer callback returns
        /// early.
        /// </summary>
        private bool _candrag;
        /// <summary>
        /// 是否正在拖拽
        /// </summary>
        private bool _isDraging;
        /// <summary>
        /// Screen-space gap between the object's projected position and the pointer at press time,
        /// added back during the drag so the object does not jump to the pointer.
        /// </summary>
        private Vector2 _offset;
        private DragEvent3D _dragEvent3D;
        private Vector3 _position;

        public void Init()
        {
            _dragEvent3D.enabled = true;
            _effect?.SetActive(true);
            transform.GetComponent<BoxCollider>().enabled = true;
            _candrag = true;
            _shakeCount = 0;
            _eatFoodUI.ShowUpDownTip();

            if (_tipCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            }
            _tipCoroutine = MonoSingleton<MyCoroutine>.Ins.StartCoroutine(Tip(3f, 5f));
            startEnterPos = transform.position;
            Entity.UnityObject.SetLayer(GameLayer.道具);
        }

        /// <summary>
        /// After startWait seconds, gives the object a half-second rotation shake every reStartWait
        /// seconds while the component is enabled; Init and OnPointerUp use 3 and 5.
        /// </summary>
        private IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            while (true)
            {
                if (enabled)
                {
                    transform.DOShakeRotation(0.5f, 20f, 10, 90f);
                }
                yield return Yielders.GetWaitForSeconds(reStartWait);
            }
        }

        public void OnPointerDown(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }

            // Ignores a second press while a drag is already in progress.
            if (!_candrag || _isDraging)
            {
                return;
            }
            _eatFoodUI.StopUpDownTip();
            // Finishes any running hint shake at once, so the rotation is settled before the drag.
            transform.DOComplete();
            
            _offset = (Vector2)MainCam.WorldToScreenPoint(transform.position) - dragEvent3D.PointerEventData.position;
            _isDraging = true;
            if (_tipCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            }
            // Measuring restarts from the press position, but the count carries over between
            // presses; only Init resets it.
            startEnterPos = transform.position;
        }

        public void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            if (!_candrag || !_isDraging)
            {
                return;
            }
            // The ray from ScreenPointToRay starts on the near clip plane, so subtracting
            // nearClipPlane puts the point about as far from the camera as the object. Only its y
            // is used, so x and z stay fixed.
            var distance = Vector3.Distance(MainCam.transform.position, transform.position) - MainCam.nearClipPlane;
            var point = MainCam.ScreenPointToRay(dragEvent3D.PointerEventData.position + _offset).GetPoint(distance);
            transform.position = new Vector3(transform.position.x, point.y, transform.position.z);
            // Starts the drag sound only when it is not already playing, so it is not restarted
            // every frame.
            if(!MonoSingleton<AudioManager>.Ins.IsPlaying("YX1902026"))
            {
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1902026", AudioPlayMode.SE);
            }

            // Trace from y 0.40: dragging down to 0.35 moves the reference there. Rising to 0.41
            // is 0.06 up, so the count becomes 1 with reference 0.41. Rising on to 0.50 moves the
            // reference again, and falling to 0.44 is 0.06 down, making the count 2.
            if (_shakeCount % 2 == 0)
            {
                if (startEnterPos.y > transform.position.y)
                {
                    startEnterPos = transform.position;
                }
                if ((startEnterPos.y - transform.position.y) <= -0.05f)
                {
                    _shakeCount += 1;
                    startEnterPos = transform.position;
                }
            }
            else
            {
                if (startEnterPos.y < transform.position.y)
                {
                    startEnterPos = transform.position;
                }
                if ((startEnterPos.y - transform.position.y) >= 0.05f)
                {
                    _shakeCount += 1;
                    startEnterPos = transform.position;
                }
            }
            // Completion turns off drag input, the sound and the collider and resets the layer.
            // The stage advances only in 摇晃沙拉开始, and _candrag going false keeps this block from
            // running again.
            if (_shakeCount >= compeleteShakeCount)
            {
                dragEvent3D.enabled = false;
                _candrag = false;
                // The release no longer reaches OnPointerUp, so the drag ends here.
                _isDraging = false;
                MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902026");
                transform.GetComponent<BoxCollider>().enabled = false;
                Entity.UnityObject.SetLayer(GameLayer.Default);
                if (_makeSaLad.CurrentSaladType == MakeSaLadType.摇晃沙拉开始)
                {
                    _eatFoodUI.StopUpDownTip();
                    _makeSaLad.CurrentSaladType++;
                    _effect?.SetActive(false);
                }

            }
            // Keeps the local height between 0.3 and 0.65; the clamp runs after counting, so this
            // frame's count uses the unclamped position.
            if (transform.localPosition.y < 0.3f)
            {
                _position = transform.localPosition;
                _position.y = 0.3f;
                transform.localPosition = _position;
            }
            if (transform.localPosition.y > 0.65f)
            {
                _position = transform.localPosition;
                _position.y = 0.65f;
                transform.localPosition = _position;
            }
        }

        public void OnPointerUp(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            if (!_candrag)
            {
                return;
            }
            if (!_isDraging)
            {
                return;
            }
            // A release ends the drag but keeps the count, shows the up-down tip again and
            // restarts the hint loop.
            _isDraging = false;
            MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902026");
            _eatFoodUI.ShowUpDownTip();
            if (_tipCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            }
            _tipCoroutine = MonoSingleton<MyCoroutine>.Ins.StartCoroutine(Tip(3f, 5f));
        }
    }
}
