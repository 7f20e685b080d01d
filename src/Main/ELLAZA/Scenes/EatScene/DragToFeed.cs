/*
 * Runs the feeding step of the eat scene. Init moves the held object into place, starts a
 * repeating hint loop and attaches drag callbacks. For egg custard, rice paste and fruit salad, a
 * press picks up a portion and dragging onto the mouth plays a bite and counts it. Dragging over
 * the bowl refills, and a release puts the object back, or after three bites sends everything away
 * and advances that maker's step. For juice, a release over the mouth advances the juice step;
 * otherwise the cup tweens back to the table. All callbacks share _times, _eating and
 * _tipCoroutine.
 */
using Talmenix;
using Talmenix.CodingTools;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class DragToFeed : CommonSComp
    {
        private CareBabyEat _careBabyEat;
        private EatFoodAni _eatFoodAni;
        private MakeEggSoup _makeEggSoup;
        private MakeRicePaste _makeRicePaste;
        private MakeFruitJuice _makeFruitJuice;
        private MakeSaLad _makeSaLad;
        /// <summary>
        /// Handle of the running Tip loop. Every restart stops the previous one first, so only one
        /// hint loop plays at a time.
        /// </summary>
        private Coroutine _tipCoroutine;
        public GameObject _mouthHit;//嘴巴的碰撞体
        public Transform _dragObject;//拿的那个东西的物体的transform
        public Transform _bowlFoodState;
        public GameObject _bowlHIt;//碗的碰撞盒子
        public MeshCollider _bowlMeshCollider;//碗的凸面碰撞体
        /// <summary>
        /// FruitState hides the first n entries, so list order is the order in which fruits are
        /// taken out.
        /// </summary>
        public List<GameObject> _fruitList;//水果水果列表 状态0就是都都在
        public AnimationCurve animationCurve;//回弹曲线
        /// <summary>
        /// Counts completed bites from 0 to 3. It is raised only in the bite callback in OnDrag,
        /// and reaching 3 ends feeding.
        /// </summary>
        private int _times;//喂了几次了
        private GameObject _food;//食物
        private BoxCollider _bowlBoxCollider;
        /// <summary>
        /// Set while a bite's 0.3 s delay is pending. It blocks a second bite and makes OnEndDrag
        /// wait for the count to land.
        /// </summary>
        private bool _eating;
        protected override void OnAwake(object[] args)
        {
            // References come from EatCommon.Ins, so that singleton must be filled before this
            // component wakes.
            _careBabyEat = EatCommon.Ins.CareBabyEat;
            _eatFoodAni = EatCommon.Ins.EatFoodAni;
            _makeEggSoup = EatCommon.Ins.MakeEggSoup;
            _makeRicePaste = EatCommon.Ins.MakeRicePaste;
            _makeFruitJuice = EatCommon.Ins.MakeFruitJuice;
            _makeSaLad = EatCommon.Ins.MakeSaLad;
        }
        /// <summary>
        /// 初始化物体和状态
        /// </summary>
        public void InitObject(GameObject mouthHit, Transform dragObject, Transform bowlFoodState, GameObject bowlHIt, MeshCollider bowlMeshCollider, AnimationCurve curve)
        {
            // These references must be set before Init, because Init and the drag callbacks
            // dereference them without null checks.
            _mouthHit = mouthHit;
            _dragObject = dragObject;
            _bowlFoodState = bowlFoodState;
            _bowlHIt = bowlHIt;
            _bowlMeshCollider = bowlMeshCollider;
            animationCurve = curve;
        }
        public void InitFruitList(List<GameObject> fruitList)
        {
            // Only the fruit food needs this list; FruitState returns early while it is null.
            _fruitList = fruitList;
        }

        public void Init()
        {
            if (!enabled) return;
            if (_bowlMeshCollider != null)
            {
                _bowlMeshCollider.enabled = false;
            }
            // The component's own BoxCollider is switched off, and AddEvent later enables the
            // collider on _dragObject instead.
            GetComponent<BoxCollider>().enabled = false;
            _dragObject.gameObject.SetActive(true);
            switch (_careBabyEat.CurrentMake)
            {
                case NowMakeType.鸡蛋羹:
                case NowMakeType.米糊:
                case NowMakeType.水果沙拉:
                    // Cached only for bowl foods. The juice paths never touch it, and neither do
                    // they touch _food.
                    _bowlBoxCollider = _bowlHIt.GetComponent<BoxCollider>();
                    if (_tipCoroutine != null)
                    {
                        MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
                    }
                    // First hint after 3 s, then one every 5 s until the loop is stopped.
                    _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
                    _food = _dragObject.Find("食物").gameObject;
                    AudioManager.Ins.PlaySound("YX1902059");
                    _eatFoodAni.PlayName("餐厅_宝宝_小开心2", 0.1f);
                    // Drag handlers are attached only when the move into the bowl finishes, so no
                    // drag can start mid-tween.
                    _dragObject.GOPMove("初始", "碗里", 1f).OnComplete(() =>
                    {
                        AddEvent();
                    });
                    Time.AddTimeout(this, () =>
                    {
                        switch (_careBabyEat.CurrentMake)
                        {
                            case NowMakeType.鸡蛋羹:
                                AudioManager.Ins.PlaySound("YX1902049");
                                break;
                            case NowMakeType.米糊:
                                AudioManager.Ins.PlaySound("YX1902054");
                                break;
                            case NowMakeType.水果沙拉:
                                AudioManager.Ins.PlaySound("YX1902054");
                                break;
                        }
                    }, 0.8f, true);
                    break;
                // Juice has no move-in tween, so the handlers are attached at once.
                case NowMakeType.果汁:
                    if (_tipCoroutine != null)
                    {
                        MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
                    }
                    _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
                    AddEvent();
                    break;
            }
        }
        private void AddEvent()
        {
            if (!enabled) return;
            // The collider on the dragged object is what the 3D drag input hits, so it must be on
            // before the handlers are registered.
            _dragObject.GetComponent<BoxCollider>().enabled = true;
            _dragObject.OnDrag3D(_careBabyEat.MAINCAM, OnDown, OnDrag, OnEndDrag);
        }
        private void OnDown(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            // Finishes any running tween, such as a hint shake, so it cannot overwrite the pose
            // set below.
            _dragObject.DOComplete();
            if (_careBabyEat.CurrentMake == NowMakeType.果汁)
            {
                AudioManager.Ins.PlaySound("YX1902077");
                // The cup is held at 1.2 times its table scale with liquid height 0.114. A miss in
                // OnEndDrag tweens the height back from 0.114 to 0.095 and restores the table
                // scale.
                transform.localScale = transform.GetTransformInformation("水杯桌上位置").localScale * 1.2f;
                _makeFruitJuice.JuiceTowl_WaterMat.SetFloat("_high", 0.114f);
            }
            else
            {
                _dragObject.SetLocalTransformInfo("拿起");
                GetFood();
            }
            // The object stays on the 道具 layer while held and goes back to Default when it is
            // returned.
            _dragObject.gameObject.SetLayer(GameLayer.道具);
        }

        /// <summary>
        /// 拿食物
        /// </summary>
        private void GetFood()
        {
            if (!enabled) return;
            // Without this kill, a move-in tween still running would keep changing the object
            // after the pick-up pose is applied.
            DOTween.Kill(_dragObject);//这里一定要杀掉动画序列，因为拿起和捧起判断位置是否在碗口
            LocalTransformInfo.Information pickUp = _dragObject.GetLocalTransformInformation("拿起");
            _dragObject.localEulerAngles = pickUp.localEulerAngles;
            AudioManager.Ins.PlaySound("YX1902042");
            _food.SetActive(true);
            // The bowl shows the state after the coming bite. With _times = 1, picking up shows
            // 状态2 and hides the first two fruits.
            _bowlFoodState.SetLocalTransformInfo("状态" + (_times + 1));
            FruitState(_times + 1);
        }
        /// <summary>
        /// 用水果的时候 开关被拿走的水果
        /// </summary>
        private void FruitState(int n)
        {
            if (!enabled) return;
            if (_fruitList == null) return;
            for (int i = 0; i < _fruitList.Count; i++)
            {
                // Entries at index n or above stay active. n = 0 shows all of them; with three
                // fruits, n = 3 hides all.
                _fruitList[i].SetActive(i >= n);
            }
        }
        private void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            // Juice has no bites, so dragging only matters at release time.
            if (_careBabyEat.CurrentMake != NowMakeType.果汁)
            {
                // The mouth test uses the dragged object's position. It also needs a portion on it
                // and no bite already pending.
                if (_mouthHit.IsRayHit(_careBabyEat.MAINCAM, dragEvent3D.transform.position) && _food.activeSelf && !_eating)
                {
                    _eating = true;
                    //吃了一次
                    _eatFoodAni.PlayEat();
                    LocalTransformInfo.Information eatRotate = _dragObject.GetLocalTransformInformation("喂");
                    // Rotates to the 喂 pose and back: two yoyo loops of 0.35 s, 0.7 s in total.
                    _dragObject.DOLocalRotate(eatRotate.localEulerAngles, 0.35f).SetEase(animationCurve).SetLoops(2, LoopType.Yoyo);
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        _eating = false;
                        _food.SetActive(false);
                        _times++;
                        // Enabling the bowl collider lets the refill raycast below hit the bowl.
                        _bowlBoxCollider.enabled = true;
                        MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                        {
                            // Half a second after the third bite, the drag ends by itself. The
                            // enabled check skips this when the user has already released, since
                            // OnEndDrag disables the event.
                            if (dragEvent3D.enabled && _times == 3)
                            {
                                OnEndDrag(dragEvent3D);
                            }

                        }, 0.5f);
                    }, 0.3f);
                }
                // A refill needs the pointer over the bowl, an empty object and fewer than three
                // bites.
                if (_bowlHIt.IsRayHit(_careBabyEat.MAINCAM, dragEvent3D.PointerEventData.position) && !_food.activeSelf && _times < 3)
                {
                    //捡碗重新获取食物
                    GetFood();
                }
            }
        }

        private void OnEndDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            // No further drag callbacks arrive until a return path sets this back to true. The
            // juice success path and the finish path never do.
            dragEvent3D.enabled = false;
            DOTween.Kill(_dragObject);//这里一定要杀掉动画序列，因为拿起和捧起判断位置是否在碗口
            switch (_careBabyEat.CurrentMake)
            {
                case NowMakeType.果汁:
                    if (_mouthHit.IsRayHit(_careBabyEat.MAINCAM, dragEvent3D.transform.position))
                    {
                        // A successful feed only advances the juice step; the cup stays where it
                        // was dropped.
                        _makeFruitJuice.CurrentFruitType++;
                    }
                    else
                    {
                        DoTweenExtension.NumberChange(0.114f, 0.095f, 0.3f, (n) =>
                        {
                            _makeFruitJuice.JuiceTowl_WaterMat.SetFloat("_high", n);
                        }, null, Ease.Linear);
                        TransformInfo.Information backPos = transform.GetTransformInformation("水杯桌上位置");
                        transform.DOMove(backPos.position, 0.3f).OnComplete(() =>
                        {
                            Entity.UnityObject.SetLayer(GameLayer.Default);
                            if (_tipCoroutine != null)
                            {
                                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
                            }
                            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
                            dragEvent3D.enabled = true;
                        }).SetEase(Ease.Linear);
                        transform.DOScale(backPos.localScale, 0.3f).SetEase(Ease.Linear);
                    }
                    break;
                default:
                    // The 0.3 s matches the bite delay in OnDrag, so _times is already raised
                    // before it is compared with 3.
                    float wait = 0f;
                    if (_eating)
                    {
                        wait = 0.3f;
                    }
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        // After three bites the dragged object returns to 初始 and hides. This
                        // object then moves to 喂食完毕位置, and the active maker's step counter is
                        // raised.
                        if (_times == 3)
                        {
                            AudioManager.Ins.PlaySound("YX1902062");
                            _dragObject.GOPMove("初始", 0.5f).OnComplete(() =>
                            {
                                _dragObject.gameObject.SetActive(false);
                                AudioManager.Ins.PlaySound("YX1902065");
                                transform.GOPMove("喂食完毕位置", 1f).OnComplete(() =>
                                {
                                    switch (_careBabyEat.CurrentMake)
                                    {
                                        case NowMakeType.鸡蛋羹:
                                            _makeEggSoup.CurrentEggSoupType++;
                                            break;
                                        case NowMakeType.米糊:
                                            _makeRicePaste.CurrentRicePasteType++;
                                            break;
                                        case NowMakeType.水果沙拉:
                                            _makeSaLad.CurrentSaladType++;
                                            break;
                                    }
                                });
                            });
                        }
                        else
                        {
                            // With fewer than three bites the object goes back into the bowl,
                            // dragging is allowed again, and the hint loop restarts from its 3 s
                            // delay.
                            _dragObject.GOPMove("碗里", 0.3f).OnComplete(() =>
                            {
                                dragEvent3D.enabled = true;
                                // The bowl collider is off again until the next bite.
                                _bowlBoxCollider.enabled = false;
                                _dragObject.gameObject.SetLayer(GameLayer.Default);
                                if (_tipCoroutine != null)
                                {
                                    MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
                                }
                                _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
                                if (_food.activeSelf)
                                {//如果食物激活说明食物来不吃 碗又被拿起 吃掉食物状态。
                                    _food.SetActive(false);
                                    // With _times = 1, a pick-up showed 状态2; putting back an
                                    // uneaten portion restores 状态1 and shows the fruits again from
                                    // index 1.
                                    _bowlFoodState.SetLocalTransformInfo("状态" + _times);
                                    FruitState(_times);
                                }
                            });
                        }

                    }, wait);
                    break;
            }
        }

        /// <summary>
        /// Loops until StopCoroutine is called on _tipCoroutine. When the component is disabled it
        /// keeps waiting but plays nothing.
        /// </summary>
        private IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            while (true)
            {
                if (enabled)
                {
                    // The sound is chosen by the GameObject's name: 水杯 gets one sound and every
                    // other name gets the other.
                    switch (gameObject.name)
                    {
                        case "水杯":
                            AudioManager.Ins.PlaySound("YX1902076");
                            break;
                        default:
                            AudioManager.Ins.PlaySound("YX1902082");
                            break;
                    }
                    // Shakes the rotation for 0.5 s with strength 20 and vibrato 10. OnDown's
                    // DOComplete cuts it short on press.
                    _dragObject.DOShakeRotation(0.5f, 20f, 10, 90f, true);
                }
                yield return Yielders.GetWaitForSeconds(reStartWait);
            }
        }
    }
}
