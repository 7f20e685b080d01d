/*
 * Runs the sleep scene's milk-making mini-game as a step machine. Assigning a new value to
 * CurrentMilkPowerStep calls OnChangeStep, which stages that step's props and wires callbacks
 * whose completion sets the next step. OnAwake looks up scene objects through SceneData and
 * attaches child entities with their components: bottle control, drag, shake, kettle pour and
 * spoon pour. Start hides the props and effects, and Init sends entry statistics, registers baby
 * animation events and starts the chain. The steps run from the opening camera move through
 * pouring water, adding powder, three lid twists, twelve shakes and dragging the bottle to the
 * baby, and the last one hands control back to SleepControl.
 */
namespace Main.ELLAZA.Scenes.SleepScene
{
    using ILRuntime.Redstone;
    using UnityEngine;
    using Talmenix.CodingTools;
    using DG.Tweening;
    using Talmenix.Uno;
    /// <summary>
    /// 泡奶粉
    /// </summary>
    public class SoakedMilkPowder : CommonSComp
    {
        /// <summary>
        /// Filled in OnAwake from the SleepCommon singleton and used for the swipe tips, the lid
        /// progress display and the shake tip.
        /// </summary>
        public BabySleepUI _babySleepUI;
        /// <summary>
        /// 睡觉场景系统
        /// </summary>
        SleepControl _sleepControl;
        /// <summary>
        /// 奶瓶
        /// </summary>
        public Transform MilkBottle;
        /// <summary>
        /// 奶瓶影子
        /// </summary>
        public GameObject MilkBottleShadow;
        /// <summary>
        /// 奶瓶实体
        /// </summary>
        SEntity _milkBottleEntity;
        /// <summary>
        /// 奶瓶控制系统
        /// </summary>
        MilkBottleControl _milkBottleControl;
        /// <summary>
        /// 拖拽奶瓶
        /// </summary>
        DragXYNotify _dragXYNotify;
        /// <summary>
        /// 奶瓶靠近区
        /// </summary>
        BoxCollider _milkBottleTargetCollider;
        /// <summary>
        /// 奶瓶中的奶粉堆
        /// </summary>
        Transform _milkPowerInBottle;
        /// <summary>
        /// 奶盖
        /// </summary>
        Transform _milkLid;
        /// <summary>
        /// 奶盖实体
        /// </summary>
        SEntity _milkLidEntity;
        /// <summary>
        /// 手指方向
        /// </summary>
        SleepFingerDirection _fingerDirection;
        /// <summary>
        /// 拖拽方向监听
        /// </summary>
        GameObject _dragMilkBottle;
        /// <summary>
        /// 拖拽方向监听实体
        /// </summary>
        SEntity _dragMilkBottleEntity;
        /// <summary>
        /// 摇晃奶瓶
        /// </summary>
        ShakeMilkBottle _shakeMilkBottle;

        /// <summary>
        /// 水壶
        /// </summary>
        public Transform Kettle;
        /// <summary>
        /// 水壶实体
        /// </summary>
        SEntity _kettleEntity;
        /// <summary>
        /// 水壶拖拽目标
        /// </summary>
        PourKettle _kettleDragTarget;


        /// <summary>
        /// 奶粉
        /// </summary>
        public Transform MilkPowder;
        /// <summary>
        /// 奶粉勺子
        /// </summary>
        public Transform Spoon;
        /// <summary>
        /// 奶粉勺子实体
        /// </summary>
        SEntity _spoonEntity;

        /// <summary>
        /// 倒入奶粉
        /// </summary>
        PourMilkPowder _pourMilkPowder;
        /// <summary>
        /// 宝宝动画
        /// </summary>
        public Animator BabyAni;
        /// <summary>
        /// 奶瓶动画
        /// </summary>
        public Animator MilkBottleAni;
        /// <summary>
        /// 镜头
        /// </summary>
        public Transform Cam;
        /// <summary>
        /// 奶瓶热气特效
        /// </summary>
        Transform _milkBottleHotAirEffect;
        /// <summary>
        /// 牛奶制作完成反馈
        /// </summary>
        Transform _milkMakeOverEffect;
        /// <summary>
        /// 宝宝饿特效
        /// </summary>
        Transform _babyHungryEffect;
        /// <summary>
        /// 摇奶瓶的次数
        /// </summary>
        int NaiPingShakeTimes = 0;
        /// <summary>
        /// 旋转奶盖的次数
        /// </summary>
        int NaiGaiRotationTimes = 0;
        /// <summary>
        /// 当前旋转的进度
        /// </summary>
        float NaiGaiPros = 0;
        /// <summary>
        /// 当前摇晃奶瓶的步骤
        /// </summary>
        MilkPowerStep _currentMilkPowerStep;
        /// <summary>
        /// Every step change, including the ++ increments inside callbacks, goes through this
        /// setter, so the step logic lives in one place.
        /// </summary>
        public MilkPowerStep CurrentMilkPowerStep
        {
            set
            {
                // Assigning the step that is already current does nothing, so a step's setup
                // cannot run twice in a row through this property.
                if (_currentMilkPowerStep != value)
                {
                    _currentMilkPowerStep = value;
                    OnChangeStep();
                }
            }
            get => _currentMilkPowerStep;
        }

        /// <summary>
        /// Expects args[0] to be the SleepControl. The as cast yields null for any other type, and
        /// that would only fail later, at the 完成 step. Every public prop field is overwritten here
        /// from SceneData lookups keyed by group and name.
        /// </summary>
        protected override void OnAwake(object[] args)
        {
            _babySleepUI = SSingleton<SleepCommon>.Ins.BabySleepUI;
            _sleepControl = args[0] as SleepControl;
            var sceneData = gameObject.GetComponent<SceneData>();
            #region 奶瓶
            MilkBottle = sceneData.GetTransform("通用", "奶瓶");
            Kettle = sceneData.GetTransform("通用", "水壶");
            MilkPowder = sceneData.GetTransform("通用", "奶粉");
            Spoon = sceneData.GetTransform("通用", "奶粉勺子");
            BabyAni = sceneData.GetAnimator("通用", "人物动作");
            MilkBottleAni = sceneData.GetAnimator("通用", "奶瓶动作");
            Cam = sceneData.GetTransform("通用", "相机");
            // For each child entity, UnityObject is set right after AddChild and before any
            // component is added to it.
            _milkBottleEntity = Entity.AddChild("奶瓶");
            _milkBottleEntity.UnityObject = MilkBottle.gameObject;
            _milkBottleTargetCollider = sceneData.GetTransform("通用", "喂奶碰撞区").GetComponent<BoxCollider>();
            _milkBottleControl = _milkBottleEntity.AddComp<MilkBottleControl>(sceneData);
            _dragXYNotify = _milkBottleEntity.AddComp<DragXYNotify>();
            _milkPowerInBottle = sceneData.GetTransform("奶瓶", "奶粉堆");
            _milkLid = sceneData.GetTransform("奶瓶", "奶盖");
            _milkLidEntity = _milkBottleEntity.AddChild("奶盖");
            _milkLidEntity.UnityObject = _milkLid.gameObject;
            _fingerDirection = SSingleton<SleepCommon>.Ins.SleepFingerDirection;
            _dragMilkBottle = sceneData.GetGameObject("奶瓶", "拖拽事件监听");
            _dragMilkBottleEntity = _milkBottleEntity.AddChild("拖拽事件监听");
            _dragMilkBottleEntity.UnityObject = _dragMilkBottle;
            _shakeMilkBottle = _dragMilkBottleEntity.AddComp<ShakeMilkBottle>();
            MilkBottleShadow = sceneData.GetGameObject("奶瓶", "奶瓶影子");
            #endregion

            #region 水壶
            _kettleEntity = Entity.AddChild("水壶");
            _kettleEntity.UnityObject = Kettle.gameObject;
            _kettleDragTarget = _kettleEntity.AddComp<PourKettle>();
            // One collider object serves as the drop target for both the kettle and the spoon.
            // Each step switches it on, and the kettle step switches it off again.
            var bottleDragTarget = sceneData.GetGameObject("奶瓶", "奶瓶倒水碰撞区");
            _kettleDragTarget.DragTarget = bottleDragTarget;
            _kettleDragTarget.PourEffect = sceneData.GetGameObject("水壶", "倒热水特效");

            #endregion
            #region 奶粉
            _spoonEntity = Entity.AddChild("奶粉勺");
            _spoonEntity.UnityObject = Spoon.gameObject;
            var spoonMilkPower = sceneData.GetTransform("奶粉", "勺内奶粉");
            var canMilkPower = sceneData.GetTransform("奶粉", "罐内奶粉");
            // PourMilkPowder receives the powder in the spoon, the powder in the can and the heap
            // inside the bottle, which ShakeUpdate later hides.
            _pourMilkPowder = _spoonEntity.AddComp<PourMilkPowder>(spoonMilkPower, canMilkPower, _milkPowerInBottle);
            _pourMilkPowder.DragTarget = bottleDragTarget;
            _pourMilkPowder.PourEffect = sceneData.GetGameObject("奶粉", "倒入奶粉特效");
            #endregion
        }

        /// <summary>
        /// InitMilk runs before the props are hidden. Every prop and effect starts inactive and is
        /// revealed by the step handlers. Transform.Find returns null for a missing child name, so
        /// each SetActive below throws if the scene lacks that effect.
        /// </summary>
        protected override void Start(object[] args)
        {
            _milkBottleControl.InitMilk();
            MilkBottle.gameObject.SetActive(false);
            Kettle.gameObject.SetActive(false);
            MilkPowder.gameObject.SetActive(false);
            // The animated bottle stays hidden until feeding, when it replaces the static
            // MilkBottle.
            MilkBottleAni.gameObject.SetActive(false);
            _milkBottleHotAirEffect = MilkBottle.Find("奶瓶热气特效");
            _milkBottleHotAirEffect.gameObject.SetActive(false);
            _milkMakeOverEffect = MilkBottle.Find("牛奶制作完成反馈特效");
            _milkMakeOverEffect.gameObject.SetActive(false);
            _babyHungryEffect = BabyAni.transform.Find("肚子饿特效");
            _babyHungryEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The timing Begin call here pairs with the End call in the 完成 step through the same
            // identifier string.
            Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "睡觉场景", "冲奶粉", "私有统计-模块进入数");
            Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "睡觉场景", "冲奶粉", "私有统计-模块时长");
            SSingleton<Global>.Ins.LinkName = "泡奶粉";
            Global.CollectSendUA("JOJO036", "睡觉场景泡奶粉进入数");
            // Both start events route to AnimationEvent with the clip name as the parameter, which
            // alternates the baby's idle sounds.
            BabyAni.AddAnimationStartEvent("卧室_宝宝_舔嘴", AnimationEvent, "卧室_宝宝_舔嘴");
            BabyAni.AddAnimationStartEvent("卧室_宝宝_待机坐 (1)", AnimationEvent, "卧室_宝宝_待机坐 (1)");
            // Starts the step chain through the setter. Every later step is set from inside tween,
            // drag or timer callbacks.
            CurrentMilkPowerStep = MilkPowerStep.初始化;
        }
        /// <summary>
        /// 当前操作步骤发生了变化
        /// </summary>
        void OnChangeStep()
        {
            // Each case only prepares its step and returns. The step advances later, when the
            // callbacks wired here fire.
            switch (CurrentMilkPowerStep)
            {
                case MilkPowerStep.初始化:
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1905001", AudioPlayMode.Force);
                    // The tweens are chained: camera, then the bottle appears and slides to the
                    // table, then the kettle moves in. 倒水 begins only when the kettle's move
                    // completes.
                    Cam.GOPMove("制作奶粉", 0.8f).OnComplete(() =>
                    {
                        MilkBottle.gameObject.SetActive(true);
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902067", AudioPlayMode.Once);
                        MilkBottle.GOPMove("奶瓶桌上位置", 1f).OnComplete(() =>
                        {
                            Kettle.gameObject.SetActive(true);
                            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905020", AudioPlayMode.Once);
                            MonoSingleton<AudioManager>.Ins.PlaySound("YX1904010", AudioPlayMode.Once);
                            Kettle.GOPMove("道具相机前位置", 1).OnComplete(() => CurrentMilkPowerStep = MilkPowerStep.倒水);
                        });
                    });
                    break;
                case MilkPowerStep.倒水:
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1905004", AudioPlayMode.Force);
                    // The shared drop target is enabled for the kettle drag before PourKettle is
                    // initialised.
                    _kettleDragTarget.DragTarget.SetActive(true);
                    _kettleDragTarget.Init();
                    _kettleDragTarget.DragEndAction = () =>
                    {
                        _kettleDragTarget.DragTarget.SetActive(false);
                        _milkBottleHotAirEffect.gameObject.SetActive(true);
                        // Order on drop: the target is disabled, steam is shown, PourWater plays,
                        // then the kettle's DragEnd runs, and only then does ++ move to the next
                        // enum member, 倒奶粉.
                        _milkBottleControl.PourWater(() =>
                        {
                            _kettleDragTarget.DragEnd(() => { CurrentMilkPowerStep++; });
                        });
                    };
                    break;
                case MilkPowerStep.倒奶粉:
                    Kettle.gameObject.SetActive(false);
                    MilkPowder.gameObject.SetActive(true);
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1905005", AudioPlayMode.Force);
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1905003", AudioPlayMode.Once);
                    // DragEndAction is assigned before the can finishes moving, so it is in place
                    // by the time Init enables the spoon drag.
                    _pourMilkPowder.DragEndAction = () => { CurrentMilkPowerStep++; };
                    MilkPowder.GOPMove("奶粉桌上位置", 1).OnComplete(() =>
                    {
                        _pourMilkPowder.DragTarget.SetActive(true);
                        // The spoon is reparented to this component's transform, so it no longer
                        // follows the can while being dragged.
                        Spoon.SetParent(transform);
                        _pourMilkPowder.Init();
                    });
                    break;
                case MilkPowerStep.旋奶盖:
                    // The bottle and camera tween in parallel for 1.2 s with linear easing. Only
                    // the camera's completion continues the step.
                    MilkBottle.GOPMove("奶瓶转盖子", 1.2f, Ease.Linear);
                    Cam.GOPMove("旋奶盖", 1.2f, Ease.Linear).OnComplete(() =>
                    {
                        _milkLid.gameObject.SetActive(true);
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902059", AudioPlayMode.Once);
                        // The lid rises to local Y 0.03 over one second. NaiGaiRotationLeftNotify
                        // then lowers it as it spins.
                        _milkLid.DOLocalMoveY(0.03f, 1f).OnComplete(() =>
                        {
                            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905021", AudioPlayMode.Once);
                            _milkBottleHotAirEffect.gameObject.SetActive(false);
                            _babySleepUI.Sleep_ShowLeftTip();
                            // Each left swipe detected by the finger listener calls
                            // NaiGaiRotationLeftNotify.
                            _fingerDirection.FingerMoveLeftNotify = NaiGaiRotationLeftNotify;
                            _fingerDirection.BeginListen();
                        });
                    });
                    break;
                case MilkPowerStep.摇奶瓶:
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1905006", AudioPlayMode.Force);
                    // Both shadow colours share the same RGB. Here the alpha fades to 0, and in 喂奶
                    // it returns to about 0.345.
                    var defColor = new Color(0.735849f, 0.5528526f, 0.24644f, 0);
                    MilkBottleShadow.GetComponent<MeshRenderer>().material.DOColor(defColor, 0.2f);
                    // After a 0.5 s pause the lid progress display is hidden, the count is reset
                    // and shaking starts, with ShakeUpdate receiving each new count.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        _babySleepUI.HideXuanNaiGaiPros();
                        NaiPingShakeTimes = 0;
                        _shakeMilkBottle.Init(MilkBottle, ShakeUpdate);
                    }, 0.5f);
                    break;
                case MilkPowerStep.喂奶:
                    var grayColor = new Color(0.735849f, 0.5528526f, 0.24644f, 0.345098f);
                    MilkBottleShadow.GetComponent<MeshRenderer>().material.DOColor(grayColor, 0.2f);
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1905007", AudioPlayMode.Force);
                    _fingerDirection.StopListen();
                    // The bottle is moved to the 道具 layer and its collider is enabled so it can be
                    // dragged. DragXYNotify watches the feeding collider and calls
                    // FeedMilkNearNotify on approach.
                    MilkBottle.gameObject.SetLayer(GameLayer.道具, true);
                    MilkBottle.GetComponent<BoxCollider>().enabled = true;
                    _dragXYNotify.InitSComp(_milkBottleTargetCollider, 1.1f, false, FeedMilkNearNotify);
                    _dragXYNotify.Init(false);
                    break;
                // Ends the timing started in Init, then switches the scene to night lighting and
                // sets the sleep item to 哄睡.
                case MilkPowerStep.完成:
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "睡觉场景", "冲奶粉", "私有统计-模块完成数");
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
                    Global.CollectSendUA("JOJO037", "睡觉场景泡奶粉完成数");
                    _sleepControl.ToNightWithLight();
                    _sleepControl.CurrentSleepItem = NowSleepItem.哄睡;
                    break;
            }
        }
        /// <summary>
        /// 奶盖左旋的通知
        /// </summary>
        void NaiGaiRotationLeftNotify()
        {
            //播放旋转音效
            //先播放音效，在停止拖拽监听
            MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905006");
            // The sound is destroyed and played again so that every swipe restarts it from the
            // beginning.
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905006", AudioPlayMode.Once);
            // Listening stops for the length of the spin, so swipes made during the animation are
            // not counted.
            _fingerDirection.StopListen();
            _babySleepUI.Sleep_HideTip(false);
            NaiGaiRotationTimes++;
            // Each swipe spins the lid 360° relative to its current angle over one second.
            // OnUpdate adds frame time to NaiGaiPros, which is never reset, so the lid sinks 0.01
            // per second in total. After about one spin Y ≈ 0.02, and after three Y ≈ 0.00.
            _milkLid.DOLocalRotate(new Vector3(0, 360f, 0), 1, RotateMode.Fast).SetRelative(true).OnUpdate(() =>
            {
                NaiGaiPros += Time.DeltaTime;
                _milkLid.SetLocalY(0.03f - 0.01f * NaiGaiPros);
            }).OnComplete(() =>
            {
                //判断旋转的次数
                if (NaiGaiRotationTimes < 3)
                {
                    // After the first and second spins the tip is shown again and listening
                    // resumes. The third completed spin clears the listener's notifications and
                    // moves on to 摇奶瓶.
                    _babySleepUI.Sleep_ShowLeftTip();
                    _fingerDirection.BeginListen();
                    return;
                }
                _fingerDirection.ClearAllNotify();
                CurrentMilkPowerStep = MilkPowerStep.摇奶瓶;
            });
        }

        /// <summary>
        /// 摇奶瓶去摇晃
        /// </summary>
        /// <param name="times"></param>
        void ShakeUpdate(int times)
        {
            // times is the running count reported by ShakeMilkBottle. It is stored as reported,
            // not incremented here, and each report updates the bottle contents through
            // NaiPingContentChange.
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905007", AudioPlayMode.Restart);
            NaiPingShakeTimes = times;
            _milkBottleControl.NaiPingContentChange(_milkPowerInBottle, NaiPingShakeTimes);
            // The finish sequence runs when the count equals 12 exactly: the bottle snaps to its
            // rest pose, the tip is hidden and the done effect shows. After 2 s the effect hides,
            // the camera moves, and the hunger effect and looping sound start before 喂奶.
            if (NaiPingShakeTimes == 12)
            {
                MilkBottle.SetLocalTransformInfo("奶瓶摇晃折中位置");
                _babySleepUI.Sleep_HideYaoNaiTip(true);
                _milkMakeOverEffect.gameObject.SetActive(true);
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1905008", AudioPlayMode.Once);
                MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                {
                    _milkMakeOverEffect.gameObject.SetActive(false);
                    Cam.GOPMove("喂奶", 1).OnComplete(() =>
                    {
                        _babyHungryEffect.gameObject.SetActive(true);
                        Global.PlayLoopSound("YX1905010");
                        CurrentMilkPowerStep = MilkPowerStep.喂奶;
                    });
                }, 2);
            }
            //达到了阀值
            if (NaiPingShakeTimes == 12)
            {
                // The powder heap is hidden at that same count of 12, so the bottle then shows
                // only mixed milk.
                _milkPowerInBottle.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 喂奶进入靠近区
        /// </summary>
        void FeedMilkNearNotify()
        {
            // The looping hunger sound YX1905010, started in ShakeUpdate, is stopped here.
            _babyHungryEffect.gameObject.SetActive(false);
            MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905010");
            // The near callback is cleared and the target collider disabled, so feeding starts
            // only once.
            _dragXYNotify.NearNotify = null;
            _milkBottleTargetCollider.enabled = false;
            MilkBottle.DOScale(Vector3.one * 0.7f, 1f);
            // The animated bottle takes the control's MilkWaterMat, so its look matches the static
            // bottle it is about to replace.
            MilkBottleAni.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = _milkBottleControl.MilkWaterMat;
            var transInfo = MilkBottle.GetLocalTransformInformation("喂奶");
            MilkBottle.DOLocalRotate(transInfo.localEulerAngles, 1);
            MilkBottle.DOScale(transInfo.localScale, 1f);
            MilkBottle.DOLocalMove(transInfo.localPosition, 1f).OnComplete(() =>
            {
                MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                {
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1905009", AudioPlayMode.Once);
                }, 0.5f);
                // When the bottle animator ends 喝奶_dj, FinishTheDrink is called with "喂奶结束", which
                // advances the step to 完成.
                MilkBottleAni.AddAnimationEndEvent("卧室_宝宝_喝奶_dj", FinishTheDrink, "喂奶结束");
                BabyAni.CrossFade("卧室_宝宝_喝奶", 0.1f);
                // Stops both idle sounds that AnimationEvent alternates, so neither overlaps the
                // drinking sounds.
                MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905001");
                MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905028");
                //开启本体动画
                Time.AddTimeout(this, ()=> 
                {
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1905092", AudioPlayMode.Once);
                    // The animated bottle appears at 0.1 s and the static one is hidden at 0.35 s,
                    // so both are visible for about a quarter second.
                    MilkBottleAni.gameObject.SetActive(true);
                }, 0.1f);
                Time.AddTimeout(this, () => { MilkBottle.gameObject.SetActive(false); },0.35f);
                Time.AddTimeout(this, () => 
                {
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1905025", AudioPlayMode.Once);
                }, 3.8f);

                // The camera moves to its 喂奶 pose after the bottle arrives, with linear easing
                // over 1.2 s.
                var camTrans = Cam.GetLocalTransformInformation("喂奶");
                Cam.DOLocalMove(camTrans.localPosition, 1.2f).SetEase(Ease.Linear);
                Cam.DOLocalRotate(camTrans.localEulerAngles, 1.2f).SetEase(Ease.Linear);
            });
        }
        /// <summary>
        /// 喝掉奶
        /// </summary>
        /// <param name="param"></param>
        void FinishTheDrink(string param)
        {
            // Acts only on the parameter registered in FeedMilkNearNotify. Any other end-event
            // string is ignored.
            if (param == "喂奶结束")
            {
                MilkBottleAni.gameObject.SetActive(false);
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1905098", AudioPlayMode.Once);
                CurrentMilkPowerStep = MilkPowerStep.完成;
            }
        }
        /// <summary>
        /// 动画事件
        /// </summary>
        /// <param name="param">嘴巴可爱 卧室_宝宝_待机坐</param>
        void AnimationEvent(string param)
        {
            // The two clips swap sounds in opposite directions: licking stops YX1905001 and plays
            // YX1905028, and sitting idle stops YX1905028 and plays YX1905001. Any other name is
            // ignored.
            switch (param)
            {
                case "卧室_宝宝_舔嘴":
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905001");
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1905028", AudioPlayMode.Once);
                        break;
                    }
                case "卧室_宝宝_待机坐 (1)":
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905028");
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1905001", AudioPlayMode.Once);
                        break;
                    }
            }
        }
    }
}
