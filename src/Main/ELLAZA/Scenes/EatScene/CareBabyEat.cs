/*
 * Runs the cooking-and-feeding scene. On awake it registers itself in the shared EatCommon
 * registry, looks up the main camera and four dish roots from MainData, and wraps each root in a
 * child entity that carries its dish component. Init picks a food type and, after an intro voice,
 * sets CurrentMake. Each change of CurrentMake runs OnChangeState, which hides every dish root and
 * then stages the chosen dish with analytics, voices, a timed camera move and the component's
 * StartState. The two finished states chain on to a second dish taken from GetFoodType2.
 */
using UnityEngine;
using DG.Tweening;
using Talmenix.Uno;
using Talmenix.CodingTools;
using static Main.ELLAZA.Scenes.Global;
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.EatScene
{
    /// <summary>
    /// 喂宝宝吃饭场景
    /// </summary>
    public class CareBabyEat: CommonSComp
    {
        public readonly float AddTime = 2.2f;
        /// <summary>
        /// Each dish has a public child entity paired with a private component added to it;
        /// OnChangeState calls StartState on the component.
        /// </summary>
        public SEntity MakeEggSoup;
        MakeEggSoup _makeEggSoup;
        public SEntity MakeRicePaste;
        MakeRicePaste _makeRicePaste;
        public SEntity MakeFruitJuice;
        MakeFruitJuice _makeFruitJuice;
        public SEntity MakeSaLad;
        MakeSaLad _makeSaLad;

        public Camera MAINCAM;//主摄像机

        public GameObject RicePaste;//米糊
        public GameObject EggSoup;//鸡蛋羹
        public GameObject Salad;//色拉
        public GameObject FruitJuice;//果汁

        public bool IsAdding;

        public float WaitTime = 1.5f;
        /// <summary>
        /// Backing field, written only through the CurrentMake setter so that every real change
        /// runs OnChangeState.
        /// </summary>
        private NowMakeType _currentMake;
        public NowMakeType CurrentMake
        {
            get { return _currentMake; }
            set
            {
                // Assigning the current value again does nothing, so a dish that is already
                // running is not restarted.
                if (_currentMake != value)
                {
                    _currentMake = value;
                    OnChangeState();
                }
            }
        }
        EatFoodAni _eatFoodAni;

        protected override void OnAwake(params object[] args)
        {
            // Registers this instance in the shared registry before InitModel, InitUI and the dish
            // components below run.
            SSingleton<EatCommon>.Ins.CareBabyEat = this;

            var data = SSingleton<EatCommon>.Ins.MainData;
            // The camera and dish roots are looked up by name in MainData, so these names must
            // match the scene data; CloseAll and OnChangeState use the roots directly.
            MAINCAM = data.GetCamera("喂食主相机");//主摄像机

            RicePaste = data.GetGameObject("制作米糊");//米糊
            EggSoup = data.GetGameObject("制作鸡蛋羹");//鸡蛋羹
            Salad = data.GetGameObject("制作水果沙拉");//色拉
            FruitJuice = data.GetGameObject("制作果汁");//果汁

            // The parent scene must be an EatScene, otherwise scene is null and the next call
            // throws; its model and UI are initialised before the dish entities are built.
            var scene = Entity.ParentScene as EatScene;
            scene.InitModel();
            scene.InitUI();

            // Each dish gets a child entity bound to its root object, with update enabled, before
            // its component is added.
            MakeEggSoup = Entity.AddChild("制作鸡蛋羹");
            MakeEggSoup.UnityObject = EggSoup;
            MakeEggSoup.EnableUpdate();
            _makeEggSoup = MakeEggSoup.AddComp<MakeEggSoup>();
            MakeRicePaste = Entity.AddChild("制作米糊");
            MakeRicePaste.UnityObject = RicePaste;
            MakeRicePaste.EnableUpdate();
            _makeRicePaste = MakeRicePaste.AddComp<MakeRicePaste>();
            MakeFruitJuice = Entity.AddChild("制作果汁");
            MakeFruitJuice.UnityObject = FruitJuice;
            MakeFruitJuice.EnableUpdate();
            _makeFruitJuice = MakeFruitJuice.AddComp<MakeFruitJuice>();
            MakeSaLad = Entity.AddChild("制作水果沙拉");
            MakeSaLad.UnityObject = Salad;
            MakeSaLad.EnableUpdate();
            _makeSaLad = MakeSaLad.AddComp<MakeSaLad>();

            // Read from the registry here, so EatFoodAni must already be set there; OnChangeState
            // uses it for the baby's talking animation.
            _eatFoodAni = SSingleton<EatCommon>.Ins.EatFoodAni;

            Init();
        }

        void Init()
        {
            EnableUpdate();
            MonoSingleton<AudioManager>.Ins.PlayBgm("bgm1", AudioPlayMode.CancelOld, true);
            // A food type left in Global wins; if it is FoodType.Null, GetFoodType1 supplies one.
            FoodType foodType = SSingleton<Global>.Ins.FoodType;
            if (foodType == FoodType.Null)
                foodType = SSingleton<Global>.Ins.GetFoodType1();
            // CurrentMake is set only when the intro voice finishes, so no dish is shown until
            // then.
            PlayVoice("vYX1902018", () =>
            {
                CurrentMake = GetMakeType(foodType);
            });
            // Cleared at once; the callback above uses the local copy, so the stored value is
            // consumed a single time.
            SSingleton<Global>.Ins.FoodType = FoodType.Null;
        }

        NowMakeType GetMakeType(FoodType foodType)
        {
            // Maps each of the four FoodType dishes to the NowMakeType of the same name. Any other
            // value, including Null, leaves 无 and logs an error; assigning 无 to CurrentMake only
            // hides all roots, since OnChangeState has no case for it.
            NowMakeType result = NowMakeType.无;
            switch (foodType)
            {
                case FoodType.鸡蛋羹:
                    result = NowMakeType.鸡蛋羹;
                    break;
                case FoodType.米糊:
                    result = NowMakeType.米糊;
                    break;
                case FoodType.水果沙拉:
                    result = NowMakeType.水果沙拉;
                    break;
                case FoodType.果汁:
                    result = NowMakeType.果汁;
                    break;
            }
            if (result == NowMakeType.无)
                DebugBuild.LogError("获取当前制作食物类型错误！");
            return result;
        }

        /// <summary>
        /// 切换状态
        /// </summary>
        void OnChangeState()
        {
            // Hides every dish root first so only the dish chosen below becomes visible.
            CloseAll();
            switch (CurrentMake)
            {
                case NowMakeType.鸡蛋羹:
                    // Each dish case sends the same pair of entry and duration events, differing
                    // only in the dish name, then sets LinkName and sends a per-dish UA event.
                    CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "做饭喂食场景", "做鸡蛋羹", "私有统计-模块进入数");
                    CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "做饭喂食场景", "做鸡蛋羹", "私有统计-模块时长");
                    SSingleton<Global>.Ins.LinkName = "鸡蛋羹";
                    Global.CollectSendUA("JOJO009", "做饭喂食场景做鸡蛋羹进入数");
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902020", AudioPlayMode.WithOthers);
                    _eatFoodAni.PlayName("餐厅_宝宝_说话");
                    _eatFoodAni.StopBabyIdleSound();
                    // Egg soup timing: after 0.5 s the camera tweens to its start pose over 4.99 s
                    // and StartState gets the same 4.99 s; the nested timer plays the next voice
                    // 1.62 s later, which is 2.12 s after the switch.
                    Time.AddTimeout(this, () =>
                    {
                        Time.AddTimeout(this, () =>
                        {
                            MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902003", AudioPlayMode.CancelCurrent);
                        }, 1.62f);
                        MAINCAM.transform.GOPMove("鸡蛋羹-初始镜头", 4.99f, Ease.Unset);
                        _makeEggSoup.StartState(4.99f);
                        EggSoup.SetActive(true);
                    }, 0.5f);
                    break;
                case NowMakeType.米糊:
                    CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "做饭喂食场景", "做米糊", "私有统计-模块进入数");
                    CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "做饭喂食场景", "做米糊", "私有统计-模块时长");
                    SSingleton<Global>.Ins.LinkName = "米糊";
                    Global.CollectSendUA("JOJO006", "做饭喂食场景做米糊进入数");
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902019", AudioPlayMode.WithOthers);
                    _eatFoodAni.PlayName("餐厅_宝宝_说话");
                    _eatFoodAni.StopBabyIdleSound();
                    // Same pattern as egg soup: a 0.5 s delay, a 5.52 s camera move and
                    // StartState, and the second voice at 0.5 + 2.03 = 2.53 s.
                    Time.AddTimeout(this, () =>
                    {
                        Time.AddTimeout(this, () =>
                        {
                            MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902001", AudioPlayMode.CancelCurrent);
                        }, 2.03f);
                        MAINCAM.transform.GOPMove("米糊-初始镜头", 5.52f, Ease.Unset);
                        _makeRicePaste.StartState(5.52f);
                        RicePaste.SetActive(true);
                    }, 0.5f);
                    break;
                case NowMakeType.水果沙拉:
                    CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "做饭喂食场景", "做水果沙拉", "私有统计-模块进入数");
                    CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "做饭喂食场景", "做水果沙拉", "私有统计-模块时长");
                    SSingleton<Global>.Ins.LinkName = "水果沙拉";
                    Global.CollectSendUA("JOJO012", "做饭喂食场景做水果沙拉进入数");
                    // The target pose is read now, before the delay. The variable is declared in
                    // this case but is scoped to the whole switch, so the juice case reuses it.
                    LocalTransformInfo.Information cameraInfo = MAINCAM.transform.GetLocalTransformInformation("沙拉-初始镜头");
                    // After 1 s, three sounds are destroyed and a fourth is muted if it exists,
                    // then the intro voice plays. Only when that voice ends does the camera move
                    // linearly over WaitTime (1.5 s by default), with StartState given the same
                    // duration.
                    Time.AddTimeout(this, () =>
                    {
                        _eatFoodAni.PlayName("餐厅_宝宝_说话");
                        _eatFoodAni.StopBabyIdleSound();
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902098");
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902040");
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902057");
                        AudioData audioData = MonoSingleton<AudioManager>.Ins.GetAudio("YX1902041");
                        if (audioData != null)
                        {
                            audioData.Mute = true;
                        }
                        Global.PlayVoice("vYX1902022", () =>
                        {
                            MAINCAM.transform.DOLocalMove(cameraInfo.localPosition, WaitTime).SetEase(Ease.Linear);
                            MAINCAM.transform.DOLocalRotate(cameraInfo.localEulerAngles, WaitTime).SetEase(Ease.Linear);
                            MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902008", AudioPlayMode.CancelCurrent);
                            _makeSaLad.StartState(WaitTime);
                            Salad.SetActive(true);
                        });
                    }, 1);
                    break;
                case NowMakeType.果汁:
                    CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "做饭喂食场景", "做果汁", "私有统计-模块进入数");
                    CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "做饭喂食场景", "做果汁", "私有统计-模块时长");
                    SSingleton<Global>.Ins.LinkName = "果汁";
                    Global.CollectSendUA("JOJO015", "做饭喂食场景做果汁进入数");
                    // Reuses the variable declared in the salad case; juice follows the same 1 s
                    // delay, sound cleanup and voice-then-move sequence with WaitTime.
                    cameraInfo = MAINCAM.transform.GetLocalTransformInformation("果汁-初始镜头");
                    Time.AddTimeout(this, () =>
                    {
                        _eatFoodAni.PlayName("餐厅_宝宝_说话");
                        _eatFoodAni.StopBabyIdleSound();
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902098");
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902040");
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902057");
                        AudioData audioData = MonoSingleton<AudioManager>.Ins.GetAudio("YX1902041");
                        if (audioData != null)
                        {
                            audioData.Mute = true;
                        }
                        Global.PlayVoice("vYX1902021", () =>
                        {
                            MAINCAM.transform.DOLocalMove(cameraInfo.localPosition, WaitTime).SetEase(Ease.Linear);
                            MAINCAM.transform.DOLocalRotate(cameraInfo.localEulerAngles, WaitTime).SetEase(Ease.Linear);
                            MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1902006", AudioPlayMode.CancelCurrent);
                            _makeFruitJuice.StartState(WaitTime);
                            FruitJuice.SetActive(true);
                        });
                    }, 1);
                    break;
                case NowMakeType.鸡蛋羹结束:
                    // A finished first dish moves on to the dish from GetFoodType2. This
                    // assignment runs OnChangeState again from inside itself, so CloseAll and the
                    // new dish's staging happen before this call returns.
                    CurrentMake = GetMakeType(SSingleton<Global>.Ins.GetFoodType2());
                    break;
                case NowMakeType.米糊结束:
                    CurrentMake = GetMakeType(SSingleton<Global>.Ins.GetFoodType2());
                    break;
            }
        }

        /// <summary>
        /// Deactivates all four dish roots; called at the start of every state change.
        /// </summary>
        void CloseAll()
        {
            RicePaste.SetActive(false);
            EggSoup.SetActive(false);
            Salad.SetActive(false);
            FruitJuice.SetActive(false);
        }
    }
}
