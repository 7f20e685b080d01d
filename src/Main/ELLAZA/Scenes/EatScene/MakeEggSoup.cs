/*
 * Runs the egg custard cooking sequence as a state machine keyed on MakeEggSoupType. OnAwake looks
 * up the scene transforms and builds child entities for the bowl, microwave, stirring trigger,
 * egg, water jug and salt bottle. StartState later schedules Init, which hides props and effects
 * and enters the 初始化 state. Assigning CurrentEggSoupType runs OnChangeStateType, whose tweens and
 * timers either advance to the next state themselves or call Init on an interaction component and
 * wait for the state to be set from outside. Update only grows the water while in 倒水开始 and while
 * CareBabyEat reports IsAdding.
 */
using Talmenix;
using Talmenix.CodingTools;
using DG.Tweening;
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class MakeEggSoup : CommonSComp
    {
        private CareBabyEat _careBabyEat;
        private SEntity _eggClickEntity;
        private EatFoodAni _eatFoodAni;
        /// <summary>
        /// Bowl transform; the effects, the finished food and the spoon are found as its children
        /// by path in Init and OnChangeStateType.
        /// </summary>
        public UnityEngine.Transform Towl;
        public UnityEngine.Transform Towl_Egg;

        /// <summary>
        /// 碗内物体 子节点
        /// </summary>
        public UnityEngine.Transform Towl_Water;

        /// <summary>
        /// Ripple effect taken from the "碗" group in OnAwake; Update raises its local y toward 0
        /// while water is poured.
        /// </summary>
        public UnityEngine.Transform Towl_WaterEffect;

        /// <summary>
        /// 缩小模型点击的鸡蛋
        /// </summary>
        public UnityEngine.Transform ClickEgg;
        public UnityEngine.Transform WaterTowl;
        public UnityEngine.Transform Salt;
        public UnityEngine.Transform RotationTrigger;
        public UnityEngine.Transform MicroWave;

        /// <summary>
        /// The same DraggedItem instance that sits on the bowl entity is passed to the MicroWave
        /// component.
        /// </summary>
        private DraggedItem _boliwanDragToMicroWave;
        private EggClick _eggClick;
        private SEntity _microWaveEntity;
        private SEntity _pourSaltEntity;
        private SEntity _pourWaterTowlEntity;
        private Pour _pourSalt;
        private Pour _pourWaterTowl;
        private SEntity _rotationTriggerEntity;
        private RotationTrigger _rotationTrigger;
        private SEntity _towlEntity;
        private MicroWave _microWave;

        /// <summary>
        /// 风扇
        /// </summary>
        public EatFoodFan _fan;

        /// <summary>
        /// Assigning the current value does nothing; any other value is stored first and then
        /// OnChangeStateType runs, so handlers can assign the next state inside that call or from
        /// tween callbacks.
        /// </summary>
        public MakeEggSoupType CurrentEggSoupType
        {
            get { return _currentEggSoupType; }
            set
            {
                if (value == _currentEggSoupType) return;
                _currentEggSoupType = value;
                OnChangeStateType();
            }
        }

        /// <summary>
        /// Resets the props and effects, resets the baby animation and enters 初始化. Every Find path
        /// must exist under Towl or MicroWave, or the gameObject access throws.
        /// </summary>
        private void Init()
        {
            Towl_Egg.gameObject.SetActive(false);
            WaterTowl.gameObject.SetActive(false);
            Salt.gameObject.SetActive(false);
            Towl.Find("搅拌完成特效").gameObject.SetActive(false);
            Towl.Find("食物展示特效").gameObject.SetActive(false);
            Towl.Find("热气特效").gameObject.SetActive(false);
            MicroWave.Find("微波炉运行特效").gameObject.SetActive(false);
            MicroWave.Find("微波炉按钮特效").gameObject.SetActive(false);
            MicroWave.Find("蒸蛋器按钮发光").gameObject.SetActive(false);
            _eatFoodAni.Init();
            CurrentEggSoupType = MakeEggSoupType.初始化;
        }

        /// <summary>
        /// Init runs after duration seconds through MyCoroutine and reads fields filled in OnAwake,
        /// so this must be called only after this component has awoken.
        /// </summary>
        public void StartState(float duration)
        {
            MyCoroutine.Ins.InvokeWaitForSeconds(Init, duration);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="args"></param>
        protected override void OnAwake(object[] args)
        {
            // Registers this instance on EatCommon, then reads CareBabyEat, EatFoodAni and
            // EatFoodFan from it, so those must already be set there.
            EatCommon.Ins.MakeEggSoup = this;
            var sceneData = Entity.UnityObject.GetComponent<Talmenix.CodingTools.SceneData>();
            _careBabyEat = EatCommon.Ins.CareBabyEat;
            _eatFoodAni = EatCommon.Ins.EatFoodAni;
            _fan= EatCommon.Ins.EatFoodFan;
            Towl = sceneData.GetTransform("制作鸡蛋羹", "道具碗");
            Towl_Egg = sceneData.GetTransform("制作鸡蛋羹", "碗内蛋");
            ClickEgg = sceneData.GetTransform("制作鸡蛋羹", "点击的鸡蛋");
            WaterTowl = sceneData.GetTransform("制作鸡蛋羹", "水壶");
            Salt = sceneData.GetTransform("制作鸡蛋羹", "盐瓶");
            RotationTrigger = sceneData.GetTransform("制作鸡蛋羹", "转圈触发器");
            MicroWave = sceneData.GetTransform("制作鸡蛋羹", "微波炉");
            Towl_Water = sceneData.GetTransform("制作鸡蛋羹", "碗内水");

            #region Entity           

            _towlEntity = Entity.AddChild("道具碗");
            _towlEntity.UnityObject = Towl.gameObject;
            // The bowl entity carries both a DraggedItem, later handed to MicroWave, and a
            // DragToFeed, which the 喂食开始 state enables and initialises.
            _boliwanDragToMicroWave = _towlEntity.AddComp<DraggedItem>();
            var dragToFeed = _towlEntity.AddComp<DragToFeed>();
            var mouth = sceneData.GetGameObject("碗", "嘴巴碰撞区");
            var dragObject = sceneData.GetTransform("碗", "拖动物体");
            var towlState = sceneData.GetTransform("碗", "碗里食物状态");
            var bowlHit = sceneData.GetGameObject("碗", "碗碰撞区");
            this.Towl_WaterEffect = sceneData.GetTransform("碗", "鸡蛋羹静止波纹特效");
            var towlMesh = sceneData.GetGameObject("碗", "碗MeshCollider").GetComponent<UnityEngine.MeshCollider>();
            var startAnimation = sceneData.GetAnimationCurve("碗", "水果沙拉特殊表现");
            dragToFeed.InitObject(mouth, dragObject, towlState, bowlHit, towlMesh, startAnimation);

            _microWaveEntity = Entity.AddChild("微波炉");
            _microWaveEntity.UnityObject = MicroWave.gameObject;
            _microWave =   _microWaveEntity.AddComp<MicroWave>(sceneData, _boliwanDragToMicroWave);

            _rotationTriggerEntity = Entity.AddChild("旋转");
            _rotationTriggerEntity.UnityObject = RotationTrigger.gameObject;
            _rotationTrigger = _rotationTriggerEntity.AddComp<RotationTrigger>(sceneData);

            _eggClickEntity = Entity.AddChild("点击的鸡蛋");
            _eggClickEntity.UnityObject = ClickEgg.gameObject;
            _eggClick = _eggClickEntity.AddComp<EggClick>(sceneData);
            // Both Pour components use this ray detection area as their target. Each one's effect
            // is the second child of its prop, so the jug and the salt bottle each need at least
            // two children.
            var mark = sceneData.GetGameObject("碗", "射线检测区域");

            _pourWaterTowlEntity = Entity.AddChild("水壶");
            _pourWaterTowlEntity.UnityObject = WaterTowl.gameObject;
            _pourWaterTowlEntity.EnableUpdate();
            _pourWaterTowl = _pourWaterTowlEntity.AddComp<Pour>();
            _pourWaterTowl.SetTargetAndEffect(mark, WaterTowl.GetChild(1).gameObject);

            _pourSaltEntity = Entity.AddChild("盐瓶");
            _pourSaltEntity.UnityObject = Salt.gameObject;
            _pourSaltEntity.EnableUpdate();
            _pourSalt = _pourSaltEntity.AddComp<Pour>();
            _pourSalt.SetTargetAndEffect(mark, Salt.GetChild(1).gameObject);
            #endregion

            // Turns on this component's Update, which acts only in the 倒水开始 state.
            EnableUpdate();
        }

        private MakeEggSoupType _currentEggSoupType;

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="t"></param>
        public override void Update(float t)
        {
            // Nothing moves unless CareBabyEat is in its adding phase, and its AddTime sets how
            // long the fill takes.
            if (!_careBabyEat.IsAdding)
                return;
            switch (CurrentEggSoupType)
            {
                case MakeEggSoupType.倒水开始:

                    var scale = Towl_Water.localScale;
                    var y = scale.y;
                    var effectY = Towl_WaterEffect.localPosition.y;
                    // The ripple is clamped at local y 0. Below that it is shown and rises 0.05
                    // per AddTime, so a ripple starting at -0.05 reaches 0 once t has summed to
                    // AddTime.
                    if (effectY >= 0)
                    {
                        effectY = 0;
                    }
                    else
                    {
                        if (!Towl_WaterEffect.gameObject.activeSelf)
                        {
                            Towl_WaterEffect.gameObject.SetActive(true);
                        }

                        effectY += 0.05f / _careBabyEat.AddTime * t;
                    }

                    Towl_WaterEffect.SetLocalY(effectY);
                    // The ripple update above still runs after the water stops growing. For
                    // example, AddTime 2 and t 0.02 add 0.0046 per call, so a scale starting at 0
                    // passes 0.46 after about 100 calls; the last step can slightly exceed 0.46.
                    if (y >= 0.46f)
                        return;
                    y = y + 0.46f / _careBabyEat.AddTime * t;
                    Towl_Water.localScale = new UnityEngine.Vector3(scale.x, y, scale.z);
                    break;
            }
        }

        private void OnChangeStateType()
        {
            // Each case sets up one step. The 点击鸡蛋结束, 倒水结束, 撒盐结束, 搅拌结束, 微波炉任务结束 and 喂食结束 values
            // are never assigned in this class, so the waiting steps depend on other code to
            // continue.
            switch (CurrentEggSoupType)
            {
                /////////////初始化
                case MakeEggSoupType.初始化:
                    AudioManager.Ins.PlaySound("YX1902044", AudioPlayMode.反复循环);
                    Towl.gameObject.SetActive(true);
                    // Once the bowl reaches its table position, the egg click step begins without
                    // further input.
                    Towl.GOPMove("玻璃碗桌上位置", 1f).OnComplete(() =>
                    {
                        CurrentEggSoupType = MakeEggSoupType.点击鸡蛋开始;
                    });
                    break;
                /////////////点击鸡蛋
                case MakeEggSoupType.点击鸡蛋开始:
                    ClickEgg.gameObject.SetActive(true);
                    AudioManager.Ins.PlaySound("YX1902059", AudioPlayMode.反复循环);
                    ClickEgg.GOPMove("鸡蛋相机前位置", 1f).OnComplete(() =>
                    {
                        // EggClick is initialised only after the egg has finished moving in front
                        // of the camera.
                        _eggClick.Init();
                    });
                    break;
                /////////////点击鸡蛋点击完成
                case MakeEggSoupType.点击鸡蛋结束:
                    AudioManager.Ins.PlaySound("YX1902043", AudioPlayMode.反复循环);
                    // The bowl egg is made non-kinematic before it is shown so physics acts on it,
                    // and the pouring step starts immediately.
                    Towl_Egg.GetComponent<UnityEngine.Rigidbody>().isKinematic = false;
                    Towl_Egg.gameObject.SetActive(true);
                    CurrentEggSoupType = MakeEggSoupType.倒水开始;
                    break;
                /////////////倒水
                case MakeEggSoupType.倒水开始:
                    WaterTowl.gameObject.SetActive(true);
                    AudioManager.Ins.PlaySound("YX1904010", AudioPlayMode.反复循环);
                    WaterTowl.GOPMove("道具相机前位置", 1f).OnComplete(() =>
                    {
                        _pourWaterTowl.Init();
                    });
                    break;
                /////////////倒水结束
                case MakeEggSoupType.倒水结束:
                    // The jug is hidden before the salt step shows the salt bottle and moves it to
                    // the same 道具相机前位置.
                    WaterTowl.gameObject.SetActive(false);
                    CurrentEggSoupType = MakeEggSoupType.撒盐开始;
                    break;
                /////////////撒盐
                case MakeEggSoupType.撒盐开始:
                    Salt.gameObject.SetActive(true);
                    AudioManager.Ins.PlaySound("YX1904010", AudioPlayMode.反复循环);
                    Salt.GOPMove("道具相机前位置", 1f).OnComplete(() =>
                    {
                        _pourSalt.Init();
                    });
                    break;
                /////////////撒盐结束
                case MakeEggSoupType.撒盐结束:

                    
                    Salt.gameObject.SetActive(false);
                    var shaoZi = Towl.Find("搅拌木勺子");
                    // Flag captured by the OnUpdate closure, so the second sound plays only on the
                    // first tween frame where the spoon's local y is at or below 0.068.
                    bool isPlayEnterWaterSound = false;
                    AudioManager.Ins.PlaySound("YX1902059", AudioPlayMode.反复循环);
                    shaoZi.DOLocalMove(UnityEngine.Vector3.zero, 1f).OnUpdate(() =>
                    {
                        if (!isPlayEnterWaterSound && shaoZi.localPosition.y <= 0.068f)
                        {
                            isPlayEnterWaterSound = true;
                            AudioManager.Ins.PlaySound("YX1902049", AudioPlayMode.反复循环);
                        }
                    }).OnComplete(() =>
                   {
                       CurrentEggSoupType = MakeEggSoupType.搅拌开始;
                   });
                    break;
                /////////////搅拌开始
                case MakeEggSoupType.搅拌开始:                  
                    // The bowl egg is made kinematic again only after the camera move, just before
                    // the rotation trigger is shown and initialised.
                    _careBabyEat.MAINCAM.transform.GOPMove("鸡蛋羹-鸡蛋搅拌镜头", 1f).OnComplete(() =>
                    {
                        AudioManager.Ins.PlayVoice("vYX1902004", AudioPlayMode.不打断当前的通用音效);
                        Towl.Find("碗内物体父节点/碗内鸡蛋").GetComponent<UnityEngine.Rigidbody>().isKinematic = true;
                        RotationTrigger.gameObject.SetActive(true);                      
                        _rotationTrigger.Init();
                    });
                    break;
                case MakeEggSoupType.搅拌结束:
                    AudioManager.Ins.PlaySound("YX1902005", AudioPlayMode.反复循环);
                    Towl.Find("搅拌完成特效").gameObject.SetActive(true);
                    // _MixValue is set to 1 here and back to 0 when the microwave step ends.
                    Towl.Find("成品").GetComponent<UnityEngine.MeshRenderer>().materials[0].SetColor("_Color", UnityEngine.Color.white);
                    Towl.Find("成品").GetComponent<UnityEngine.MeshRenderer>().materials[0].SetFloat("_MixValue", 1);
                    Towl.Find("成品").gameObject.SetActive(true);
                    // After a 2 second pause the camera moves, then the spoon rises to world y 1
                    // and is hidden before the microwave step starts.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        _careBabyEat.MAINCAM.transform.GOPMove("鸡蛋羹-蒸鸡蛋羹", 1.5f).OnComplete(() =>
                        {
                            _eatFoodAni.PlayName("餐厅_宝宝_小开心1");
                            Towl.Find("搅拌完成特效").gameObject.SetActive(false);
                            AudioManager.Ins.PlaySound("YX1902062", AudioPlayMode.反复循环);
                            Towl.Find("搅拌/搅拌木勺子").DOMoveY(1f, 1f).OnComplete(() =>
                            {
                                Towl.Find("搅拌/搅拌木勺子").gameObject.SetActive(false);
                                CurrentEggSoupType = MakeEggSoupType.微波炉任务开始;
                            });                       
                        });
                    }, 2f);
                    break;
                case MakeEggSoupType.微波炉任务开始:
                    MicroWave.gameObject.SetActive(true);
                    // The bowl moves aside before the microwave slides in, and MicroWave.Init runs
                    // only after both tweens finish.
                    Towl.GOPMove("玻璃碗桌上位置右移", 1f).OnComplete(() =>
                  {
                      AudioManager.Ins.PlaySound("YX1902050", AudioPlayMode.反复循环);
                      MicroWave.GOPMove("微波炉桌上位置", 1f).OnComplete(() =>
                      {
                          _microWave.Init();
                      });
                  });
                    break;

                case MakeEggSoupType.微波炉任务结束:
                    Towl_WaterEffect.gameObject.SetActive(false);
                    Towl.Find("成品").GetComponent<UnityEngine.MeshRenderer>().materials[0].SetFloat("_MixValue", 0);
                    // The steam effect is switched to the 道具 layer. The bowl then leaves the
                    // microwave, the microwave tweens to world x 1, and the bowl goes to the fan
                    // position.
                    Towl.Find("热气特效").gameObject.SetLayer(GameLayer.道具);
                    Towl.GOPMove("从微波炉里出来位置", 1f).OnComplete(() =>
                    {
                        MicroWave.DOMoveX(1, 1);
                        Towl.GOPMove("吹风扇位置", 1f).OnComplete(() =>
                        {
                            AudioManager.Ins.PlaySound("YX1902011", AudioPlayMode.反复循环);
                            Towl.Find("食物展示特效").gameObject.SetActive(true);
                            // The food display effect shows for 1 second; then it and the 水 child
                            // are hidden and fan cooling begins.
                            MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                            {
                                Towl.Find("食物展示特效").gameObject.SetActive(false);
                                Towl.Find("水").gameObject.SetActive(false);
                                CurrentEggSoupType = MakeEggSoupType.风扇吹凉;
                            }, 1);
                        });
                    });
                    break;
                case MakeEggSoupType.风扇吹凉:
                    AudioManager.Ins.PlayVoice("vYX1902014", AudioPlayMode.不打断当前的通用音效);
                    this._fan.UnityObject.gameObject.SetActive(true);
                    // EatFoodFan.Init gets a position name, the cooling target and two callbacks;
                    // only the second one moves the bowl to its display position and advances to
                    // 喂食开始.
                    _fan.Init("吹鸡蛋羹位置", Towl.Find("风扇吹凉目标"), () =>
                    {
                        Towl.Find("食物展示特效").gameObject.SetActive(true);
                        AudioManager.Ins.PlaySound("YX1902011", AudioPlayMode.反复循环);
                    }, () =>
                    {
                        _eatFoodAni.PlayName("餐厅_宝宝_小开心2");

                        Towl.GOPMove("成品展示位置", 1f).OnComplete(() =>
                        {
                            CurrentEggSoupType = MakeEggSoupType.喂食开始;
                        });

                    });

                    break;
                case MakeEggSoupType.喂食开始:
                    AudioManager.Ins.PlayVoice("vYX1902005", AudioPlayMode.不打断当前的通用音效);
                    // The only DragToFeed added in OnAwake is on the bowl entity. It is enabled
                    // before Init is called.
                    var dragToFeed = GetCompInChildren<DragToFeed>();
                    dragToFeed.enabled = true;
                    dragToFeed.Init();
                    break;
                case MakeEggSoupType.喂食结束:
                    // The coroutine is started on the MyCoroutine singleton and sets 结束 after the
                    // happy animation.
                    MyCoroutine.Ins.StartCoroutine(PlayEndAnimation());
                    break;
                case MakeEggSoupType.结束:
                    // Sends completion and duration statistics, then sets CareBabyEat.CurrentMake
                    // to 鸡蛋羹结束.
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "做饭喂食场景", "做鸡蛋羹", "私有统计-模块完成数");
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
                    Global.CollectSendUA("JOJO010", "做饭喂食场景做鸡蛋羹完成数");
                    _careBabyEat.CurrentMake = NowMakeType.鸡蛋羹结束;
                    break;
            }
        }

        /// <summary>
        /// Marks the baby animation state as over, plays the happy animation, and waits 2.7 seconds
        /// before entering 结束.
        /// </summary>
        private System.Collections.IEnumerator PlayEndAnimation()
        {
            _eatFoodAni.CurStateOver = true;
            _eatFoodAni.PlayHappy();
            yield return new UnityEngine.WaitForSeconds(2.7f);
            CurrentEggSoupType = MakeEggSoupType.结束;
        }
    }
}
