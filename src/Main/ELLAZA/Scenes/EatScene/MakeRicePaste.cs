/*
 * Runs the rice-paste making step of the eating scene as a state machine keyed by
 * MakeRicePasteType. Assigning CurrentRicePasteType calls OnChangeState, which shows props, plays
 * sounds, tweens objects and the camera, and then either moves to the next state itself or starts
 * an interaction component (Pour, AutoPour, ClickCheck, DragToFeed or the fan) and leaves the next
 * state to be set elsewhere. Update plays the continuous parts, such as water rising, rice
 * filling, blending and serving, but only while the shared CareBabyEat.IsAdding flag is set, and
 * it times them with CareBabyEat.AddTime. OnAwake must run before StartState, because Init relies
 * on the transforms and components that OnAwake wires up.
 */
using Talmenix.CodingTools;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talmenix.Uno;

namespace Main.ELLAZA.Scenes.EatScene
{
    //做米糊
    public class MakeRicePaste : CommonSComp
    {
        /// <summary>
        /// Shared scene controller from EatCommon; this class reads its IsAdding flag, AddTime
        /// duration and MAINCAM camera, and writes CurrentMake when the sequence finishes.
        /// </summary>
        private CareBabyEat _careBabyEat;
        private EatFoodAni _eatFoodAni;

        private SEntity _soybeanMilkMachineEntity;
        private Pour _soybeanMilkMachinePour;

        private SEntity _riceNoodlesEntity;
        private Pour _riceNoodlesPour;

        private SEntity _redBeanBowlEntity;
        private AutoPour _redBeanBowlAutoPour;

        private SEntity _kettleEntity;
        private Pour _kettlePour;

        private SEntity _ricePasteBowlEntity;
        private DragToFeed _dragToFeed;

        private Transform _clickCheckTran;
        private SEntity _clickCheckEntity;
        private ClickCheck _clickCheck;

        public EatFoodFan _fan;

        public Splash _splash;

        /// <summary>
        /// Instanced material of the water effect inside the machine, cached in Init; Update and
        /// OnChangeState use it, so it is null until Init has run.
        /// </summary>
        private Material Towl_WaterMat;

        private MakeRicePasteType _currentRicePasteType;

        /// <summary>
        /// Step of the making sequence; writing it is how every transition is triggered.
        /// </summary>
        public MakeRicePasteType CurrentRicePasteType
        {
            get { return _currentRicePasteType; }
            set
            {
                // OnChangeState fires only when the value actually changes, so assigning the
                // current state again does nothing.
                if (_currentRicePasteType != value)
                {
                    _currentRicePasteType = value;
                    OnChangeState();
                }
            }
        }

        /// <summary>
        /// Blending progress from 0 to 1, advanced only in the 豆浆机按钮按下 state and capped at 1.
        /// </summary>
        private float mixProgress = 0;

        /// <summary>
        /// Registers this instance in the EatCommon singleton, resolves the scene props from
        /// SceneDataArray, and gives each interactive prop its own child entity with the component
        /// that handles its interaction.
        /// </summary>
        protected override void OnAwake(object[] args)
        {
            SSingleton<EatCommon>.Ins.MakeRicePaste = this;
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _eatFoodAni = SSingleton<EatCommon>.Ins.EatFoodAni;
            SceneDataArray sceneDataArray = Entity.UnityObject.GetComponent<SceneDataArray>();

            // Each lookup takes the first entry returned for a group and key pair; these fill the
            // public transform fields declared further down.
            DOUJIANGJI = sceneDataArray.GetTransform("制作米糊", "豆浆机")[0];
            Towl_Water = sceneDataArray.GetTransform("制作米糊", "豆浆机内水特效")[0];
            MI = sceneDataArray.GetTransform("制作米糊", "米粉")[0];
            MIFENDUI = sceneDataArray.GetTransform("制作米糊", "米粉堆")[0];
            HONGDOU = sceneDataArray.GetTransform("制作米糊", "红豆碗")[0];
            SHUIHU = sceneDataArray.GetTransform("制作米糊", "水壶")[0];
            DOUJIANGWAN = sceneDataArray.GetTransform("制作米糊", "盛米糊碗")[0];
            MIHUCONTENT = sceneDataArray.GetTransform("制作米糊", "米糊")[0];

            _fan = SSingleton<EatCommon>.Ins.EatFoodFan;

            // Each prop child entity is bound to the prop's GameObject, and EnableUpdate is called
            // so its Pour component is ticked.
            _soybeanMilkMachineEntity = Entity.AddChild("豆浆机");
            _soybeanMilkMachineEntity.UnityObject = DOUJIANGJI.gameObject;
            _soybeanMilkMachineEntity.EnableUpdate();
            _soybeanMilkMachinePour = _soybeanMilkMachineEntity.AddComp<Pour>();
            _soybeanMilkMachinePour.SetTargetAndEffect(sceneDataArray.GetGameObject("豆浆机", "目标")[0], sceneDataArray.GetGameObject("豆浆机", "倒的特效")[0]);
            // When the lid-closing clip ends, AnimationEvent is called with "盖子盖下", which plays
            // the squash-and-bounce on the machine.
            DOUJIANGJI.gameObject.GetComponent<Animator>().AddAnimationEndEvent("餐厅_豆浆机_3关上盖子",AnimationEvent, "盖子盖下");
            _splash = _soybeanMilkMachineEntity.AddChild("汁飞溅").AddComp<Splash>();
            GameObject splashPrefab = sceneDataArray.GetGameObject("Splash", "Prefab")[0];
            Color color = sceneDataArray.GetColor("Splash", "Color")[0];
            Texture[] textures = sceneDataArray.GetTexture("Splash", "TextureList");
            _splash.InitObject(splashPrefab, color, new List<Texture>(textures));

            _riceNoodlesEntity = Entity.AddChild("米粉");
            _riceNoodlesEntity.UnityObject = MI.gameObject;
            _riceNoodlesEntity.EnableUpdate();
            _riceNoodlesPour = _riceNoodlesEntity.AddComp<Pour>();
            _riceNoodlesPour.SetTargetAndEffect(sceneDataArray.GetGameObject("米粉", "目标")[0], sceneDataArray.GetGameObject("米粉", "倒的特效")[0]);


            // The start-button entity does not call EnableUpdate, unlike the pouring props.
            _clickCheckTran = sceneDataArray.GetTransform("制作米糊", "启动按钮")[0];
            _clickCheckEntity = Entity.AddChild("启动按钮");
            _clickCheckEntity.UnityObject = _clickCheckTran.gameObject;
            _clickCheck = _clickCheckEntity.AddComp<ClickCheck>();

            _redBeanBowlEntity = Entity.AddChild("红豆碗");
            _redBeanBowlEntity.UnityObject = HONGDOU.gameObject;
            _redBeanBowlAutoPour = _redBeanBowlEntity.AddComp<AutoPour>();
            _redBeanBowlAutoPour.SetValue(.15f, .35f, 0, .15f);

            GameObject targetObj = sceneDataArray.GetGameObject("AutoPour", "目标")[0];
            Transform oldParent = sceneDataArray.GetTransform("AutoPour", "父节点的物体")[0];
            Transform newParent = sceneDataArray.GetTransform("AutoPour", "新的父节点")[0];
            // The target object and the two parents are handed to AutoPour for use during the
            // automatic red-bean pour.
            _redBeanBowlAutoPour.SetObject(targetObj, oldParent, newParent);

            _kettleEntity = Entity.AddChild("水壶");
            _kettleEntity.UnityObject = SHUIHU.gameObject;
            _kettleEntity.EnableUpdate();
            _kettlePour = _kettleEntity.AddComp<Pour>();
            _kettlePour.SetTargetAndEffect(sceneDataArray.GetGameObject("水壶", "目标")[0], sceneDataArray.GetGameObject("水壶", "倒的特效")[0]);

            _ricePasteBowlEntity = Entity.AddChild("盛米糊碗");
            _ricePasteBowlEntity.UnityObject = DOUJIANGWAN.gameObject;
            _dragToFeed = _ricePasteBowlEntity.AddComp<DragToFeed>();

            GameObject collisionArea = sceneDataArray.GetGameObject("盛米糊碗", "嘴巴碰撞区")[0];
            Transform dragObject = sceneDataArray.GetTransform("盛米糊碗", "拖动物体")[0];
            Transform bowlObject = sceneDataArray.GetTransform("盛米糊碗", "碗里食物状态")[0];
            GameObject placeCollisionArea = sceneDataArray.GetGameObject("盛米糊碗", "碗碰撞区")[0];
            // No source collider is supplied to DragToFeed.
            MeshCollider sourceCollider = null;
            AnimationCurve curve = sceneDataArray.GetAnimationCurve("盛米糊碗", "AnimationCurve")[0];
            _dragToFeed.InitObject(collisionArea, dragObject, bowlObject, placeCollisionArea, sourceCollider,curve);
            // Lets this component's own Update run each frame.
            EnableUpdate();
        }

        /// <summary>
        /// Delays the reset and the start of the sequence by duration seconds.
        /// </summary>
        public void StartState(float duration)
        {
            MyCoroutine.Ins.InvokeWaitForSeconds(Init, duration);
        }
        /// <summary>
        /// Resets the scene for a fresh run: it hides the props, shrinks the rice heap and the
        /// served paste to zero scale, resets the water material and the effects, and finally
        /// enters 初始化, which starts the sequence.
        /// </summary>
        private void Init()
        {
            DOUJIANGJI.gameObject.SetActive(false);
            MI.gameObject.SetActive(false);
            HONGDOU.gameObject.SetActive(false);
            SHUIHU.gameObject.SetActive(false);
            MIFENDUI.localScale = Vector3.zero;
            MIHUCONTENT.localScale = Vector3.zero;
            // Renderer.materials returns per-renderer instances, so these parameter changes affect
            // only this water mesh.
            Towl_WaterMat = Towl_Water.GetComponent<MeshRenderer>().materials[0];
            Towl_WaterMat.SetFloat("_high", 0);
            Towl_WaterMat.SetFloat("_amplitude", 0);
            // The colour (160, 227, 236) is the same start point that the blending lerp in Update
            // begins from.
            Towl_WaterMat.SetColor("_Color", new Color32(160, 227, 236, 211));
            _eatFoodAni.Init();
            // Kept disabled until the serving step turns it on.
            _soybeanMilkMachinePour.enabled = false;

            DOUJIANGJI.Find("豆浆机按钮特效").gameObject.SetActive(false);
            DOUJIANGJI.Find("搅拌完成特效").gameObject.SetActive(false);
            DOUJIANGJI.Find("豆浆机热气").gameObject.SetActive(false);
            DOUJIANGJI.Find("豆浆机按钮发光").gameObject.SetActive(false);
            DOUJIANGWAN.Find("食物展示特效").gameObject.SetActive(false);
            DOUJIANGWAN.Find("热气特效").gameObject.SetActive(false);

            CurrentRicePasteType = MakeRicePasteType.初始化;
        }

        public override void Update(float t)
        {
            // Every animated fill below is paused unless CareBabyEat has its adding window open.
            if (!_careBabyEat.IsAdding) return;
            switch (CurrentRicePasteType)
            {
                case MakeRicePasteType.加水开始:
                    {
                        // The water height rises linearly toward 0.07 over AddTime seconds; with
                        // AddTime 2 it grows 0.035 per second. It stops once it reaches 0.07, so
                        // the final frame can overshoot slightly.
                        float value = Towl_WaterMat.GetFloat("_high");
                        if (value >= 0.07)
                        {
                            return;
                        }
                        value += (0.07f / _careBabyEat.AddTime) * t;
                        Towl_WaterMat.SetFloat("_high", value);
                    }
                    break;
                case MakeRicePasteType.加米开始:
                    // The heap grows from zero at 1/AddTime per second on every axis, and
                    // ResizeFilling caps it at 1.
                    MIFENDUI.localScale += Vector3.one * (1.0f / _careBabyEat.AddTime) * t;
                    ResizeFilling(MIFENDUI);
                    break;
                case MakeRicePasteType.豆浆机按钮按下:
                    // Blending lasts AddTime*2 seconds, the same length as the IsAdding window
                    // opened by RicePastRotation; with AddTime 3, progress rises 1/6 per second.
                    mixProgress += (1f / (_careBabyEat.AddTime * 2)) * t;
                    if (mixProgress >= 1f)
                    {
                        mixProgress = 1f;
                        // At full progress the spinning contents are hidden, although the rotation
                        // line below still runs.
                        DOUJIANGJI.Find("父节点").gameObject.SetActive(false);
                    }
                    // Spins the contents at 800 degrees per second around Y.
                    DOUJIANGJI.Find("父节点").localEulerAngles += new Vector3(0, 800 * t, 0);
                    // The flour shrinks from scale 0.6 toward 0, and ResizeEmpty keeps each axis
                    // at 0.01 or more.
                    DOUJIANGJI.Find("父节点/面粉堆/面粉").localScale = Vector3.one * (1.0f - mixProgress) * 0.6f;
                    ResizeEmpty(DOUJIANGJI.Find("父节点/面粉堆/面粉"));
                    // The colour moves from (160, 227, 236) to (233, 64, 44); at progress 0.5, red
                    // is (160+233)/2 = 196.5, giving 196.5/255 ≈ 0.77.
                    float r = Mathf.Lerp(160, 233, mixProgress) / 255;
                    float g = Mathf.Lerp(227, 64, mixProgress) / 255;
                    float b = Mathf.Lerp(236, 44, mixProgress) / 255;
                    Towl_WaterMat.SetColor("_Color", new Color(r, g, b, 0.8f));
                    Towl_WaterMat.SetFloat("_Transition", 1.0f - mixProgress);
                    Towl_WaterMat.SetFloat("_amplitude", 0.002f);
                    // Steam appears once 70% is blended, which is 1.4×AddTime seconds into the
                    // window.
                    if (mixProgress >= 0.7f)
                    {
                        if (!DOUJIANGJI.Find("豆浆机热气").gameObject.activeInHierarchy)
                        {
                            DOUJIANGJI.Find("豆浆机热气").gameObject.SetActive(true);
                        }
                    }
                    break;
                case MakeRicePasteType.盛米糊开始:
                    {
                        // The served paste grows and rises by 0.027 per AddTime seconds until its
                        // local y reaches 0, after which its whole local position is snapped to
                        // zero.
                        MIHUCONTENT.localScale += Vector3.one * (1.0f / _careBabyEat.AddTime) * t;
                        if (MIHUCONTENT.localPosition.y < 0)
                        {
                            MIHUCONTENT.localPosition += Vector3.up * (0.027f / _careBabyEat.AddTime) * t;
                        }
                        else
                        {
                            MIHUCONTENT.localPosition = Vector3.zero;
                        }
                        ResizeFilling(MIHUCONTENT);
                        // The machine's level drains at 0.01/AddTime per second while above 0.055;
                        // from 0.07 that takes 1.5×AddTime seconds. Steam over the bowl is shown
                        // only during this drain.
                        float value = Towl_WaterMat.GetFloat("_high");
                        if (value > 0.055f)
                        {
                            if (!DOUJIANGWAN.Find("热气特效").gameObject.activeInHierarchy)
                            {
                                DOUJIANGWAN.Find("热气特效").gameObject.SetActive(true);
                            }
                            value -= (0.02f / (_careBabyEat.AddTime * 2)) * t;
                            Towl_WaterMat.SetFloat("_high", value);
                        }
                        else
                        {
                            // Below the threshold the level is written back unchanged, so the
                            // drain stops.
                            Towl_WaterMat.SetFloat("_high", value);
                            return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Caps each scale axis at 1 on its own, so a growing fill never exceeds full size.
        /// </summary>
        private void ResizeFilling(Transform filling)
        {
            if (filling.localScale.x > 1)
            {
                filling.localScale = new Vector3(1, filling.localScale.y, filling.localScale.z);
            }
            if (filling.localScale.y > 1)
            {
                filling.localScale = new Vector3(filling.localScale.x, 1, filling.localScale.z);
            }
            if (filling.localScale.z > 1)
            {
                filling.localScale = new Vector3(filling.localScale.x, filling.localScale.y, 1);
            }
        }

        /// <summary>
        /// Floors each scale axis at 0.01 so the shrinking flour never reaches zero scale.
        /// </summary>
        private void ResizeEmpty(Transform empty)
        {
            if (empty.localScale.x <= 0.01f)
            {
                empty.localScale = new Vector3(0.01f, empty.localScale.y, empty.localScale.z);
            }
            if (empty.localScale.y <= 0.01f)
            {
                empty.localScale = new Vector3(empty.localScale.x, 0.01f, empty.localScale.z);
            }
            if (empty.localScale.z <= 0.01f)
            {
                empty.localScale = new Vector3(empty.localScale.x, empty.localScale.y, 0.01f);
            }
        }

        /// <summary>
        /// Opens the IsAdding window 0.5 s after the button press and holds it for AddTime*2
        /// seconds, during which Update blends; it then closes the window and ends the machine run.
        /// </summary>
        private IEnumerator RicePastRotation()
        {
            yield return new WaitForSeconds(0.5f);
            _careBabyEat.IsAdding = true;
            yield return new WaitForSeconds(_careBabyEat.AddTime * 2);
            _careBabyEat.IsAdding = false;
            CurrentRicePasteType = MakeRicePasteType.豆浆机运行结束;
        }

        /// <summary>
        /// Assigned in OnAwake from the scene data, which overwrites anything set on these public
        /// fields before OnAwake runs.
        /// </summary>
        public Transform DOUJIANGJI;
        public Transform Towl_Water;
        public Transform MI;
        public Transform MIFENDUI;
        public Transform HONGDOU;
        public Transform SHUIHU;
        public Transform DOUJIANGWAN;
        public Transform MIHUCONTENT;

        /// <summary>
        /// Runs once for each state change. 加米结束, 加红豆结束, the tween and delay callbacks, and the fan
        /// and end coroutines advance the state themselves; the other states start an interaction
        /// and wait.
        /// </summary>
        private void OnChangeState()
        {
            switch (CurrentRicePasteType)
            {
                // The machine's collider stays off from here until 加红豆到达位置 turns it back on.
                case MakeRicePasteType.初始化:
                    Towl_WaterMat.SetFloat("_high", 0f);
                    DOUJIANGJI.gameObject.SetActive(true);
                    DOUJIANGJI.Find("MESHCOLLIDER").GetComponent<MeshCollider>().enabled = false;
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1902050", AudioPlayMode.SceneRes);
                    // Once the machine reaches the table it opens its lid and moves straight on to
                    // adding rice.
                    DOUJIANGJI.GOPMove("豆浆机桌上位置", 1).OnComplete(() =>
                    {
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902019", AudioPlayMode.SceneRes);
                        DOUJIANGJI.GetComponent<Animator>().SetBool("OPEN", true);
                        CurrentRicePasteType = MakeRicePasteType.加米开始;
                    });
                    break;
                case MakeRicePasteType.加米开始:
                    MI.gameObject.SetActive(true);
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1904010", AudioPlayMode.SceneRes);
                    // The rice pour starts only after the bag arrives in front of the camera; this
                    // state does not change the state itself.
                    MI.GOPSMove("道具相机前位置", 1).OnComplete(() =>
                    {
                        _riceNoodlesPour.Init();
                    });
                    break;
                case MakeRicePasteType.加米结束:
                    MI.gameObject.SetActive(false);
                    CurrentRicePasteType = MakeRicePasteType.加红豆开始;
                    break;
                case MakeRicePasteType.加红豆开始:
                    HONGDOU.gameObject.SetActive(true);
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1904010", AudioPlayMode.SceneRes);
                    // The red-bean bowl starts its automatic pour once it arrives in front of the
                    // camera.
                    HONGDOU.GOPMove("道具相机前位置", 1).OnComplete(() =>
                    {
                        _redBeanBowlAutoPour.Init();
                    });           
                    break;
                case MakeRicePasteType.加红豆到达位置:
                    // Turns back on the machine collider that 初始化 disabled, and also the collider
                    // on the flour heap.
                    DOUJIANGJI.Find("MESHCOLLIDER").GetComponent<MeshCollider>().enabled = true;
                    DOUJIANGJI.Find("父节点/面粉堆/面粉").GetComponent<MeshCollider>().enabled = true;
                    break;
                case MakeRicePasteType.加红豆结束:
                    HONGDOU.gameObject.SetActive(false);
                    CurrentRicePasteType = MakeRicePasteType.加水开始;
                    break;
                case MakeRicePasteType.加水开始:
                    SHUIHU.gameObject.SetActive(true);
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1904010", AudioPlayMode.SceneRes);
                    SHUIHU.GOPSMove("道具相机前位置", 1).OnComplete(() =>
                    {
                        _kettlePour.Init();
                    });
                    break;
                case MakeRicePasteType.加水结束:
                    SHUIHU.gameObject.SetActive(false);
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1902015", AudioPlayMode.SceneRes);
                    // Closing the lid also fires the squash in AnimationEvent when the clip ends;
                    // 0.36 s later the button starts listening.
                    DOUJIANGJI.GetComponent<Animator>().SetBool("CLOSE", true);
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        CurrentRicePasteType = MakeRicePasteType.豆浆机按钮开始监听;
                    }, 0.36f);
                    break;
                case MakeRicePasteType.豆浆机按钮开始监听:
                    // Only after the camera has moved to the blender does the button glow, the
                    // prompt sound repeat and ClickCheck start; pressing down stops the prompt
                    // sound.
                    _careBabyEat.MAINCAM.transform.GOPMove("米糊-靠近搅拌机", 1).OnComplete(() =>
                    {
                        DOUJIANGJI.Find("豆浆机按钮特效").gameObject.SetActive(true);
                        SSingleton<Global>.Ins.PlayTwiceSound("YX1902016", 3.44f);
                        _clickCheck.Init();
                        _clickCheck.DownAction = () =>
                        {
                            SSingleton<Global>.Ins.StopTwiceSound("YX1902016");
                        };
                    });
                    break;
                case MakeRicePasteType.豆浆机按钮按下:
                    // One second after the press, the splash effect and splash start, the water
                    // mesh is moved to the Default layer, and its _Intensity is tweened to 1.33
                    // over AddTime; the speed, sound and animation change at once.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        DOUJIANGJI.Find("红米糊飞溅特效").gameObject.SetActive(true);
                        _splash.Init();
                        Towl_Water.gameObject.SetLayer(GameLayer.Default);
                        Towl_WaterMat.DOFloat(1.33f, "_Intensity", _careBabyEat.AddTime);
                    }, 1);
                    Towl_WaterMat.SetFloat("_Speed", 80);
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1902018", AudioPlayMode.SceneRes);
                    DOUJIANGJI.Find("豆浆机按钮特效").gameObject.SetActive(false);
                    DOUJIANGJI.GetComponent<Animator>().SetBool("BTNCLICK", true);
                    DOUJIANGJI.Find("豆浆机按钮发光").gameObject.SetActive(true);
                    MyCoroutine.Ins.StartCoroutine(RicePastRotation());
                    break;
                case MakeRicePasteType.豆浆机运行结束:
                    // Stops the splash, returns _Speed from 80 to 1 and removes the blending
                    // sound. After 1 s the finished effect shows, 1 s later it hides, and the
                    // camera move's completion starts serving.
                    _splash.Stop();
                    DOUJIANGJI.Find("红米糊飞溅特效").gameObject.StopEffect(false);
                    Towl_WaterMat.SetFloat("_Speed", 1);
                    MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902018");
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1902019", AudioPlayMode.SceneRes);
                    DOUJIANGJI.GetComponent<Animator>().SetBool("MAKEOVER", true);
                    DOUJIANGJI.Find("豆浆机按钮发光").gameObject.SetActive(false);
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902011", AudioPlayMode.SceneRes);
                        DOUJIANGJI.Find("米糊完成效果").gameObject.SetActive(true);
                        MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                        {
                            DOUJIANGJI.Find("米糊完成效果").gameObject.SetActive(false);
                            _careBabyEat.MAINCAM.transform.GOPMove("米糊-添加米糊", 1).OnComplete(() =>
                            {
                                CurrentRicePasteType = MakeRicePasteType.盛米糊开始;
                            });
                        }, 1);
                    }, 1);
                    break;
                case MakeRicePasteType.盛米糊开始:
                    // The machine turns left for 0.5 s, its Pour is enabled, then it moves back
                    // for 0.5 s; only then does the bowl appear, the pour start and the bowl slide
                    // onto the table.
                    DOUJIANGJI.GOPMove("豆浆机左转", 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        _soybeanMilkMachinePour.enabled = true;
                        DOUJIANGJI.GOPMove("豆浆机后移", 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            DOUJIANGWAN.gameObject.SetActive(true);
                            _soybeanMilkMachinePour.Init();
                            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902067", AudioPlayMode.SceneRes);
                            DOUJIANGWAN.GOPMove("盛豆浆碗桌上位置", 1);
                        });
                    });
                    break;
                case MakeRicePasteType.盛米糊结束:
                    // The baby reacts while the bowl moves to the display position.
                    _eatFoodAni.PlayName("餐厅_宝宝_小开心1", 0.1f);
                    DOUJIANGWAN.GOPMove("成品展示位置", 1).OnComplete(() =>
                    {
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902011", AudioPlayMode.SceneRes);
                        DOUJIANGWAN.Find("食物展示特效").gameObject.SetActive(true);
                        MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                        {
                            DOUJIANGWAN.Find("食物展示特效").gameObject.SetActive(false);
                            // Moves to whichever member follows 盛米糊结束 in MakeRicePasteType, so
                            // this depends on the enum's declaration order.
                            CurrentRicePasteType++;
                        }, 1);
                    });
                    break;
                case MakeRicePasteType.风扇吹凉:
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902015", AudioPlayMode.AppRes);
                    _fan.Entity.UnityObject.SetActive(true);
                    // The fan cools the bowl; the first callback shows the display effect and
                    // sound, and the second moves to the next enum member.
                    _fan.Init("吹米糊位置",DOUJIANGWAN.Find("风扇吹凉目标"), () =>
                    {
                        DOUJIANGWAN.Find("食物展示特效").gameObject.SetActive(true);
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902011", AudioPlayMode.SceneRes);
                    }, () =>
                    {
                        CurrentRicePasteType++;
                    });
                    break;
                case MakeRicePasteType.胃食开始:
                    // The bowl and the camera move together, and dragging to feed is enabled only
                    // after the camera arrives.
                    DOUJIANGWAN.GOPMove("吃掉的位置", 1);
                    _careBabyEat.MAINCAM.transform.GOPMove("米糊-喂食镜头", 1).OnComplete(() =>
                        {
                            _dragToFeed.enabled = true;
                            _dragToFeed.Init();
                        });
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902002", AudioPlayMode.AppRes);
                    break;
                case MakeRicePasteType.胃食结束:
                    MyCoroutine.Ins.StartCoroutine(PlayEndAnimation());
                    break;
                case MakeRicePasteType.结束:
                    // Reports completion and duration statistics, then hands control back to
                    // CareBabyEat by marking the rice paste as finished.
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "做饭喂食场景", "做米糊", "私有统计-模块完成数");
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
                    Global.CollectSendUA("ELLAZA007", "做饭喂食场景做米糊完成数");
                    _careBabyEat.CurrentMake = NowMakeType.米糊结束;
                    break;
            }
        }

        /// <summary>
        /// Hides the bowl, marks the baby's current state as over, plays the happy animation, and
        /// enters 结束 after 2.7 s.
        /// </summary>
        private IEnumerator PlayEndAnimation()
        {
            DOUJIANGWAN.gameObject.SetActive(false);
            _eatFoodAni.CurStateOver = true;
            _eatFoodAni.PlayHappy();
            yield return new WaitForSeconds(2.7f);
            CurrentRicePasteType = MakeRicePasteType.结束;
        }

        /// <summary>
        /// Handles the animation-end event from the lid-closing clip.
        /// </summary>
        private void AnimationEvent(string param)
        {
            switch (param)
            {
                case "盖子盖下":
                    // Squashes the machine to (0.8, 0.65, 0.7) over 0.15 s, then bounces it back
                    // to a uniform 0.7 over 0.35 s.
                    DOUJIANGJI.DOScale(new Vector3(0.8f, 0.65f, 0.7f), 0.15f).OnComplete(() =>
                    {
                        DOUJIANGJI.DOScale(Vector3.one * 0.7f, 0.35f).SetEase(Ease.OutBounce);
                    });
                    break;
            }
        }
    }
}
