/*
 * Input and visual components for the sleep scene. They take the camera and UI from
 * SleepCommon.Ins, run repeating hint routines through MyCoroutine.Ins, and animate with DOTween.
 * DragXYNotify and PourKettle let an object be dragged onto a target collider: a miss tweens the
 * object back, and a hit fires a callback. ShakeMilkBottle turns drag events into up to 12 shake
 * animations and reports the running count. SleepFingerDirection reports swipes beyond 60 pixels
 * on the canvas. MilkBottleControl drives the bottle's water material and powder scale.
 */
using System.Collections;
using Talmenix;
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ILRuntime.Redstone;
using System;
using TMPro;
using Talmenix.Uno;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class DragXYNotify : CommonSComp
    {
        /// <summary>
        /// Handle of the repeating hint routine; it is stopped on press and restarted whenever the
        /// object moves back.
        /// </summary>
        private Coroutine _tipCoroutine;

        public float DownScale = 1.1f;
        public bool IsCallOnDragEnd;
        public BoxCollider DragTarget;
        public Camera MainCam;

        public Action DownNotify;
        public Action UpNotify;
        public Action NearNotify;

        private Vector3 _originalScale;
        private Vector3 _originalEulerAngles;
        private Vector3 _originalPos;

        private bool _isSetLayer;
        private bool _candrag;
        private bool _isDraging;
        private bool _isDragComplete;

        protected override void OnAwake(params object[] args)
        {
            // The camera is read here, so Init, which registers the 3D drag with it, has to come
            // after awake.
            MainCam = SleepCommon.Ins.MainCamera;
        }

        /// <summary>
        /// Re-enables the target collider and clears completion so a new drop can be detected; call
        /// it before dragging, since OnTriggerEnter reads DragTarget.
        /// </summary>
        public void InitSComp(BoxCollider dragTarget, float downScale, bool isCallOnDragEnd, Action nearNotify)
        {
            DragTarget = dragTarget;
            DownScale = downScale;
            NearNotify = nearNotify;
            IsCallOnDragEnd = isCallOnDragEnd;

            DragTarget.enabled = true;
            _isDragComplete = false;
        }

        public void Init(bool setLayer = true)
        {
            _candrag = true;
            _isDraging = false;
            // The rest pose captured here is what MoveBack tweens back to, so Init should run
            // while the object is at its rest pose.
            _originalEulerAngles = transform.localEulerAngles;
            _originalPos = transform.localPosition;
            _originalScale = transform.localScale;
            // Passing false does not clear an earlier true.
            if (setLayer)
            {
                _isSetLayer = true;
            }

            // First hint after 3 seconds, then one every 5 seconds until stopped.
            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
            transform.OnDrag3D(MainCam, OnPointerDown, OnDrag, OnPointerUp);
            transform.OnTrigger(OnTriggerEnter);
        }

        public void OnPointerDown(DragEvent3D dragEvent3D)
        {
            // A second press is ignored while a drag or a move-back is running, because _isDraging
            // is only cleared when MoveBack's rotation tween finishes.
            if (!_candrag || _isDraging)
            {
                return;
            }

            // Finishes any running tween, such as a hint shake or a move-back, so scaling starts
            // from settled values.
            transform.DOComplete();
            _isDraging = true;
            transform.DOScale(DownScale, 0.2F);

            // The press sound depends on the entity id; any other id plays nothing.
            switch (Entity.id)
            {
                case "被子":
                    AudioManager.Ins.PlaySound("YX1905022");
                    break;
                case "奶瓶":
                    AudioManager.Ins.PlaySound("YX1905024");
                    break;
            }
            if (_isSetLayer)
            {
                gameObject.SetLayer(GameLayer.道具);
            }

            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            DownNotify?.Invoke();
        }

        public void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!_candrag || !_isDraging)
            {
                return;
            }

            // Here IsCallOnDragEnd true means NearNotify fires during the drag, on the first drag
            // event after the trigger is hit; when it is false, OnPointerUp fires it on release.
            if (!IsCallOnDragEnd)
            {
                return;
            }
            if (_isDragComplete)
            {
                // Fires once; dragging stays off until the next Init.
                _candrag = false;
                NearNotify?.Invoke();
                if (_isSetLayer)
                {
                    gameObject.SetLayer(GameLayer.Default);
                }
            }
        }

        public void OnPointerUp(DragEvent3D dragEvent3D)
        {
            // After a drag-time completion _candrag is false, so release does nothing and the
            // object stays where it was dropped.
            if (!_candrag)
            {
                return;
            }

            if (!_isDraging)
            {
                return;
            }

            // In release mode, reaching the target leaves _isDraging true and skips MoveBack, so
            // later presses are ignored until Init runs again.
            if (!IsCallOnDragEnd && _isDragComplete)
            {
                NearNotify?.Invoke();
                if (_isSetLayer)
                {
                    gameObject.SetLayer(GameLayer.Default);
                }
            }
            
            if (!_isDragComplete)
            {
                MoveBack();
            }
        }

        public void OnTriggerEnter(Collider collider)
        {
            if (_isDragComplete)
            {
                return;
            }
            // Reference comparison with the target's GameObject; disabling the target collider
            // keeps it from triggering a second time.
            if (collider.gameObject.Equals(DragTarget.gameObject))
            {
                _isDragComplete = true;
                DragTarget.enabled = false;
            }
        }

        private void MoveBack()
        {
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }

            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));

            // The rotation ends after 0.2 seconds but the move takes 0.3, so a press can come
            // during the last 0.1 seconds; OnPointerDown's DOComplete then finishes the move.
            transform.DOScale(_originalScale, 0.2F);
            transform.DOLocalMove(_originalPos, 0.3F);
            transform.DOLocalRotate(_originalEulerAngles, 0.2F).OnComplete(() =>
            {
                UpNotify?.Invoke();
                _isDraging = false;
            });
        }

        /// <summary>
        /// Loops until StopCoroutine is called on the returned handle; each pass plays the id's
        /// hint sound and shakes the object.
        /// </summary>
        private IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            while (true)
            {
                switch (Entity.id)
                {
                    case "被子":
                        AudioManager.Ins.PlaySound("YX1905027");
                        break;
                    case "奶瓶":
                        AudioManager.Ins.PlaySound("YX1905023");
                        break;
                }
                transform.DOShakeRotation(0.5f, 20);
                yield return Yielders.GetWaitForSeconds(reStartWait);
            }
        }
    }

    //摇奶瓶工具
    public class ShakeMilkBottle : CommonSComp
    {
        private BabySleepUI _babySleepUI;
        private BoxCollider _boxCollider;

        private DragEvent3D _dragEvent;
        private Transform _naiPing;
        /// <summary>
        /// Number of finished shakes, from 1 up to 12; it is passed to the update callback after
        /// each shake.
        /// </summary>
        private int _times;
        private Action<int> _shakeUpdate;
        /// <summary>
        /// Keeps one shake running at a time; it stays true after the 12th shake, so no further
        /// shakes start.
        /// </summary>
        private bool _isPlaying;
        private Vector3 _rightPosition;
        private Vector3 _rightAngle;


        protected override void OnAwake(params object[] args)
        {
            _babySleepUI = SleepCommon.Ins.BabySleepUI;
            _boxCollider = gameObject.GetComponent<BoxCollider>();
        }

        public void Init(Transform naiPing, Action<int> shakeUpdate)
        {
            _boxCollider.enabled = true;
            _naiPing = naiPing;
            _shakeUpdate = shakeUpdate;

            // The stored pose named "右" is the far end of each shake; every shake starts by
            // snapping to the pose "左".
            LocalTransformInfo.Information rightInformation = _naiPing.GetLocalTransformInformation("右");
            _rightPosition = rightInformation.localPosition;
            _rightAngle = rightInformation.localEulerAngles;

            _babySleepUI.Sleep_ShowYaoNaiTip();
            Camera mainCamera = SleepCommon.Ins.MainCamera;
            _dragEvent = transform.OnDrag3D(mainCamera, OnPointerDown, OnDrag, OnPointerUp);
            _dragEvent.SetUpdatePositionState(false);
        }

        public void OnPointerDown(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            // The hint is hidden on press and shown again on release while fewer than 12 shakes
            // are done.
            _babySleepUI.Sleep_HideYaoNaiTip(true);
        }

        public void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            if (!_isPlaying)
            {
                _isPlaying = true;
                _naiPing.SetLocalTransformInfo("左");
                // Move and rotation each run to the "右" pose and back in two yoyo loops of 0.12
                // seconds, so one shake takes about 0.24 seconds.
                _naiPing.DOLocalMove(_rightPosition, 0.12f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
                // With two loops, OnComplete runs only after the return leg, so the count goes up
                // once per full shake.
                _naiPing.DOLocalRotate(_rightAngle, 0.12f).OnComplete(() =>
                {
                    _times = _times + 1;
                    // The 12th shake parks the bottle at its table pose and turns off the
                    // collider.
                    if (_times == 12)
                    {
                        _naiPing.SetLocalTransformInfo("奶瓶桌上位置");
                        _boxCollider.enabled = false;
                    }
                    else
                    {
                        _isPlaying = false;
                    }

                    _shakeUpdate.Invoke(_times);
                }).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }

        public void OnPointerUp(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            if (_times < 12)
            {
                _babySleepUI.Sleep_ShowYaoNaiTip();
            }
        }
        
    }

    //通过判断手指的滑动方向
    public class SleepFingerDirection : CommonSComp
    {
        public Action FingerMoveUpNotify;
        public Action FingerMoveDownNotify;
        public Action FingerMoveLeftNotify;
        public Action FingerMoveRightNotify;

        private bool _BeginListen;
        private Vector3 startEnterPos;
        private Vector3 endExitPos;
        public PointerEventData pointerEventData;
        public bool IsDown;

        protected override void OnAwake(params object[] args)
        {
            // Registers itself on SleepCommon so other code can reach it, then hides its
            // GameObject until BeginListen.
            SleepCommon.Ins.SleepFingerDirection = this;
            _BeginListen = false;

            Canvas canvas = ILRSObjectRegistry.GetByID("Canvas").GetComponent<Canvas>();
            // The drag is bound once, here, to the object registered under the ID "Canvas".
            transform.OnDrag2D(canvas, OnDragDown, OnDrag, OnDragUp).SetUpdatePositionState(false);
            gameObject.SetActive(false);
        }

        public void BeginListen()
        {
            _BeginListen = true;

            gameObject.SetActive(true);
        }

        public void StopListen()
        {
            _BeginListen = false;
            gameObject.SetActive(false);
        }

        public bool IsListen()
        {
            return _BeginListen;
        }

        /// <summary>
        /// Clears every callback and hides the object, but leaves the listening flag as it was.
        /// </summary>
        public void ClearAllNotify()
        {
            FingerMoveUpNotify = null;
            FingerMoveDownNotify = null;
            FingerMoveLeftNotify = null;
            FingerMoveRightNotify = null;

            gameObject.SetActive(false);
        }

        private void OnDragDown(DragEvent2D dragEvent2D)
        {
            // The press position is the fixed reference for every later comparison in this
            // gesture.
            startEnterPos = dragEvent2D.PointerEventData.position;
        }

        private void OnDrag(DragEvent2D dragEvent2D)
        {
            UpPos(dragEvent2D.PointerEventData.position);
        }

        private void OnDragUp(DragEvent2D dragEvent2D)
        {   //抬起时的事件
            UpPos(dragEvent2D.PointerEventData.position);
        }
        /// <summary>
        /// Runs on every drag event and on release, so a callback fires on each event while the
        /// finger stays past the threshold. For example, from (100,100) to (130,170), y changes by
        /// 70, which calls Up; x changes by only 30, so no sideways call. A diagonal swipe can fire
        /// two callbacks.
        /// </summary>
        private void UpPos(Vector2 pos)
        {
            endExitPos = pos;

            // Screen y grows upward, so a negative start-minus-current difference of at least 60
            // pixels means the finger moved up.
            if (startEnterPos.y - endExitPos.y <= -60 && FingerMoveUpNotify != null)
            {
                FingerMoveUpNotify();
            }

            if (startEnterPos.y - endExitPos.y >= 60 && FingerMoveDownNotify != null)
            {
                FingerMoveDownNotify();
            }

            if (startEnterPos.x - endExitPos.x >= 60 && FingerMoveLeftNotify != null)
            {
                FingerMoveLeftNotify();
            }

            if (startEnterPos.x - endExitPos.x <= -60 && FingerMoveRightNotify != null)
            {
                FingerMoveRightNotify();
            }
        }
    }

    //王妈倒水
    public class PourKettle : CommonSComp
    {
        public GameObject DragTarget;
        public GameObject PourEffect;

        public Action DragEndAction;
        private Camera _mainCamera;
        private Coroutine _tipCoroutine;
        private Coroutine _otherCoroutine;
        private BoxCollider _boxCollider;
        private MonoOnTrigger _onTrigger;
        private bool _isHit;
        private bool _isDown;

        protected override void OnAwake(params object[] args)
        {
            _mainCamera = SleepCommon.Ins.MainCamera;
            _boxCollider = gameObject.GetComponent<BoxCollider>();
            // The collider and trigger listener stay off until Init and the first press.
            _boxCollider.enabled = false;
            _onTrigger = transform.OnTrigger(OnTriggerEnter);
            _onTrigger.enabled = false;
        }

        public void Init()
        {
            transform.OnDrag3D(_mainCamera, OnDown, OnDrag, OnUp);
            _boxCollider.enabled = true;
            _isDown = false;
            PourEffect?.SetActive(false);
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }

            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
        }

        private void OnDown(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            // Blocks repeated presses until the move-back tween finishes and clears _isDown.
            if (_isDown)
            {
                return;
            }

            _isDown = true;
            // Finishes any running hint shake so the press scaling starts from a settled
            // transform.
            transform.DOComplete();
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }

            gameObject.SetLayer(GameLayer.道具);
            PourEffect?.SetLayer(GameLayer.Default);
            transform.localScale *= 1.1f;
            // Target contact is only watched while the kettle is held.
            _onTrigger.enabled = true;
            AudioManager.Ins.PlaySound("YX1902045");
        }

        private void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }

            // After a hit, the drag event is disabled, the kettle moves to the pose "倒" over 0.3
            // seconds, the pour effect appears, and DragEndAction runs 0.8 seconds after that.
            if (_isHit)
            {
                dragEvent3D.enabled = false;
                transform.GOPMove("倒", 0.3f).OnComplete(() =>
                {
                    AudioManager.Ins.PlaySound("YX1905002");
                    PourEffect?.SetActive(true);
                    _otherCoroutine = MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        DragEndAction?.Invoke();
                    }, 0.8f);
                });
            }
        }

        private void OnUp(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            // Once the target is hit, release does nothing and the pour sequence continues.
            if (_isHit)
            {
                return;
            }
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }

            if (_otherCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_otherCoroutine);
            }

            // Dragging is disabled during the 0.3-second return to "道具相机前位置" and turned back on
            // when it completes.
            dragEvent3D.enabled = false;
            _onTrigger.enabled = false;
            // Kills running tweens on the transform, such as a hint shake, so they do not fight
            // the return move.
            DOTween.Kill(transform);
            transform.GOPMove("道具相机前位置", 0.3f).OnComplete(() =>
            {
                _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
                gameObject.SetLayer(GameLayer.Default);
                dragEvent3D.enabled = true;
                _isDown = false;
            });
        }


        /// <summary>
        /// Hides the pour effect, turns off the collider and moves the kettle to the pose "初始" over
        /// 0.5 seconds before calling complete.
        /// </summary>
        public void DragEnd(Action complete = null)
        {
            PourEffect?.SetActive(false);
            _boxCollider.enabled = false;
            AudioManager.Ins.PlaySound("YX1902061");
            transform.GOPMove("初始", 0.5f).OnComplete(() => { complete?.Invoke(); });
        }


        IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            while (true)
            {
                transform.DOShakeRotation(0.5f, 20);
                AudioManager.Ins.PlaySound("YX1902058");
                yield return Yielders.GetWaitForSeconds(reStartWait);
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            if (_isHit)
            {
                return;
            }
            // Compared by reference with DragTarget; the first hit also turns the trigger listener
            // off.
            if (collider.gameObject.Equals(DragTarget))
            {
                _isHit = true;
                _onTrigger.enabled = false;
            }
        }
    }

    //奶瓶状态控制
    public class MilkBottleControl : CommonSComp
    {
        public MeshRenderer _milkWater;
        private Material _milkWaterMat;
        private Color _waterColor;

        public Material MilkWaterMat
        {
            get { return _milkWaterMat; }
        }
        protected override void OnAwake(params object[] args)
        {
            // args[0] must be the scene's SceneData, which supplies the bottle's water renderer
            // and base water color.
            SceneData sceneData = args[0] as SceneData;
            _milkWater = sceneData.GetMeshRenderer("奶瓶", "水");
            // Renderer.materials gives this renderer its own material instances, so the changes
            // below affect only this bottle.
            _milkWaterMat = _milkWater.materials[0];
            _waterColor = sceneData.GetColor("奶瓶", "水颜色");
        }

        public void InitMilk()
        {
            // Resets the water level to 0 and restores the base color.
            _milkWaterMat.SetFloat("_high", 0);
            _milkWaterMat.SetColor("_Color", _waterColor);
        }

        public void PourWater(Action complete = null)
        {
            Color color = _waterColor;
            // 0.83921569 is 214/255, the same alpha that NaiPingContentChange uses.
            color.a = 0.83921569f;
            bool isSetColor = false;

            // Raises _high from its current value to 0.13 over 2.2 seconds, and switches to the
            // alpha-adjusted color once the level reaches 0.01.
            _milkWaterMat.DOFloat(0.13f, "_high", 2.2f)
                .OnUpdate(() =>
                {
                    if (!isSetColor)
                    {
                        if (_milkWaterMat.GetFloat("_high") >= 0.01f)
                        {
                            _milkWaterMat.SetColor("_Color", color);
                            isSetColor = true;
                        }
                    }
                })
                .OnComplete(() => { complete?.Invoke(); });
        }

        public void NaiPingContentChange(Transform milkPowerInBottle, int milkBottleShakeTimes)
        {
            // The powder shrinks over 12 shakes while the color changes over 8. At 6 shakes the
            // powder is 0.8 × 0.5 = 0.4, and red is 160 + 93 × 0.75 ≈ 229.75 out of 255.
            float milkPowerScale = milkBottleShakeTimes / 12f;
            float milkWaterColorRatio = milkBottleShakeTimes / 8f;

            milkPowerInBottle.localScale = new Vector3(0.8f, 0.8f, 0.8f) * (1 - milkPowerScale);
            // Mathf.Lerp clamps its ratio to 1, so from 8 shakes on the color stays at (253, 255,
            // 255)/255 with alpha 214/255.
            Color toColor = new Color(Mathf.Lerp((160 / 255f), (253 / 255f), milkWaterColorRatio), Mathf.Lerp((227 / 255f), 1, milkWaterColorRatio), Mathf.Lerp((236 / 255f), 1, milkWaterColorRatio), 214f / 255);
            _milkWaterMat.SetColor("_Color", toColor);
        }

    }
}
