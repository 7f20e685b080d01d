/*
 * Runs the fruit-salad cooking stage as a state machine. Assigning a new value to CurrentSaladType
 * runs OnChangeStateType, which shows props, plays sounds and tweens, and hands control to helper
 * components that cut fruit, drag it into the bowl, pour, shake and feed; tween and timer
 * callbacks then set the next state. OnAwake must run first: it registers the instance in
 * EatCommon, reads scene objects from SceneDataArray and builds a child entity with a component
 * for each interactive prop. StartState then schedules Init, which resets everything and enters
 * 初始化. Some later states, such as the cutting, dragging and pouring end states, are entered
 * through the public setter rather than from inside this class.
 */
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
namespace Main.ELLAZA.Scenes.EatScene
{
    public class MakeSaLad : CommonSComp
    {


        /// <summary>
        /// Shared stage helpers, read from the EatCommon singleton during OnAwake, so they hold
        /// whatever that singleton has at that moment.
        /// </summary>
        CareBabyEat _careBabyEat;
        EatFoodAni _eatFoodAni;
        EatFoodUI _eatFoodUI;
        CuttingFruit _cuttingFruit;

        /// <summary>
        /// Child entity with per-frame updates on, hosting FingerDirection; it detects the right
        /// swipes used to peel the banana.
        /// </summary>
        SEntity _fingerDirEntity;
        FingerDirection _fingerDirection;
        /// <summary>
        /// Public Transform fields are overwritten in OnAwake from SceneDataArray, so any values
        /// set in the Inspector are replaced.
        /// </summary>
        public Transform Table;



        SEntity _tableEntity;
        FruitJuiceManager _fruitJuiceManager;


        public Transform Towl;
        public Transform MilkContent;
        public GameObject TowlShadow;
        SEntity _towlEntity;
        ShakeFruitTowl _shakeFruitTowl;
        DragToFeed _dragToFeed;
        /// <summary>
        /// Renderer of the yogurt bowl model; its material is swapped to _shakeOverMat once shaking
        /// ends.
        /// </summary>
        MeshRenderer _milkMeshRenderer;
        Material _shakeOverMat;


        public Transform Banana;
        SEntity _appleEntity;
        DragFruitToTowl _appleToTowl;


        public Transform Apple;
        SEntity _bananaEntity;
        DragFruitToTowl _bananaToTowl;

        public Transform StrawBerryA;
        SEntity _strawBerryAEntity;
        DragFruitToTowl _strawBerryAToTowl;
        public Transform StrawBerryB;
        SEntity _strawBerryBEntity;
        DragFruitToTowl _strawBerryBToTowl;


        public Transform Milk;
        SEntity _milkEntity;
        Pour _milkPour;


        public GameObject CutEffect;
        public Texture2D _appleTexture;


        /// <summary>
        /// Counts right swipes on the banana. Values 1 to 4 pick the peel animation, and reaching 4
        /// ends peeling.
        /// </summary>
        int BoXiangJiaoTimes = 0;


        MakeSaLadType _currentSaladType;
        public MakeSaLadType CurrentSaladType
        {
            get
            {
                return _currentSaladType;
            }
            set
            {
                // A repeated assignment of the current state is ignored, so OnChangeStateType runs
                // only on a real change. Callbacks that set the next state from inside
                // OnChangeStateType re-enter this setter recursively.
                if (value != _currentSaladType)
                {
                    _currentSaladType = value;
                    OnChangeStateType();
                }
            }
        }



        /// <summary>
        /// Every SceneDataArray lookup is indexed at [0], so each (group, name) pair must return at
        /// least one entry or OnAwake throws. The juice-mesh and fruit-effect lookups are the
        /// exceptions and pass their whole arrays on.
        /// </summary>
        protected override void OnAwake(params object[] args)
        {
            SSingleton<EatCommon>.Ins.MakeSaLad = this;
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _eatFoodAni = SSingleton<EatCommon>.Ins.EatFoodAni;
            _eatFoodUI = SSingleton<EatCommon>.Ins.EatFoodUI;
            _cuttingFruit = SSingleton<EatCommon>.Ins.CuttingFruit;

            var data = transform.GetComponent<SceneDataArray>();
            Table = data.GetTransform("制作水果沙拉", "案板")[0];

            Towl = data.GetTransform("制作水果沙拉", "盛水果碗")[0];
            MilkContent = data.GetTransform("制作水果沙拉", "碗内酸奶层")[0];

            Banana = data.GetTransform("制作水果沙拉", "香蕉")[0];
            Apple = data.GetTransform("制作水果沙拉", "苹果")[0];
            StrawBerryA = data.GetTransform("制作水果沙拉", "草莓A")[0];
            StrawBerryB = data.GetTransform("制作水果沙拉", "草莓B")[0];
            Milk = data.GetTransform("制作水果沙拉", "酸奶")[0];

            _appleTexture = data.GetTexture2D("制作水果沙拉", "苹果去籽图片")[0];
            CutEffect = data.GetGameObject("制作水果沙拉", "切割完成特效")[0];

            //手指方向
            _fingerDirEntity = Entity.AddChild("手指方向");
            // This child entity shares this component's own Unity object rather than a separate
            // one.
            _fingerDirEntity.UnityObject = Entity.UnityObject;
            _fingerDirEntity.EnableUpdate();
            _fingerDirection = _fingerDirEntity.AddComp<FingerDirection>();


            // Gives CuttingFruit a back reference to this instance.
            _cuttingFruit.SetMakeSaLad(this);

            _tableEntity = Entity.AddChild("案板");
            _tableEntity.UnityObject = Table.gameObject;
            _fruitJuiceManager = _tableEntity.AddComp<FruitJuiceManager>();
            GameObject[] dishesMesh = data.GetGameObject("案板", "果汁面片");
            Color bananaColor = data.GetColor("案板", "香蕉颜色")[0];
            Color appleColor = data.GetColor("案板", "苹果颜色")[0];
            Color strawberryColor = data.GetColor("案板", "草莓颜色")[0];
            // The juice manager is initialised before it is handed to CuttingFruit on the next
            // line.
            _fruitJuiceManager.InitFruitJuiceManager(new List<GameObject>(dishesMesh), bananaColor, appleColor, strawberryColor);
            _cuttingFruit.SetFruitJuiceManager(_fruitJuiceManager);

            _towlEntity = Entity.AddChild("碗");
            _towlEntity.UnityObject = Towl.gameObject;
            TowlShadow = data.GetGameObject("碗", "影子")[0];
            _milkMeshRenderer = data.GetMeshRenderer("碗", "酸奶碗模型")[0];
            _shakeOverMat = data.GetMaterial("碗", "酸奶碗完成材质")[0];
            _shakeFruitTowl = _towlEntity.AddComp<ShakeFruitTowl>();
            _shakeFruitTowl.MainCam = data.GetCamera("碗", "主相机")[0];
            _shakeFruitTowl._effect = data.GetGameObject("碗", "Effect")[0];
            _dragToFeed = _towlEntity.AddComp<DragToFeed>();
            GameObject mouth = data.GetGameObject("碗", "嘴巴碰撞区")[0];
            Transform dragParentNode = data.GetTransform("碗", "拖动物体")[0];
            Transform stateNode = data.GetTransform("碗", "碗里食物状态")[0];
            GameObject trigger = data.GetGameObject("碗", "碗碰撞区")[0];
            Transform collider = data.GetTransform("碗", "碗MeshCollider")[0];
            GameObject[] fruits = data.GetGameObject("碗", "水果沙拉特殊表现");
            AnimationCurve wave = data.GetAnimationCurve("碗", "Curve")[0];
            _dragToFeed.InitFruitList(new List<GameObject>(fruits));

            // The MeshCollider is taken from the 碗MeshCollider transform, so that node must carry
            // one.
            _dragToFeed.InitObject(mouth, dragParentNode, stateNode, trigger, collider.GetComponent<MeshCollider>(), wave);

            //苹果
            _appleEntity = Entity.AddChild("苹果");
            _appleEntity.UnityObject = Apple.gameObject;
            // Each fruit gets its own DragFruitToTowl aimed at the bowl. Init disables them all
            // until their fruit's cutting stage ends.
            _appleToTowl = _appleEntity.AddComp<DragFruitToTowl>(Towl);

            _bananaEntity = Entity.AddChild("香蕉");
            _bananaEntity.UnityObject = Banana.gameObject;
            _bananaToTowl = _bananaEntity.AddComp<DragFruitToTowl>(Towl);

            _strawBerryAEntity = Entity.AddChild("草莓A");
            _strawBerryAEntity.UnityObject = StrawBerryA.gameObject;
            _strawBerryAToTowl = _strawBerryAEntity.AddComp<DragFruitToTowl>(Towl);

            _strawBerryBEntity = Entity.AddChild("草莓B");
            _strawBerryBEntity.UnityObject = StrawBerryB.gameObject;
            _strawBerryBToTowl = _strawBerryBEntity.AddComp<DragFruitToTowl>(Towl);

            _milkEntity = Entity.AddChild("酸奶");
            _milkEntity.UnityObject = Milk.gameObject;
            // Per-frame updates are switched on for the milk entity, unlike the fruit entities.
            _milkEntity.EnableUpdate();
            _milkPour = _milkEntity.AddComp<Pour>();
            GameObject target = data.GetGameObject("酸奶", "目标")[0];
            GameObject effect = data.GetGameObject("酸奶", "倒的特效")[0];
            _milkPour.SetTargetAndEffect(target, effect);
        }




        /// <summary>
        /// Delays Init by duration seconds through the MyCoroutine helper.
        /// </summary>
        public void StartState(float duration)
        {
            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(Init, duration);
        }

        /// <summary>
        /// Resets the stage: turns this component's Update on, hides all props and disables the
        /// drag and shake components. It shrinks the yogurt layer to zero scale so Update can grow
        /// it back, then sets 初始化, which starts the chain.
        /// </summary>
        void Init()
        {
            EnableUpdate();
            Table.gameObject.SetActive(false);
            Banana.gameObject.SetActive(false);
            Apple.gameObject.SetActive(false);
            StrawBerryA.gameObject.SetActive(false);
            StrawBerryB.gameObject.SetActive(false);
            Towl.gameObject.SetActive(false);
            Milk.gameObject.SetActive(false);


            _bananaToTowl.enabled = false;
            _appleToTowl.enabled = false;


            _strawBerryAToTowl.enabled = false;
            _strawBerryBToTowl.enabled = false;


            _shakeFruitTowl.enabled = false;

            MilkContent.localScale = Vector3.zero;

            // Exact float comparison: the eating animation is reset only when WaitTime is exactly
            // zero.
            if (_careBabyEat.WaitTime == 0f)
            {
                _eatFoodAni.Init();
            }
            Towl.Find("食物展示特效").gameObject.SetActive(false);
            CurrentSaladType = MakeSaLadType.初始化;
        }

        /// <summary>
        /// Does nothing unless CareBabyEat reports adding. During 加酸奶开始, each axis grows by
        /// t/AddTime per frame, so the layer reaches full size after AddTime seconds. For example,
        /// with AddTime 2 and t 0.02 it grows 0.01 per frame and reaches 1.0 after 100 frames.
        /// </summary>
        public override void Update(float t)
        {
            if (!_careBabyEat.IsAdding)
            {
                return;
            }
            if (CurrentSaladType == MakeSaLadType.加酸奶开始)
            {
                MilkContent.localScale += Vector3.one * (1.0f / _careBabyEat.AddTime) * t;
                ResizeFilling(MilkContent);
            }
        }

        /// <summary>
        /// Clamps each axis separately to at most 1 and leaves smaller values alone. For example,
        /// (1.05, 0.98, 1.2) becomes (1, 0.98, 1).
        /// </summary>
        private void ResizeFilling(Transform filling)
        {
            if (filling.localScale.x > 1.0f)
            {
                filling.localScale = new Vector3(1.0f, filling.localScale.y, filling.localScale.z);
            }
            if (filling.localScale.y > 1.0f)
            {
                filling.localScale = new Vector3(filling.localScale.x, 1.0f, filling.localScale.z);
            }
            if (filling.localScale.z > 1.0f)
            {
                filling.localScale = new Vector3(filling.localScale.x, filling.localScale.y, 1.0f);
            }
        }





        /// <summary>
        /// Runs on each right swipe, once it is wired up in 剥香蕉开始. It stops swipe listening
        /// straight away, so extra swipes are ignored while the peel step plays. After one second
        /// it either finishes peeling or moves the banana to the next pose and listens again.
        /// </summary>
        void FingerMoveRightNotify()
        {

            BoXiangJiaoTimes++;

            _eatFoodUI.Feed_HideTip();
            _fingerDirection.StopListen();

            // Holds the GOPMove target for the next pose. It stays empty on the fourth swipe, but
            // that path returns before the move.
            string tag = "";
            AudioManager.Ins.PlaySound("YX1902022", AudioPlayMode.EffectLong);
            switch (BoXiangJiaoTimes)
            {
                case 1:

                    Banana.Find("动画").GetComponent<Animator>().CrossFade("餐厅_香蕉_剥皮1", 0);

                    tag = "动画2";
                    break;
                case 2:

                    Banana.Find("动画").GetComponent<Animator>().CrossFade("餐厅_香蕉_剥皮2", 0);
                    // Applies the transform entry 动画2, the same key the banana was moved to after
                    // the previous swipe, before the next peel animation.
                    Banana.SetLocalTransformInfo("动画2");
                    tag = "动画3";


                    break;
                case 3:
                    Banana.Find("动画").GetComponent<Animator>().CrossFade("餐厅_香蕉_剥皮3", 0);
                    Banana.SetLocalTransformInfo("动画3");
                    tag = "动画4";


                    break;
                case 4:
                    Banana.Find("动画").GetComponent<Animator>().CrossFade("餐厅_香蕉_剥皮4", 0);
                    Banana.SetLocalTransformInfo("动画4");
                    break;

            }





            // Waits one second after the crossfade. Once the count reaches 4, peeling ends;
            // otherwise the banana moves to tag in 0.3 s and the tip and listening come back.
            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
            {
                if (BoXiangJiaoTimes >= 4)
                {

                    // Removes the swipe callbacks so the peeled banana no longer reacts.
                    _fingerDirection.ClearAllNotify();
                    CurrentSaladType = MakeSaLadType.剥香蕉结束;

                    return;
                }


                Banana.GOPMove(tag, 0.3f).OnComplete(() =>
                {
                    _eatFoodUI.Feed_ShowTipRight();
                    _fingerDirection.BeginListen();
                });

            }, 1);



        }




        void OnChangeStateType()
        {

            // Each case sets up one stage. Cases that only prepare a tool wait for that tool, or
            // for a caller of the setter, to move to the next state.
            switch (CurrentSaladType)
            {
                case MakeSaLadType.初始化:

                    Table.gameObject.SetActive(true);


                    AudioManager.Ins.PlaySound("YX1902066", AudioPlayMode.EffectLong);

                    // When the board reaches its table position, peeling starts.
                    Table.GOPMove("案板桌上位置").OnComplete(
                        () =>
                        {
                            CurrentSaladType = MakeSaLadType.剥香蕉开始;
                        });
                    break;
                case MakeSaLadType.剥香蕉开始:
                    Banana.gameObject.SetActive(true);



                    AudioManager.Ins.PlaySound("YX1902067", AudioPlayMode.EffectLong);


                    Banana.GOPMove("动画1").OnComplete(() =>
                    {
                        _eatFoodUI.Feed_ShowTipRight();
                        _fingerDirection.BeginListen();




                        // Assigned inside the tween callback, so swipes reach
                        // FingerMoveRightNotify only once the banana has arrived.
                        _fingerDirection.FingerMoveRightNotify = FingerMoveRightNotify;
                    });
                    break;
                case MakeSaLadType.剥香蕉结束:

                    Banana.Find("照顾JOJO-香蕉肉").gameObject.SetActive(true);
                    // Destroying the 动画 node means FingerMoveRightNotify, which looks it up, must
                    // not run after this point.
                    GameObject.Destroy(Banana.Find("动画").gameObject);
                    // Moves to the enum value one higher, within this same call. The enum's
                    // numeric order must therefore match the stage order, here leading to 切香蕉开始.
                    CurrentSaladType += 1;

                    break;
                case MakeSaLadType.切香蕉开始:


                    _cuttingFruit.gameObject.SetActive(true);
                    // The banana is already on the board, so cutting starts at once without a move
                    // tween.
                    _cuttingFruit.Init(Banana, CutEffect);


                    break;
                case MakeSaLadType.切香蕉结束:

                    _cuttingFruit.gameObject.SetActive(false);
                    Towl.gameObject.SetActive(true);

                    AudioManager.Ins.PlaySound("YX1904010", AudioPlayMode.EffectLong);

                    // The bowl first moves in front of the camera. Dragging the cut banana starts
                    // from its current world position only after that.
                    Towl.GOPMove("碗相机前位置").OnComplete(() =>
                    {
                        _bananaToTowl.enabled = true;
                        _bananaToTowl.Init(Banana.position);

                    });
                    break;


                case MakeSaLadType.切苹果开始:
                    Apple.gameObject.SetActive(true);

                    AudioManager.Ins.PlaySound("YX1902067", AudioPlayMode.EffectLong);

                    // Each later fruit first tweens to its table spot, and only then is the cutter
                    // shown and given that fruit.
                    Apple.GOPMove("苹果桌上位置").OnComplete(() =>
                    {
                        _cuttingFruit.gameObject.SetActive(true);
                        _cuttingFruit.Init(Apple, CutEffect);
                    });

                    break;
                case MakeSaLadType.切苹果结束:

                    // Hides the cutter and lets the cut apple be dragged to the bowl from where it
                    // lies.
                    _cuttingFruit.gameObject.SetActive(false);
                    _appleToTowl.enabled = true;
                    _appleToTowl.Init(Apple.position);

                    break;



                case MakeSaLadType.切草莓A开始:

                    StrawBerryA.gameObject.SetActive(true);

                    AudioManager.Ins.PlaySound("YX1902067", AudioPlayMode.EffectLong);

                    StrawBerryA.GOPMove("草莓桌上位置").OnComplete(() =>
                    {
                        _cuttingFruit.gameObject.SetActive(true);
                        _cuttingFruit.Init(StrawBerryA, CutEffect);
                    });


                    break;
                case MakeSaLadType.切草莓A结束:

                    _cuttingFruit.gameObject.SetActive(false);
                    _strawBerryAToTowl.enabled = true;
                    _strawBerryAToTowl.Init(StrawBerryA.position);

                    break;

                case MakeSaLadType.切草莓B开始:

                    StrawBerryB.gameObject.SetActive(true);

                    AudioManager.Ins.PlaySound("YX1902067", AudioPlayMode.EffectLong);

                    StrawBerryB.GOPMove("草莓桌上位置").OnComplete(() =>
                    {
                        _cuttingFruit.gameObject.SetActive(true);
                        _cuttingFruit.Init(StrawBerryB, CutEffect);
                    });


                    break;
                case MakeSaLadType.切草莓B结束:

                    _cuttingFruit.gameObject.SetActive(false);

                    // After 0.1 s, every child of StrawBerryB is made kinematic before dragging is
                    // enabled. Each child must have a Rigidbody, or GetComponent returns null and
                    // the loop throws.
                    MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                    {
                        for (int i = 0; i < StrawBerryB.childCount; i++)
                        {
                            StrawBerryB.GetChild(i).GetComponent<Rigidbody>().isKinematic = true;
                        }
                        _strawBerryBToTowl.enabled = true;
                        _strawBerryBToTowl.Init(StrawBerryB.position);
                    }, 0.1f);

                    break;


                case MakeSaLadType.所有切割结束:


                    // Rigidbodies under the bowl's 父节点 are collected now and destroyed one second
                    // later, after the fruit has settled.
                    var rigids = Towl.Find("父节点").GetComponentsInChildren<Rigidbody>();

                    Time.AddTimeout(this, () =>
                    {
                        for (int i = 0; i < rigids.Length; i++)
                        {
                            Object.Destroy(rigids[i]);
                        }
                    }, 1f, true);




                    _eatFoodAni.PlayName("餐厅_宝宝_小开心1", 0.1f);


                    Table.GOPMove("案板撤出位置").OnComplete(() =>
                    {

                        // The bowl's collider is turned off before it moves to the display spot
                        // and the camera moves to the feeding shot.
                        Towl.Find("MESHCOLLIDER/collider").gameObject.SetActive(false);

                        _careBabyEat.MAINCAM.transform.GOPMove("沙拉-喂食镜头");

                        Towl.GOPMove("成品展示位置").OnComplete(() =>
                        {

                            Milk.gameObject.SetActive(true);

                            // The pour sound is due after 0.6 s. Time.Remove drops it if the milk
                            // reaches the camera first; otherwise it has already played.
                            var timeHandler = Time.AddTimeout(this, () =>
                            {

                                AudioManager.Ins.PlaySound("YX1902081", AudioPlayMode.EffectLong);

                            }, 0.6f, true);

                            Milk.GOPMove("道具相机前位置").OnComplete(() =>
                            {

                                Time.Remove(timeHandler);

                                CurrentSaladType = MakeSaLadType.加酸奶开始;
                            });
                        });
                    });

                    break;
                case MakeSaLadType.加酸奶开始:

                    // Starts the pour. The yogurt layer itself grows in Update while this state is
                    // current.
                    _milkPour.Init(0);

                    break;
                case MakeSaLadType.加酸奶结束:

                    Milk.gameObject.SetActive(false);
                    // The lid is shown and drops to local height 0 over 0.3 s. When it lands, the
                    // loose fruit under 父节点 is hidden and shaking begins.
                    Towl.Find("碗盖").gameObject.SetActive(true);
                    AudioManager.Ins.PlaySound("YX1902025", AudioPlayMode.EffectLong);

                    Towl.Find("碗盖").DOLocalMoveY(0, 0.3f).OnStart(() =>
                     {
                         Towl.Find("碗盖").gameObject.SetLayer(GameLayer.道具);//改变父节点的layer 会导致里面的渲染节点的layer全部改变 这里强行改回默认layer
                     }).OnComplete(() =>
                     {
                         Towl.Find("父节点").gameObject.SetActive(false);
                         Towl.Find("碗盖").gameObject.SetLayer(GameLayer.Default);
                         CurrentSaladType = MakeSaLadType.摇晃沙拉开始;
                     });
                    break;
                case MakeSaLadType.摇晃沙拉开始:
                    // The bowl shadow stays hidden while shaking and returns once the finished
                    // bowl is back in place.
                    TowlShadow.SetActive(false);
                    _shakeFruitTowl.enabled = true;
                    _shakeFruitTowl.Init();
                    break;
                case MakeSaLadType.摇晃沙拉结束:

                    // Shows the finished look: the completed yogurt material and the 成品 node.
                    _milkMeshRenderer.material = _shakeOverMat;
                    Towl.Find("成品").gameObject.SetActive(true);

                    Towl.GOPMove("成品展示位置", 0.5f).OnComplete(() =>
                    {
                        TowlShadow.SetActive(true);

                        AudioManager.Ins.PlaySound("YX1902019", AudioPlayMode.EffectLong);

                        // The lid rises to world height 1 over one second and is then hidden,
                        // before the voice and display effect play.
                        Towl.Find("碗盖").DOMoveY(1, 1f).OnComplete(() =>
                        {
                            Towl.Find("碗盖").gameObject.SetActive(false);

                            AudioManager.Ins.PlayVoice("vYX1902009", AudioPlayMode.VoiceOver);
                            //添加特效
                            GameObject go = Towl.Find("食物展示特效").gameObject;
                            go.SetLayer(GameLayer.道具);
                            go.SetActive(true);

                            AudioManager.Ins.PlaySound("YX1902027", AudioPlayMode.EffectLong);



                            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                            {
                                // One second after the effect appears, moves to the next enum
                                // value; the stage order expects 喂食开始.
                                CurrentSaladType += 1;
                            }, 1);




                        });
                    });







                    break;
                case MakeSaLadType.喂食开始:
                    // Feeding is handed to DragToFeed, which was configured in OnAwake.
                    _dragToFeed.enabled = true;
                    _dragToFeed.Init();


                    break;


                case MakeSaLadType.喂食结束:

                    // The ending runs as a coroutine on the MyCoroutine singleton, not on this
                    // component.
                    MonoSingleton<MyCoroutine>.Ins.StartCoroutine(PlayEndAnimation());

                    break;
                case MakeSaLadType.结束:


                    // Reports completion and module time to the analytics services once the stage
                    // has ended.
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "做饭喂食场景", "做水果沙拉", "私有统计-模块完成数");
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");

                    Global.CollectSendUA("JOJO013", "做饭喂食场景做水果沙拉完成数");

                    break;

            }

        }


        /// <summary>
        /// Reads the scene that follows 喂食 and sets EatOver to 1 for 洗澡 or 2 for 玩玩具; any other
        /// name leaves it unchanged. It then queues EatOverAction and plays the happy animation.
        /// After WaitTime seconds it sets 结束, whether or not EatOverAction has finished.
        /// </summary>
        private System.Collections.IEnumerator PlayEndAnimation()
        {
            //JOJO开心动画

            var nextScene = SSingleton<Global>.Ins.GetNextScene("喂食");
            // Captured by EatOverAction and filled in there, just before they are used.
            string key = string.Empty;
            string curSceneName = "做饭喂食场景";
            string elementName = string.Empty;
            //设置JOJO变脏  
            switch (nextScene)
            {

                //JOJO变脏
                case "洗澡":

                    _eatFoodAni.EatOver = 1;
                    break;

                //JOJO没有变化
                case "玩玩具":
                    _eatFoodAni.EatOver = 2;

                    break;
            }
            // The existing comment explains why CurStateOver is set before the end action and
            // happy animation.
            _eatFoodAni.CurStateOver = true;//防止打断喂食过程
            // Picks the final voice key and floating-UI element for the next scene. For any other
            // scene name, key stays empty and PlayVoiceEnd logs an error.
            _eatFoodAni.EatOverAction = () =>
            {
                switch (nextScene)
                {

                    //JOJO变脏
                    case "洗澡":

                        key = "vYX1902016";
                        elementName = "喷头浮想UI";
                        break;

                    //JOJO没有变化
                    case "玩玩具":

                        key = "vYX1902017";
                        elementName = "玩具浮想UI";
                        break;
                }

                PlayJOJOAni(nextScene, () =>
                {
                    PlayVoiceEnd(key, nextScene, curSceneName, elementName);
                });
            };
            _eatFoodAni.PlayHappy();





            yield return new WaitForSeconds(_eatFoodAni.WaitTime);

            CurrentSaladType = MakeSaLadType.结束;
        }

        /// <summary>
        /// Plays the talking animation and stops the idle sound, then plays the scene-specific
        /// voice and calls complete when it ends. For a scene name other than the two handled,
        /// complete is never invoked.
        /// </summary>
        private void PlayJOJOAni(string nextScene, Action complete)
        {

            _eatFoodAni.PlayName("餐厅_宝宝_说话", 0.1f);
            _eatFoodAni.StopBabyIdleSound();
            switch (nextScene)
            {
                //JOJO变脏
                case "洗澡":
                    Global.PlayVoice("vYX1901009", () =>
                    {
                        complete?.Invoke();
                    });
                    break;

                //JOJO没有变化
                case "玩玩具":

                    Global.PlayVoice("vYX1901008", () =>
                    {
                        complete?.Invoke();
                    });
                    break;
            }

        }

        /// <summary>
        /// Logs an error on an empty key but still tries to play it. When the voice ends, it shows
        /// the next scene, passing 沙拉, a 3-second value, the current scene name and the UI element,
        /// then plays that scene's sound.
        /// </summary>
        private void PlayVoiceEnd(string key, string nextScene, string curSceneName, string elementName)
        {
            if (key == string.Empty)
            {
                DebugBuild.LogError("沙拉音频key不存在!");
            }
            Global.PlayVoice(key, () =>
            {

                SSingleton<Global>.Ins.ShowNextScene(Entity.ParentScene, nextScene, "沙拉", 3f, curSceneName, elementName);
                switch (nextScene)
                {

                    //JOJO变脏
                    case "洗澡":
                        AudioManager.Ins.PlaySound("YX1902097", AudioPlayMode.EffectLong);
                        break;

                    //JOJO没有变化
                    case "玩玩具":
                        AudioManager.Ins.PlaySound("YX1905030", AudioPlayMode.EffectLong);
                        break;
                }
            });
        }

    }




}
