/*
 * Drives an object that is poured into a target by dragging it over that target. Init arms it by
 * resetting the pour state, starting a repeating hint, enabling the collider and registering
 * OnDown, OnDrag and OnEndDrag. Once IsInTargetTop reports a hit during a drag, the object moves
 * to the pour pose, and after a short delay pouring starts. Update then counts time until
 * CareBabyEat.AddTime, returns the object and advances the active recipe step. Releasing before a
 * hit sends it back and restarts the hint.
 */
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class Pour : CommonSComp
    {
        private CareBabyEat _careBabyEat;

        private MakeEggSoup _makeEggSoup;

        private MakeRicePaste _makeRicePaste;

        private MakeSaLad _makeSaLad;

        private Coroutine _tipCoroutine;

        private Coroutine _invokeCoroutine;

        private BoxCollider _boxCollider;

        private Camera _cam;

        public GameObject PourTarget;

        public GameObject PourEffect;

        private bool _isPouring;

        /// <summary>
        /// Set on every OnDrag; once true, OnEndDrag ignores the release.
        /// </summary>
        private bool _isHit;

        /// <summary>
        /// Seconds of pouring so far; Update finishes once it reaches CareBabyEat.AddTime.
        /// </summary>
        private float _calPourTime;

        private bool _isFinish;

        protected override void OnAwake(params object[] args)
        {
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _makeEggSoup = SSingleton<EatCommon>.Ins.MakeEggSoup;
            _makeRicePaste = SSingleton<EatCommon>.Ins.MakeRicePaste;
            _makeSaLad = SSingleton<EatCommon>.Ins.MakeSaLad;
            _boxCollider = Entity.UnityObject.GetComponent<BoxCollider>();
            _boxCollider.enabled = false;
            _cam = _careBabyEat.MAINCAM;
            // Every handler and Update return early when enabled is false, so this flag gates the
            // whole component.
            enabled = true;
        }

        public void SetTargetAndEffect(GameObject pourTarget, GameObject pourEffect)
        {
            PourTarget = pourTarget;
            PourEffect = pourEffect;
            if (PourEffect != null)
            {
                PourEffect.SetActive(false);
            }
        }

        /// <summary>
        /// time seeds the elapsed pour time, so a partly done pour can resume: with AddTime 3 and
        /// time 1, Update finishes after 2 more seconds of pouring.
        /// </summary>
        public void Init(float time = 0f)
        {
            if (!enabled) return;
            EnableUpdate();
            _isPouring = false;
            _isFinish = false;
            _calPourTime = time;
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            // Tip(3, 5) first hints after 3 seconds, then every 5 seconds until stopped.
            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3, 5));
            _boxCollider.enabled = true;
            if (PourEffect != null)
            {
                PourEffect.SetActive(false);
            }
            Entity.UnityObject.OnDrag3D(_careBabyEat.MAINCAM,
                OnDown, OnDrag, OnEndDrag);
            // PourTarget must be assigned through SetTargetAndEffect or the inspector before Init,
            // since it is used here without a null check.
            PourTarget.SetActive(true);
        }

        private void OnDown(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            transform.DOComplete();
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            Entity.UnityObject.SetLayer(GameLayer.道具);
            if (PourEffect != null)
            {
                PourEffect.SetLayer(GameLayer.Default);
            }
            transform.localScale *= 1.1f;
            // The grab sound is picked by the dragged object's name; names not listed play none.
            switch (dragEvent3D.gameObject.name)
            {
                case "水壶":
                    AudioManager.Ins.PlaySound("YX1902045");
                    break;
                case "盐瓶":
                    AudioManager.Ins.PlaySound("YX1902047");
                    break;
                case "米粉":
                    AudioManager.Ins.PlaySound("YX1902060");
                    break;
                case "酸奶":
                    AudioManager.Ins.PlaySound("YX1904011");
                    break;
                case "豆浆机":
                    AudioManager.Ins.PlaySound("YX1902045");
                    break;
            }
        }

        public void OnDrag(DragEvent3D dragEvent3D)//调整为碰到就倒流程
        {
            if (!enabled) return;
            // Checked on every drag update; the pour sequence starts as soon as a hit is reported.
            _isHit = IsInTargetTop(transform.position);
            if (_isHit)
            {
                // Disables the drag event and hides the target before the scripted move to the "倒"
                // pose.
                dragEvent3D.enabled = false;
                PourTarget.SetActive(false);
                // Delay between reaching the pour pose and the start of pouring; 豆浆机 uses 0.75 s
                // instead.
                float time = 0.65f;
                transform.GOPMove("倒", 0.3f).OnComplete(() =>
                {

                    Entity.UnityObject.SetLayer(GameLayer.Default);
                    switch (dragEvent3D.gameObject.name)
                    {
                        case "水壶":
                            // For 水壶 the sound depends on the parent entity id, and under 制作米糊 the
                            // layer is switched back to 道具.
                            if (Entity.ParentEntity.id == "制作鸡蛋羹")
                            {
                                AudioManager.Ins.PlaySound("YX1902003");
                            }
                            if (Entity.ParentEntity.id == "制作米糊")
                            {
                                Entity.UnityObject.SetLayer(GameLayer.道具);
                                AudioManager.Ins.PlaySound("YX1902014");
                            }
                            break;
                        case "盐瓶":
                            AudioManager.Ins.PlaySound("YX1902004");
                            // Shakes toward the 倒粉末位置 point in 8 yoyo legs of AddTime/8 each, so
                            // the shake spans the whole pour: with AddTime 4, each leg takes 0.5
                            // s.
                            transform.DOLocalMove(transform.GetLocalTransformInformation("倒粉末位置").localPosition, _careBabyEat.AddTime / 8).SetLoops(8, LoopType.Yoyo).SetEase(Ease.Linear);
                            break;
                        case "米粉":
                            AudioManager.Ins.PlaySound("YX1902012");
                            break;
                        case "豆浆机":
                            AudioManager.Ins.PlaySound("YX1902020");
                            time = 0.75f;
                            break;
                        case "酸奶":
                            AudioManager.Ins.PlaySound("YX1902035");
                            break;
                    }
                    if (PourEffect != null)
                    {
                        PourEffect.SetActive(true);
                    }
                    if (_invokeCoroutine != null)
                    {
                        MyCoroutine.Ins.StopCoroutine(_invokeCoroutine);
                    }
                    _invokeCoroutine = MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        _isPouring = true;
                        // Pouring starts only after this delay, so Update counts no time during
                        // the move or the delay.
                        _careBabyEat.IsAdding = true;
                    }, time);
                });
            }
        }

        private void OnEndDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            // After a hit the scripted pour owns the object, so a release is ignored.
            if (_isHit) return;
            StopAllCoroutine();
            dragEvent3D.enabled = false;
            _careBabyEat.IsAdding = false;
            _isPouring = false;
            // Kills running tweens so the return move does not compete with a hint shake or scale.
            DOTween.Kill(transform);
            // Return point after an early release; 豆浆机 goes to 豆浆机后移 instead.
            string transName = "道具相机前位置";
            switch (dragEvent3D.gameObject.name)
            {
                case "豆浆机":
                    transName = "豆浆机后移";
                    break;
            }
            transform.GOPMove(transName, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (_tipCoroutine != null)
                {
                    MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
                }
                _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3, 5));
                Entity.UnityObject.SetLayer(GameLayer.Default);
                dragEvent3D.enabled = true;
                dragEvent3D.SetUpdatePositionState(true);
            });
        }

        /// <summary>
        /// t is added to the elapsed pour time only while _isPouring is set; once finished,
        /// _isFinish stops all further work until Init resets it.
        /// </summary>
        public override void Update(float t)
        {
            if (!enabled) return;
            if (_isFinish) return;
            if (_isPouring)
            {
                _calPourTime += t;
                if (_calPourTime >= _careBabyEat.AddTime)
                {
                    if (PourEffect != null)
                    {
                        PourEffect.SetActive(false);
                    }
                    _isFinish = true;
                    _careBabyEat.IsAdding = false;
                    // Turned off on finish and turned back on only by Init.
                    _boxCollider.enabled = false;
                    string transName = "初始";
                    // Special case for the 盛米糊开始 step of 米糊: move to 豆浆机后移, wait 0.2 s, slide
                    // along local X over 1 s, then advance the 米糊 step.
                    if (_careBabyEat.CurrentMake == NowMakeType.米糊 && _makeRicePaste.CurrentRicePasteType == MakeRicePasteType.盛米糊开始)
                    {
                        transform.GOPMove("豆浆机后移", 0.5f).OnComplete(() =>
                        {
                            this.AddTimeout(() =>
                            {
                                AudioManager.Ins.PlaySound("YX1902061");
                                transform.DOLocalMoveX(-1.608f, 1).OnComplete(() =>
                                {
                                    _makeRicePaste.CurrentRicePasteType++;
                                });
                            }, 0.2f);
                        });
                    }
                    else
                    {
                        // Kills tweens still running, such as the 盐瓶 yoyo shake, before the return
                        // move to 初始.
                        transform.DOKill();
                        AudioManager.Ins.PlaySound("YX1902061");
                        transform.GOPMove(transName).OnComplete(() =>
                        {
                            // Only 米糊, 鸡蛋羹 and 水果沙拉 advance here; other make types finish without
                            // a step change.
                            switch (_careBabyEat.CurrentMake)
                            {
                                case NowMakeType.米糊:
                                    _makeRicePaste.CurrentRicePasteType++;
                                    break;
                                case NowMakeType.鸡蛋羹:
                                    _makeEggSoup.CurrentEggSoupType++;
                                    break;
                                case NowMakeType.水果沙拉:
                                    _makeSaLad.CurrentSaladType++;
                                    break;
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Endless hint loop: waits startWait, then plays a hint and a name-based sound every
        /// reStartWait, ending only when the coroutine is stopped.
        /// </summary>
        private System.Collections.IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            while (true)
            {
                if (_careBabyEat.CurrentMake == NowMakeType.米糊)
                {
                    // For 米糊 the hint pulses the scale: 4 yoyo legs of 0.125 s grow it by 10% and
                    // return it, taking 0.5 s. Other types shake the rotation for 0.5 s.
                    if (enabled) transform.DOScale(transform.localScale * 1.1f, 0.125f).SetLoops(4, LoopType.Yoyo);
                }
                else
                {
                    if (enabled)
                    {
                        transform.DOShakeRotation(0.5f, 20f, 10, 90, true);
                    }
                }
                switch (gameObject.name)
                {
                    case "水壶":
                        AudioManager.Ins.PlaySound("YX1902058");
                        break;
                    case "盐瓶":
                        AudioManager.Ins.PlaySound("YX1902073");
                        break;
                    case "米粉":
                        AudioManager.Ins.PlaySound("YX1902071");
                        break;
                    case "酸奶":
                        AudioManager.Ins.PlaySound("YX1902070");
                        break;
                    case "豆浆机":
                        AudioManager.Ins.PlaySound("YX1902074");
                        break;
                }
                yield return Yielders.GetWaitForSeconds(reStartWait);
            }
        }

        /// <summary>
        /// Asks whether PourTarget is hit by a ray from the cached camera through pos, which during
        /// drags is the object's world position.
        /// </summary>
        public bool IsInTargetTop(Vector3 pos)
        {
            if (PourTarget.IsRayHit(_cam, pos))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops the hint loop and any pending pour start; the handles themselves are not cleared.
        /// </summary>
        private void StopAllCoroutine()
        {
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            if (_invokeCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_invokeCoroutine);
            }
        }
    }
}
