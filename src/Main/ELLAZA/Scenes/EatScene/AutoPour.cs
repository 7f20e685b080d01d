/*
 * Lets the player drag an object over a target container so that it pours by itself once it is in
 * range. Init registers the pointer handlers and starts a repeating hint, and it needs SetObject
 * and OnAwake to have run first. A drag that enters the window above and to the left of PourTarget
 * tweens the object to its pour pose and advances the current recipe's step on the shared
 * EatCommon makers. After that it slides the object out. A release outside the window returns the
 * object to its rest spot. The flags _isDraging, _isPouring and _isFinish gate every handler, so a
 * new drag can't start until the previous one has ended.
 */
using Talmenix;
using Talmenix.CodingTools;
using DG.Tweening;
using ILRuntime.Redstone;
using System.Collections;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{

    public class AutoPour : CommonSComp
    {
        /// <summary>
        /// Recipe state objects taken from the EatCommon singleton in OnAwake; the pour advances
        /// their step counters.
        /// </summary>
        private CareBabyEat _careBabyEat;
        private MakeEggSoup _makeEggSoup;
        private MakeRicePaste _makeRicePaste;
        private MakeFruitJuice _makeFruitJuice;

        /// <summary>
        /// The hint coroutine. It is stopped on pointer down and restarted by Init and MoveBack,
        /// but not after a pour.
        /// </summary>
        private Coroutine _tipCoroutine;

        /// <summary>
        /// 物体下降的距离判定
        /// </summary>
        public float PourMinHeight = 0.1f;
        public float PourMaxHeight = 0.3f;

        /// <summary>
        /// 物体靠近目标位置的横向距离判定
        /// </summary>
        public float PourMinHorizon = 0.05f;
        public float PourMaxHorizon = 0.2f;
        /// <summary>
        /// 倾到容器
        /// </summary>
        public GameObject PourTarget;

        /// <summary>
        /// 需要倾倒的物体的父级
        /// </summary>
        public Transform NeedChangeParent;

        /// <summary>
        /// 设置的新的父级
        /// </summary>
        public Transform NewParent;


        private readonly float _dragScaleValue = 0.1f;    //放大的大小
        
        /// <summary>
        /// The drag binding made in Init. It is disabled during pours and during the return tween
        /// so that no input reaches the handlers.
        /// </summary>
        DragEvent3D _curDragEvent = null;

        private Vector3 _originalScale;
        private Vector3 _originalEulerAngles;
        /// <summary>
        /// The screen-space vector from the pointer to the object's screen position, recorded on
        /// pointer down.
        /// </summary>
        Vector2 _offset = new Vector2();

        bool _isDraging = false;
        bool _isPouring = false;
        /// <summary>
        /// Once set by GetOut, this blocks all handlers until Init clears it.
        /// </summary>
        bool _isFinish = false;         //是否完成了操作

        protected override void OnAwake(params object[] args)
        {
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _makeEggSoup = SSingleton<EatCommon>.Ins.MakeEggSoup;
            _makeRicePaste = SSingleton<EatCommon>.Ins.MakeRicePaste;
            _makeFruitJuice = SSingleton<EatCommon>.Ins.MakeFruitJuice;

            // Init captures the scale again, so the scale at Init time is the one restored after a
            // drag.
            _originalScale = transform.localScale;
            _originalEulerAngles = transform.localEulerAngles;
            enabled = true;
        }

        public void SetValue(float pourMinHeight, float pourMaxHeight, float pourMinHorizon, float pourMaxHorizon)
        {
            PourMinHeight = pourMinHeight;
            PourMaxHeight = pourMaxHeight;
            PourMinHorizon = pourMinHorizon;
            PourMaxHorizon = pourMaxHorizon;
        }

        public void SetObject(GameObject pourTarget, Transform needChangeParent, Transform newParent)
        {
            PourTarget = pourTarget;
            NeedChangeParent = needChangeParent;
            NewParent = newParent;
        }

        public void Init()
        {
            _isDraging = false;
            _isPouring = false;
            _isFinish = false;
            _originalScale = transform.localScale;
            if (_tipCoroutine != null) MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            // The first hint comes after 3 seconds, then another every 5 seconds.
            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
            // PourTarget and _careBabyEat must already be set, since the handlers use both.
            _curDragEvent = transform.OnDrag3D(_careBabyEat.MAINCAM, OnPointerDown, OnDrag, OnPointerUp);
        }

        /// <summary>
        /// Loops until it is stopped. While the component is disabled it skips the sound and shake
        /// but keeps waiting, and only 米糊 and 果汁 play a hint sound.
        /// </summary>
        IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            while (true)
            {
                if (enabled)
                {
                    switch (_careBabyEat.CurrentMake)
                    {
                        case NowMakeType.米糊:
                            AudioManager.Ins.PlaySound("YX1902072");
                            break;
                        case NowMakeType.果汁:
                            AudioManager.Ins.PlaySound("YX1902075");
                            break;
                    }
                    transform.DOShakeRotation(0.5f, 20f, 10, 90f);
                }
                yield return Yielders.GetWaitForSeconds(reStartWait);

            }
        }

        public void OnPointerDown(DragEvent3D dragEvent3D)
        {
            if (enabled == false) return;
            if (_isDraging || _isPouring || _isFinish) return;
            var eventData = dragEvent3D.PointerEventData;
            // Kills any hint shake still running on this transform so it does not fight the drag.
            DOTween.Kill(transform);
            _isDraging = true;

            if (_tipCoroutine != null) MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            gameObject.SetLayer(GameLayer.道具);
            // Adding this offset in OnDrag keeps the object at the same spot relative to the
            // pointer instead of snapping its centre to it.
            _offset = (Vector2)_careBabyEat.MAINCAM.WorldToScreenPoint(transform.position) - eventData.position;
            transform.DOScale(_originalScale + _dragScaleValue * Vector3.one, 0.2f);
            switch (_careBabyEat.CurrentMake)
            {
                case NowMakeType.米糊:
                    AudioManager.Ins.PlaySound("YX1902052");
                    break;
                case NowMakeType.果汁:
                    AudioManager.Ins.PlaySound("YX1902055");
                    break;
            }
        }

        public void OnDrag(DragEvent3D dragEvent3D)
        {
            if (enabled == false) return;
            if (_isDraging == false || _isPouring || _isFinish) return;
            var eventData = dragEvent3D.PointerEventData;

            // Casts the ray at the object's current depth in front of the near plane, so the point
            // lands roughly in the object's plane.
            float distance = Vector3.Distance(_careBabyEat.MAINCAM.transform.position, transform.position) - _careBabyEat.MAINCAM.nearClipPlane;
            Vector2 sp = eventData.position + _offset;//+ offset使鼠标跟物体在鼠标落下的位置保持之前的向量关系拖动
            var sPoint = _careBabyEat.MAINCAM.ScreenPointToRay(sp).GetPoint(distance);
            // Only x and y follow the pointer; z stays where it was.
            transform.position = new Vector3(sPoint.x, sPoint.y, transform.position.z);
            bool isInPour = IsInTargetTop(transform.position);

            if (isInPour)
            {
                // Turning the binding off stops later drag and release events from calling
                // MoveBack mid-pour.
                _curDragEvent.enabled = false;
                float returnTime = 0.5f;
                if (_careBabyEat.CurrentMake == NowMakeType.米糊)
                {
                    returnTime = 1f;
                }
                // GetOut waits for PourRotate's move and rotate: 2 × 1 s = 2 s for 米糊, and 2 × 0.5
                // s = 1 s otherwise.
                MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                {
                    GetOut();
                }, PourRotate(isInPour, returnTime));
            }
        }

        public void OnPointerUp(DragEvent3D dragEvent3D)
        {
            if (enabled == false) return;
            if (_isDraging == false || _isPouring || _isFinish) return;
            MoveBack();
        }

        /// <summary>
        /// _isDraging stays true until the return tween completes, so a new press can't start
        /// during the 0.3 s move.
        /// </summary>
        void MoveBack()
        {
            if (enabled == false) return;
            _curDragEvent.enabled = false;
            _curDragEvent.SetUpdatePositionState(false);
            if (_tipCoroutine != null) MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
            transform.DOScale(_originalScale, 0.2f);
            transform.GOPMove("道具相机前位置", 0.3f, Ease.Unset).OnComplete(() =>
            {
                _curDragEvent.enabled = true;
                _curDragEvent.SetUpdatePositionState(true);
                _isDraging = false;
                _isPouring = false;
                gameObject.SetLayer(GameLayer.Default);
            });
        }

        /// <summary>
        /// Reparents NeedChangeParent, then slides the object 1 unit toward negative x over 1
        /// second. 米糊 loses its collider at once; for 鸡蛋羹 the collider goes and the egg soup step
        /// advances only when the slide ends.
        /// </summary>
        void GetOut()
        {
            if (enabled == false) return;
            _isFinish = true;
            NeedChangeParent.parent = NewParent;
            AudioManager.Ins.PlaySound("YX1902061");
            if (_careBabyEat.CurrentMake == NowMakeType.米糊)
            {
                if (GetComponent<MeshCollider>() != null) GetComponent<MeshCollider>().enabled = false;
            }
            transform.DOMoveX(-1f, 1f).SetRelative().SetEase(Ease.Unset).OnComplete(() =>
            {
                switch (_careBabyEat.CurrentMake)
                {
                    case NowMakeType.鸡蛋羹:
                        if (GetComponent<MeshCollider>() != null) GetComponent<MeshCollider>().enabled = false;
                        _makeEggSoup.CurrentEggSoupType++;
                        break;
                    case NowMakeType.米糊:
                        _makeRicePaste.CurrentRicePasteType++;
                        break;
                }
            });
        }

        /// <summary>
        /// Runs two tweens, each lasting duration: a move to the "倾倒位置" pose, then a rotation to
        /// the "倾倒角度" pose. It returns 2 × duration even when isPour is false, and the caller uses
        /// that value as the delay before GetOut.
        /// </summary>
        float PourRotate(bool isPour, float duration = 1f)
        {
            // This also cancels the pointer-down scale-up if it is still running.
            DOTween.Kill(transform);
            if (isPour)
            {
                _isPouring = true;
                var dstPos = transform.GetLocalTransformInformation("倾倒位置");
                transform.DOLocalMove(dstPos.localPosition, duration).OnComplete(() =>
                {
                    // 果汁 advances CurrentFruitType here and again after the rotation, so one pour
                    // moves it two steps. 米糊 is set to a fixed step instead.
                    switch (_careBabyEat.CurrentMake)
                    {
                        case NowMakeType.米糊:
                            _makeRicePaste.CurrentRicePasteType = MakeRicePasteType.加红豆到达位置;
                            break;
                        case NowMakeType.果汁:
                            _makeFruitJuice.CurrentFruitType++;
                            break;
                    }

                    var dstEulerAngle = transform.GetLocalTransformInformation("倾倒角度");
                    transform.DOLocalRotate(dstEulerAngle.localEulerAngles, duration, RotateMode.Fast).OnStart(() =>
                    {
                        Entity.UnityObject.SetLayer(GameLayer.Default);
                    }).OnComplete(() =>
                    {
                        _isPouring = false;
                        switch (_careBabyEat.CurrentMake)
                        {
                            case NowMakeType.米糊:
                                MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                                {
                                    AudioManager.Ins.PlaySound("YX1902013");
                                }, 0.4f);
                                break;
                            case NowMakeType.果汁:
                                _makeFruitJuice.CurrentFruitType++;
                                break;
                        }
                    });
                });
            }
            return duration * 2f;
        }

        /// <summary>
        /// 是否在目标容器的顶部范围
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool IsInTargetTop(Vector3 pos)
        {
            var targetPos = PourTarget.transform.position;
            if (pos.y - targetPos.y > PourMaxHeight)
            {
                return false;
            }

            if (pos.y - targetPos.y < PourMinHeight)
            {
                return false;
            }

            if ((targetPos.x - pos.x) < PourMinHorizon)
            {
                //相隔得太近
                return false;
            }

            if ((targetPos.x - pos.x) > PourMaxHorizon)
            {
                //相隔太远
                return false;
            }
            return true;
        }



    }
}
