/*
 * Runs the juice-making step of the eating scene as a state machine built on the CurrentFruitType
 * setter. Each new value calls OnChangeStateType, which starts that stage's tweens, sounds and
 * components. Their completion callbacks or timers then assign the next stage. OnAwake registers
 * this instance on the shared EatCommon singleton, reads the scene transforms from SceneDataArray,
 * and attaches child entities that carry LongPressCheck, Splash, DragToFeed and three AutoPour
 * components. StartState must then be called; after a delay it runs Init, which resets the visuals
 * and enters 初始化. Update does per-frame work only while CareBabyEat.IsAdding is true, which the
 * long-press handlers and the pouring stages switch on and off.
 */
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.CareBaby;
using DG.Tweening;
using ILRuntime.Redstone;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 制作果汁
/// </summary>

namespace Main.ELLAZA.Scenes.EatScene
{
    public class MakeFruitJuice : CommonSComp
    {
        private CareBabyEat _careBabyEat;
        private EatFoodAni _eatFoodAni;
        private EatFoodUI _eatFoodUI;
        /// <summary>
        /// Child entity bound to the juicer GameObject; it hosts the long-press detector and the
        /// splash effect.
        /// </summary>
        private SEntity _juicerEntity;


        private LongPressCheck _longPressCheck;
        private SEntity _waterTowlEntity;
        private DragToFeed _dragToFeed;

        private SEntity _applePanelEntity;
        private AutoPour _applePanelPour;
        private SEntity _kiwifruitPanelEntity;
        private AutoPour _kiwifruitPanelPour;
        private SEntity _lemonPanelEntity;
        private AutoPour _lemonPanelPour;

        /// <summary>
        /// These public transforms are overwritten in OnAwake by the SceneDataArray lookups, so any
        /// value set beforehand is replaced.
        /// </summary>
        public Transform Juicer;     //榨汁机
        public Transform ApplePanel;     //苹果盘
        public Transform MiHouTaoPanel;     //猕猴桃盘
        public Transform LemonPanel;     //柠檬盘
        public Transform Towl_Water;     //水特效
        public Transform JuiceTowl;      //盛果汁水杯
        public Splash _splash;

        /// <summary>
        /// Set in Init. Blend shape 0 of this renderer shows the juicer's fill level, driven from 0
        /// up to 70 while the juicer runs and back down toward 40 while juice pours out.
        /// </summary>
        private SkinnedMeshRenderer Towl_SMR;       //水材质
        private Material Towl_WaterMat;
        /// <summary>
        /// Reassigned in Init from the cup's "dj_杯子/水" child. Its "_high" float is the cup's liquid
        /// height: 0, then 0.045 after pouring, 0.095 before drinking, and back to 0.045 at the
        /// feeding position.
        /// </summary>
        public Material JuiceTowl_WaterMat;         //盛果汁水杯水材质
        private MakeFruitJuiceType _currentFruitType;
        /// <summary>
        /// The setter skips assignments equal to the current stage, so a stage's actions never
        /// re-run from a repeated assignment. Callbacks that use CurrentFruitType++ move to the
        /// next member in the enum's declared order.
        /// </summary>
        public MakeFruitJuiceType CurrentFruitType
        {
            set
            {
                if (_currentFruitType != value)
                {
                    _currentFruitType = value;
                    OnChangeStateType();
                }
            }
            get
            {
                return _currentFruitType;
            }
        }

        /// <summary>
        /// Juice-splash effect node. Update places it between the stored poses _fruitEffectDown
        /// ("初始") and _fruitEffectUp ("完成") in proportion to juiceProgress.
        /// </summary>
        private Transform _fruitEffectGOP;
        private LocalTransformInfo.Information _fruitEffectUp;
        private LocalTransformInfo.Information _fruitEffectDown;

        /// <summary>
        /// Each SceneDataArray lookup takes element [0] of the result, so an empty result for any
        /// key throws here and stops the rest of the setup.
        /// </summary>
        protected override void OnAwake(params object[] args)
        {
            SSingleton<EatCommon>.Ins.MakeFruitJuice = this;
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _eatFoodAni = SSingleton<EatCommon>.Ins.EatFoodAni;
            _eatFoodUI = SSingleton<EatCommon>.Ins.EatFoodUI;
            var sceneDataArray = Entity.UnityObject.GetComponent<SceneDataArray>();
            Juicer = sceneDataArray.GetTransform("制作果汁", "榨汁机")[0];
            ApplePanel = sceneDataArray.GetTransform("制作果汁", "苹果盘")[0];
            MiHouTaoPanel = sceneDataArray.GetTransform("制作果汁", "猕猴桃盘")[0];
            LemonPanel = sceneDataArray.GetTransform("制作果汁", "柠檬盘")[0];
            Towl_Water = sceneDataArray.GetTransform("制作果汁", "水特效")[0];
            JuiceTowl = sceneDataArray.GetTransform("制作果汁", "盛果子水杯")[0];

            //Juicer
            _juicerEntity = Entity.AddChild("榨汁机");
            _juicerEntity.UnityObject = Juicer.gameObject;
            _longPressCheck = _juicerEntity.AddComp<LongPressCheck>();
            _splash = _juicerEntity.AddComp<Splash>();
            GameObject splashPrefab = sceneDataArray.GetGameObject("Splash", "Prefab")[0];
            Color splashColor = sceneDataArray.GetColor("Splash", "Color")[0];
            Texture[] textures = sceneDataArray.GetTexture("Splash", "TextureList");
            // The splash gets its prefab, tint and a new list built from the texture array.
            _splash.InitObject(splashPrefab, splashColor, new List<Texture>(textures));

            //托盘
            _waterTowlEntity = Entity.AddChild("水杯");
            _waterTowlEntity.UnityObject = JuiceTowl.gameObject;
            _dragToFeed = _waterTowlEntity.AddComp<DragToFeed>();
            GameObject mouthCollider = sceneDataArray.GetGameObject("水杯", "嘴巴碰撞区")[0];
            Transform dragTarget = sceneDataArray.GetTransform("水杯", "拖动物体")[0];
            // The drag-to-feed component gets only the mouth collider and the drag target; its
            // remaining four arguments are null.
            _dragToFeed.InitObject(mouthCollider, dragTarget, null, null, null, null);

            GameObject autoPourTarget = sceneDataArray.GetGameObject("AutoPour公用", "目标")[0];
            Transform newParent = sceneDataArray.GetTransform("AutoPour公用", "新父节点")[0];
            // autoPourTarget and newParent are shared by all three plates. newTransform is reused
            // and refreshed with each plate's own replacement object before its SetObject call.
            Transform newTransform = null;
            //ApplePanelPour
            _applePanelEntity = Entity.AddChild("苹果盘");
            _applePanelEntity.UnityObject = ApplePanel.gameObject;
            _applePanelPour = _applePanelEntity.AddComp<AutoPour>();
            newTransform = sceneDataArray.GetTransform("AutoPour公用", "苹果盘更改物体")[0];
            // The same four values go to each plate's AutoPour.
            _applePanelPour.SetValue(0.3f, 0.4f, 0.01f, 0.13f);
            _applePanelPour.SetObject(autoPourTarget, newTransform, newParent);

            //KiwifruitPanelPour
            _kiwifruitPanelEntity = Entity.AddChild("猕猴桃盘");
            _kiwifruitPanelEntity.UnityObject = MiHouTaoPanel.gameObject;
            _kiwifruitPanelPour = _kiwifruitPanelEntity.AddComp<AutoPour>();
            newTransform = sceneDataArray.GetTransform("AutoPour公用", "猕猴桃盘更改物体")[0];
            _kiwifruitPanelPour.SetValue(0.3f, 0.4f, 0.01f, 0.13f);
            _kiwifruitPanelPour.SetObject(autoPourTarget, newTransform, newParent);

            //LemonPanelPour
            _lemonPanelEntity = Entity.AddChild("柠檬盘");
            _lemonPanelEntity.UnityObject = LemonPanel.gameObject;
            _lemonPanelPour = _lemonPanelEntity.AddComp<AutoPour>();
            newTransform = sceneDataArray.GetTransform("AutoPour公用", "柠檬盘更改物体")[0];
            _lemonPanelPour.SetValue(0.3f, 0.4f, 0.01f, 0.13f);
            _lemonPanelPour.SetObject(autoPourTarget, newTransform, newParent);
        }

        /// <summary>
        /// Nothing in this step happens until Init runs, duration seconds later, through
        /// MyCoroutine.
        /// </summary>
        public void StartState(float duration)
        {
            MyCoroutine.Ins.InvokeWaitForSeconds(Init, duration);
        }

        /// <summary>
        /// Must run before any stage, because it fills Towl_SMR, both water materials,
        /// JuicerAnimator, _juicerTran and _fruitEffectGOP, which OnChangeStateType and Update use.
        /// </summary>
        private void Init()
        {
            EnableUpdate();
            Juicer.gameObject.SetActive(false);
            ApplePanel.gameObject.SetActive(false);
            MiHouTaoPanel.gameObject.SetActive(false);
            LemonPanel.gameObject.SetActive(false);

            // The pours stay disabled until each plate's "开始" stage finishes moving it in front of
            // the camera.
            _applePanelPour.enabled = false;
            _kiwifruitPanelPour.enabled = false;
            _lemonPanelPour.enabled = false;


            Towl_SMR = Towl_Water.GetComponent<SkinnedMeshRenderer>();
            Towl_WaterMat = Towl_SMR.materials[0];
            // The juicer liquid starts with alpha 0, so it is invisible. While the juicer runs,
            // Update sets alpha to 0.7529412 and blends the colour toward the cup's (170,226,29).
            Towl_WaterMat.SetColor("_MainColor", new Color(160 / 255f, 227 / 255f, 236 / 255f, 0));
            JuiceTowl_WaterMat = JuiceTowl.Find("dj_杯子/水").GetComponent<MeshRenderer>().materials[0];
            JuiceTowl_WaterMat.SetFloat("_high", 0);
            JuiceTowl_WaterMat.SetColor("_Color", new Color(170 / 255f, 226 / 255f, 29 / 255f, 0.7529412f));
            JuicerAnimator = Juicer.Find("动画").GetComponent<Animator>();
            _juicerTran = JuicerAnimator.transform;

            // Only when WaitTime is 0 does this reset the eating animation.
            if (_careBabyEat.WaitTime == 0)
            {
                _eatFoodAni.Init();
            }

            Juicer.Find("榨汁机按钮特效").gameObject.SetActive(false);
            Juicer.Find("搅拌完成特效").gameObject.SetActive(false);
            Juicer.Find("水杯/食物展示特效").gameObject.SetActive(false);
            Juicer.Find("榨汁水果").gameObject.SetActive(false);
            Juicer.Find("榨汁机运行特效").gameObject.SetActive(false);

            // Cached because Update moves this node every frame while the juicer runs.
            _fruitEffectGOP = Juicer.Find("果汁飞溅特效");
            _fruitEffectGOP.gameObject.SetActive(false);
            _fruitEffectUp = _fruitEffectGOP.GetLocalTransformInformation("完成");
            _fruitEffectDown = _fruitEffectGOP.GetLocalTransformInformation("初始");

            // This assignment goes through the setter into OnChangeStateType and starts the whole
            // chain.
            CurrentFruitType = MakeFruitJuiceType.初始化;
        }


        private Animator JuicerAnimator;
        private Transform _juicerTran;
        private float juiceProgress;
        /// <summary>
        /// Does nothing unless IsAdding is true. In 榨汁机运行, IsAdding is true only while the button
        /// is held (JuicerPressDown/JuicerPressUp). In 榨汁机出水, it is true during that stage's 2.5 s
        /// window.
        /// </summary>
        public override void Update(float t)
        {
            if (!_careBabyEat.IsAdding)
                return;
            switch (CurrentFruitType)
            {
                case MakeFruitJuiceType.榨汁机运行:
                    // juiceProgress is never reset, so releasing and pressing again resumes where
                    // it stopped. It rises by t/(2·AddTime), so a full press takes 2·AddTime
                    // seconds. For example, AddTime 3 gives 6 s, about 0.0028 per frame at 60 fps.
                    juiceProgress += 1f / (_careBabyEat.AddTime * 2) * t;
                    if (juiceProgress >= 1)
                    {
                        // The UI gets the value before the clamp, so it can briefly see slightly
                        // more than 1. JuicerPressUp then sees progress ≥ 1 and moves to 榨汁机运行结束.
                        _eatFoodUI.ShowJuiceProgress(juiceProgress);
                        juiceProgress = 1;
                        JuicerPressUp();
                    }
                    else
                    {
                        _eatFoodUI.ShowJuiceProgress(juiceProgress);
                        // Fill goes from 0 to 70. At progress 0.5 the blend weight is 35.
                        Towl_SMR.SetBlendShapeWeight(0, juiceProgress * 70);
                        _fruitEffectGOP.localPosition = _fruitEffectDown.localPosition + (_fruitEffectUp.localPosition - _fruitEffectDown.localPosition) * juiceProgress;
                        // Spins the fruit holder about Y at 300 degrees per second.
                        Juicer.Find("父节点").localEulerAngles += new Vector3(0, 300 * t, 0);
                        // Below 0.75 the holder narrows in X and Z: progress 0.5 gives scale
                        // 0.725. Past 0.75 the scale keeps its last value, about 0.59, and the
                        // fruit pieces fade to alpha 1-progress instead, for example 0.2 at
                        // progress 0.8.
                        if (juiceProgress < 0.75)
                        {
                            Juicer.Find("父节点").localScale = new Vector3(1 - juiceProgress * .55f, 1, 1 - juiceProgress * .55f);
                        }
                        else
                        {
                            for (int i = 0; i < Juicer.Find("父节点/苹果").childCount; i++)
                            {
                                Juicer.Find("父节点/苹果").GetChild(i).GetComponent<MeshRenderer>().materials[0].SetColor("_Color", new Color(1, 1, 1, 1 - juiceProgress));
                            }
                            for (int i = Juicer.Find("父节点/猕猴桃").childCount - 1; i >= 0; i--)
                            {
                                Juicer.Find("父节点/猕猴桃").GetChild(i).GetComponent<MeshRenderer>().materials[0].SetColor("_Color", new Color(1, 1, 1, 1 - juiceProgress));
                            }
                            for (int i = Juicer.Find("父节点/柠檬").childCount - 1; i >= 0; i--)
                            {
                                Juicer.Find("父节点/柠檬").GetChild(i).GetComponent<MeshRenderer>().materials[0].SetColor("_Color", new Color(1, 1, 1, 1 - juiceProgress));
                            }
                        }
                        // Keeps the holder's scale from going negative on X or Z. Y is forced to 0
                        // only if something has pushed it below 1.
                        ResizeEmpty(Juicer.Find("父节点"));
                        // Blends from the starting blue toward the juice green. At progress 0.5, r
                        // = 165/255 and b = 132.5/255.
                        float r = Mathf.Lerp(160f / 255f, 170f / 255f, juiceProgress);
                        float g = Mathf.Lerp(227f / 255f, 226f / 255f, juiceProgress);
                        float b = Mathf.Lerp(236f / 255f, 29f / 255f, juiceProgress);
                        Towl_WaterMat.SetColor("_MainColor", new Color(r, g, b, 0.7529412f));
                    }

                    break;
                case MakeFruitJuiceType.榨汁机出水:
                    // The cup rises by 0.045/AddTime per second and stops at 0.045. For example,
                    // AddTime 2 fills it in 2 s, within this stage's 2.5 s window.
                    var juiceTowlWaterHeight = JuiceTowl_WaterMat.GetFloat("_high");
                    if (juiceTowlWaterHeight < 0.045f)
                    {
                        juiceTowlWaterHeight += 0.045f / _careBabyEat.AddTime * t;
                    }
                    else
                    {
                        juiceTowlWaterHeight = 0.045f;
                    }
                    JuiceTowl_WaterMat.SetFloat("_high", juiceTowlWaterHeight);
                    var towlWaterWeight = Towl_SMR.GetBlendShapeWeight(0);
                    // Once the juicer's fill weight is at or below 40 it stops draining. The last
                    // step can dip a little under 40 before this check stops it.
                    if (towlWaterWeight <= 40)
                        return;
                    towlWaterWeight -= 40 / _careBabyEat.AddTime * t;
                    Towl_SMR.SetBlendShapeWeight(0, towlWaterWeight);
                    break;
            }
        }
        private void ResizeEmpty(Transform empty)
        {
            if (empty.localScale.x <= 0)
            {
                empty.localScale = new Vector3(0, empty.localScale.y, empty.localScale.z);
            }
            if (empty.localScale.y < 1)
            {
                empty.localScale = new Vector3(empty.localScale.x, 0, empty.localScale.z);
            }
            if (empty.localScale.z <= 0)
            {
                empty.localScale = new Vector3(empty.localScale.x, empty.localScale.y, 0);
            }
        }

        /// <summary>
        /// Called only from the setter. Cases that assign CurrentFruitType synchronously re-enter
        /// this method before returning. Cases with no assignment leave the stage as it is until
        /// something sets the property again.
        /// </summary>
        private void OnChangeStateType()
        {
            switch (CurrentFruitType)
            {
                case MakeFruitJuiceType.初始化:
                    AudioManager.Ins.PlaySound(Sound.YX1902050);//果汁机放到桌子上
                    Juicer.gameObject.SetActive(true);
                    // Moves the juicer to its table position over 1 s, then opens the lid and
                    // starts the apple stage.
                    Juicer.GOPMove("榨汁机桌上位置", 1f).OnComplete(() =>
                    {
                        //音效果汁机声音
                        AudioManager.Ins.PlaySound(Sound.YX1902019);
                        JuicerAnimator.CrossFade("Open", 0);
                        CurrentFruitType = MakeFruitJuiceType.倒苹果开始;
                    });
                    break;
                case MakeFruitJuiceType.倒苹果开始:
                    //啜到苹果音效
                    AudioManager.Ins.PlaySound(Sound.YX1904010);
                    ApplePanel.gameObject.SetActive(true);
                    // Only after the plate reaches the camera position is its AutoPour enabled and
                    // initialised.
                    ApplePanel.GOPMove("道具相机前位置", 1f).OnComplete(() =>
                    {
                        _applePanelPour.enabled = true;
                        _applePanelPour.Init();
                    });
                    break;
                case MakeFruitJuiceType.苹果到达瓶口:
                    //果汁机做搅拌开始
                    AudioManager.Ins.PlayVoice(Voice.vYX1902013);
                    // The juicer's squash bounce (JuicerScale) plays 1.2563 s after the voice
                    // starts. Each fruit uses its own delay.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        AudioManager.Ins.PlaySound(Sound.YX1902028);
                        JuicerScale();
                    }, 1.2563f);
                    // Clearing isKinematic hands the apple pieces to physics so they fall out of
                    // the plate.
                    for (int i = 0; i < ApplePanel.Find("苹果").childCount; i++)
                    {
                        ApplePanel.Find("苹果").GetChild(i).GetComponent<Rigidbody>().isKinematic = false;
                    }
                    break;
                case MakeFruitJuiceType.倒苹果结束:
                    // Moves straight on to the kiwifruit plate; the nested setter call runs that
                    // stage at once.
                    CurrentFruitType = MakeFruitJuiceType.倒猕猴桃开始;
                    break;
                case MakeFruitJuiceType.倒猕猴桃开始:
                    AudioManager.Ins.PlaySound(Sound.YX1904010);
                    MiHouTaoPanel.gameObject.SetActive(true);
                    MiHouTaoPanel.GOPMove("道具相机前位置", 1.2f).OnComplete(() =>
                    {
                        _kiwifruitPanelPour.enabled = true;
                        _kiwifruitPanelPour.Init();
                    });
                    break;
                case MakeFruitJuiceType.猕猴桃到达瓶口:
                    //果汁机做搅拌开始
                    AudioManager.Ins.PlayVoice(Voice.vYX1902011);
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        AudioManager.Ins.PlaySound(Sound.YX1902028);
                        JuicerScale();
                    }, 1.0831f);
                    for (int i = 0; i < MiHouTaoPanel.Find("猕猴桃").childCount; i++)
                    {
                        MiHouTaoPanel.Find("猕猴桃").GetChild(i).GetComponent<Rigidbody>().isKinematic = false;
                    }
                    break;
                case MakeFruitJuiceType.倒猕猴桃结束:
                    CurrentFruitType = MakeFruitJuiceType.倒柠檬开始;
                    break;
                case MakeFruitJuiceType.倒柠檬开始:
                    AudioManager.Ins.PlaySound(Sound.YX1904010);
                    LemonPanel.gameObject.SetActive(true);
                    LemonPanel.GOPMove("道具相机前位置", 1f).OnComplete(() =>
                    {
                        _lemonPanelPour.enabled = true;
                        _lemonPanelPour.Init();
                    });
                    break;
                case MakeFruitJuiceType.柠檬到达瓶口:
                    //果汁机做搅拌开始
                    AudioManager.Ins.PlayVoice(Voice.vYX1902012);
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        AudioManager.Ins.PlaySound(Sound.YX1902028);
                        JuicerScale();
                    }, 1.0525f);
                    for (int i = 0; i < LemonPanel.Find("柠檬").childCount; i++)
                    {
                        LemonPanel.Find("柠檬").GetChild(i).GetComponent<Rigidbody>().isKinematic = false;
                    }

                    break;
                case MakeFruitJuiceType.倒柠檬结束:
                    // After 1 s the lid closes and the camera moves. When the camera arrives, the
                    // button effect shows, the button sound loops through PlayTwiceSound, and the
                    // juicer waits for a press.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        AudioManager.Ins.PlaySound(Sound.YX1902025);//拿走柠檬盘
                        JuicerAnimator.CrossFade("Close", 0);
                        _careBabyEat.MAINCAM.transform.GOPMove("果汁-倒柠檬结束位置", 1).OnComplete(() =>
                        {
                            Juicer.Find("榨汁机按钮特效").gameObject.SetActive(true);
                            //开始倒果汁
                            SSingleton<Global>.Ins.PlayTwiceSound(Sound.YX1902029);
                            CurrentFruitType = MakeFruitJuiceType.榨汁机运行;
                        });
                    }, 1);

                    break;
                case MakeFruitJuiceType.榨汁机运行:
                    // Resets the progress bar and hooks the long-press callbacks. Update only adds
                    // progress after JuicerPressDown sets IsAdding.
                    _eatFoodUI.ShowJuiceProgress(0);
                    _longPressCheck.Init();
                    _longPressCheck.OnPressDownNotify = JuicerPressDown;
                    _longPressCheck.OnPressUpNotify = JuicerPressUp;
                    break;
                // Unhooking the callbacks makes later presses do nothing. Clearing IsAdding pauses
                // Update until the pour-out stage sets it again.
                case MakeFruitJuiceType.榨汁机运行结束:
                    _splash.Stop();
                    SSingleton<Global>.Ins.StopTwiceSound(Sound.YX1902029);
                    AudioManager.Ins.DestroyAudio(Sound.YX1902030);
                    _longPressCheck.OnPressDownNotify = null;
                    _longPressCheck.OnPressUpNotify = null;
                    _eatFoodUI.HideJuiceProgress();
                    _careBabyEat.IsAdding = false;
                    JuicerAnimator.CrossFade("BtnPop", 0);
                    Juicer.Find("榨汁机按钮特效").gameObject.SetActive(false);
                    _juicerTran.Find("果汁机榨汁完成").gameObject.SetActive(true);
                    AudioManager.Ins.PlaySound(Sound.YX1902031);
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        CurrentFruitType++;
                    }, 1f);
                    break;
                case MakeFruitJuiceType.榨汁机出水:
                    AudioManager.Ins.PlaySound(Sound.YX1902032);
                    _juicerTran.Find("果汁机榨汁完成").gameObject.SetActive(false);
                    //果汁机榨汁完成
                    Juicer.Find("榨汁水果").gameObject.SetActive(true);
                    // IsAdding lets Update's 榨汁机出水 branch fill the cup for 2.5 s, after which the
                    // next stage begins.
                    _careBabyEat.IsAdding = true;
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                   {
                       Juicer.Find("榨汁水果").gameObject.SetActive(false);
                       CurrentFruitType++;
                   }, 2.5f);
                    break;
                case MakeFruitJuiceType.榨汁机出水结束:
                    AudioManager.Ins.DestroyAudio(Sound.YX1902032);
                    // Stops Update's pour-out work. The cup's liquid goes from 0.045 to 0.095 over
                    // 1 s while it moves and scales to "水杯桌上位置".
                    _careBabyEat.IsAdding = false;
                    JuiceTowl.parent = transform;
                    _careBabyEat.MAINCAM.transform.GOPMove("果汁-喝镜头", 1).OnComplete(() => { });
                   DoTweenExtension.NumberChange(0.045f, 0.095f, 1, (n) => JuiceTowl_WaterMat.SetFloat("_high", n), null, Ease.Linear);
                   var information = JuiceTowl.GetTransformInformation("水杯桌上位置");
                   JuiceTowl.SetParent(null);
                   JuiceTowl.DOMove(information.position, 1).SetEase(Ease.Linear);
                   JuiceTowl.DOScale(information.localScale, 1).SetEase(Ease.Linear);
                   // Slides the juicer to world X = 1 over 1 s, then hides it, plays the baby's
                   // happy reaction and opens feeding.
                   Juicer.DOMoveX(1, 1).OnComplete(() =>
                    {
                        Juicer.gameObject.SetActive(false);
                        AudioManager.Ins.PlayVoice(Voice.vYX1902007);
                        _eatFoodAni.PlayName("餐厅_宝宝_小开心1", 0.1f);
                        MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                        {
                        }, 1);
                        CurrentFruitType = MakeFruitJuiceType.喂食开始;
                    });
                    break;
                case MakeFruitJuiceType.喂食开始:
                    // Enables and initialises drag-to-feed so the cup can be dragged to the mouth.
                    _dragToFeed.enabled = true;
                    _dragToFeed.Init();
                    break;
                case MakeFruitJuiceType.喂食结束:
                    // Over 0.5 s the cup empties back to 0.045 while moving to "喂食位置". On arrival
                    // it starts the end animation and hides the cup.
                    DoTweenExtension.NumberChange(0.095f, 0.045f, 0.5f, (n) => JuiceTowl_WaterMat.SetFloat("_high", n), null, Ease.Linear);
                    var eatInformation = JuiceTowl.GetTransformInformation("喂食位置");
                    JuiceTowl.SetParent(null);
                    JuiceTowl.DOMove(eatInformation.position, 0.5f).SetEase(Ease.Linear);
                    JuiceTowl.DOScale(eatInformation.localScale, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                        {
                            //餐厅_喷头_变小音效后喷水
                            AudioManager.Ins.PlaySound(Sound.YX1902033);
                        }, 0.46f);
                        // Runs on the MyCoroutine host, so the 7 s wait continues after the cup is
                        // deactivated.
                        MyCoroutine.Ins.StartCoroutine(PlayEndAnimation());
                        //美味的果汁声音
                        AudioManager.Ins.PlaySound(Sound.YX1902078);
                        JuiceTowl.gameObject.SetActive(false);
                    }).SetEase(Ease.Linear);
                    break;
                case MakeFruitJuiceType.结束:
                    // Sends the module-completion and duration statistics with the identifiers and
                    // labels exactly as given.
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "做饭喂食场景", "做果汁", "私有统计-模块完成数");
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
                    Global.CollectSendUA("ELLAZA016", "做饭喂食场景做果汁完成数");
                    break;
                case MakeFruitJuiceType.榨汁机按下:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets EatOver to 2 for "玩玩具" or 1 for "洗澡" and leaves it unchanged for any other next
        /// scene. It then registers EatOverAction, plays drinking and happy animations, and enters
        /// 结束 after 7 s whether or not that callback has run.
        /// </summary>
        private IEnumerator PlayEndAnimation()
        {
            var nextScene = SSingleton<Global>.Ins.GetNextScene("喂食");
            // key and elementName are captured by the callback and assigned inside it. For a next
            // scene other than the two handled, they stay empty and PlayELLAZAAni never calls its
            // completion, so the chain ends there.
            var key = string.Empty;
            string curSceneName = "做饭喂食场景";
            var elementName = string.Empty;
            switch (nextScene)
            {
                case "玩玩具":
                    _eatFoodAni.EatOver = 2;
                    break;
                case "洗澡":
                    _eatFoodAni.EatOver = 1;
                    break;
            }
            _eatFoodAni.CurStateOver = true;
            _eatFoodAni.EatOverAction = () =>
               {

                   switch (nextScene)
                   {

                       case "玩玩具":
                           key = Voice.vYX1902017;
                           elementName = "玩具浮想UI";
                           break;
                       case "洗澡":
                           key = Voice.vYX1902016;
                           elementName = "喷头浮想UI";
                           break;
                   }
                   PlayELLAZAAni(nextScene, () =>
                 {
                     PlayVoiceEnd(key, nextScene, curSceneName, elementName);
                 });
               };
            _eatFoodAni.PlayDrink();
            _eatFoodAni.PlayHappy();
            yield return new WaitForSeconds(7f);
            CurrentFruitType = MakeFruitJuiceType.结束;
        }

        /// <summary>
        /// Plays the talking animation, quiets the idle sound, then calls complete when the
        /// scene-specific voice ends. Any other scene name plays nothing and never completes.
        /// </summary>
        private void PlayELLAZAAni(string nextScene, Action complete)
        {
            _eatFoodAni.PlayName("餐厅_宝宝_说话", 0.1f);
            //减少动画声音
            _eatFoodAni.StopBabyIdleSound();
            switch (nextScene)
            {
                case "玩玩具":
                    Global.PlayVoice(Voice.vYX1901008, () => { complete?.Invoke(); });
                    break;
                case "洗澡":
                    Global.PlayVoice(Voice.vYX1901009, () => { complete?.Invoke(); });
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// An empty key is only logged; playback is still attempted. When the voice ends, the next
        /// scene is shown with the 3f argument, followed by that scene's transition sound.
        /// </summary>
        private void PlayVoiceEnd(string key, string nextScene, string curSceneName, string elementName)
        {
            if (key == string.Empty)
            {
                DebugBuild.LogError("果汁音频key不存在!");
            }
            Global.PlayVoice(key, () =>
            {
                Global.Ins.ShowNextScene(Entity.ParentScene, nextScene, "果汁", 3f, curSceneName, elementName);
                switch (nextScene)
                {
                    case "玩玩具":
                        AudioManager.Ins.PlaySound(Sound.YX1905030);
                        break;
                    case "洗澡":
                        AudioManager.Ins.PlaySound(Sound.YX1902097);
                        break;
                    default:
                        break;
                }

            });
        }


        /// <summary>
        /// Squash-and-stretch: scale (1,1,1) goes to (1.05,0.95,1) in 0.1 s, then bounces back over
        /// 0.2 s. startScale is read at call time, so a call during an earlier bounce returns to
        /// that mid-tween scale.
        /// </summary>
        private void JuicerScale()
        {
            Vector3 startScale = _juicerTran.localScale;
            Vector3 targetScale = new Vector3(startScale.x + 0.05f, startScale.y - 0.05f, startScale.z);
            _juicerTran.DOScale(targetScale, 0.1f).OnComplete(() =>
            {
                _juicerTran.DOScale(startScale, 0.2f).SetEase(Ease.OutBounce);
            });
        }

        /// <summary>
        /// Starts splashing, swaps the looping button sound for the running sounds, and sets
        /// IsAdding so Update advances juiceProgress.
        /// </summary>
        private void JuicerPressDown()
        {
            _splash.Init();

            SSingleton<Global>.Ins.StopTwiceSound(Sound.YX1902029);
            AudioManager.Ins.PlaySound(Sound.YX1902030);
            AudioManager.Ins.PlaySound(Sound.YX1902034);
            JuicerAnimator.CrossFade("Run", 0);
            Juicer.Find("榨汁机按钮特效").gameObject.SetActive(false);
            Juicer.Find("榨汁机运行特效").gameObject.SetActive(true);
            _fruitEffectGOP.gameObject.SetActive(true);
            _careBabyEat.IsAdding = true;
        }
        /// <summary>
        /// Called by the long-press release and by Update when progress reaches 1. It always pauses
        /// the juicer. Only full progress ends the stage; otherwise the button effect returns for
        /// another press.
        /// </summary>
        private void JuicerPressUp()
        {
            _splash.Stop();
            Towl_WaterMat.SetFloat("_Speed", 2);
            SSingleton<Global>.Ins.PlayTwiceSound(Sound.YX1902029);
            AudioManager.Ins.DestroyAudio(Sound.YX1902030);
            JuicerAnimator.CrossFade("BtnPop", 0);
            _careBabyEat.IsAdding = false;
            Juicer.Find("榨汁机运行特效").gameObject.SetActive(false);
            _fruitEffectGOP.gameObject.SetActive(false);
            if (juiceProgress >= 1)
            {
                CurrentFruitType = MakeFruitJuiceType.榨汁机运行结束;
            }
            else
            {
                Juicer.Find("榨汁机按钮特效").gameObject.SetActive(true);
            }
        }
    }
}
