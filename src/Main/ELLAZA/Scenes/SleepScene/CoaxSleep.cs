/*
 * Runs the coax-to-sleep sequence as a step machine whose setter calls OnChangeStep on every real
 * change of step. OnAwake fetches scene objects from SceneData and wraps the bed, quilt and
 * night-light CD in child entities that carry a ShakeBed or DragXYNotify comp. Init then starts
 * the module statistics, hooks the baby's animation start events and sets the first step. Each
 * step moves on only after tween completions, timed delays or a drag reaching its target area: the
 * quilt drag leads to the 小夜灯 step, the CD drag unlocks a tap on the night light, and that tap's
 * timed chain ends in a dialog whose callback sets 完成 and reports back to SleepControl.
 */
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class CoaxSleep : CommonSComp
    {
        /// <summary>
        /// Public, but OnAwake overwrites it with the SleepCommon singleton's BabySleepUI, and it
        /// overwrites Cam and the other public scene references the same way, so values set in the
        /// Inspector are replaced.
        /// </summary>
        public BabySleepUI _babySleepUI;

        /// <summary>
        /// Taken from args[0] with as, so any other argument leaves it null, and the 完成 step and
        /// the night-light timeline then throw when they use it.
        /// </summary>
        private SleepControl _sleepControl;

        public Transform Bed;
        private SEntity _bedEntity;
        /// <summary>
        /// Rocks the bed: it gets three automatic swings once the quilt is on, then is driven by
        /// horizontal drags on the DownStar surface after the light is switched off.
        /// </summary>
        private ShakeBed _shakeBed;

        public Transform Quilt;
        private BoxCollider _quiltBoxCollider;
        private SEntity _quiltEntity;
        private DragXYNotify _quiltDragNotify;
        public Animator QuiltAni;
        
        public Transform NightLight;
        private Animator _nightLightAni;
        private BoxCollider _nightLightCollider;

        public Transform NightLightCD;
        private BoxCollider _nightLightCDCollider;
        private SEntity _nightLightCDEntity;
        private DragXYNotify _nightLightCDDragNotify;

        public Animator BabyAni;
        public Transform Baby;
        public Transform Cam;

        public GameObject Mask;

        public GameObject NightLightShadow;
        
        //舔被子区域
        private BoxCollider _quiltDragCollider;
        //光盘区域
        private BoxCollider _nightLightDragCollider;
        
        
        private CoaxSleepStep _currentCoaxSleepStep;
        /// <summary>
        /// The setter ignores the current value, so assigning the same step again does not replay
        /// its actions; a real change runs OnChangeStep synchronously, before the setter returns.
        /// </summary>
        public CoaxSleepStep CurrentCoaxSleepStep
        {
            get { return _currentCoaxSleepStep; }
            set
            {
                if (_currentCoaxSleepStep != value)
                {
                    _currentCoaxSleepStep = value;
                    OnChangeStep();
                }
            }
        }

        /// <summary>
        /// Resolves every scene reference up front; Init uses BabyAni from here, so it must be
        /// called after this method.
        /// </summary>
        protected override void OnAwake(object[] args)
        {
            _babySleepUI = SSingleton<SleepCommon>.Ins.BabySleepUI;
            _sleepControl = args[0] as SleepControl;
            Cam = SSingleton<SleepCommon>.Ins.MainCamera.transform;
            var data = gameObject.GetComponent<SceneData>();
            BabyAni = data.GetAnimator("通用", "人物动作");
            Baby = BabyAni.transform;

            Bed = data.GetTransform("通用", "床");
            // UnityObject is set after AddChild and before AddComp, so the comp is added to an
            // entity already bound to the bed object; the quilt and CD entities below follow the
            // same order.
            _bedEntity = Entity.AddChild("床");
            _bedEntity.UnityObject = Bed.gameObject;
            _shakeBed = _bedEntity.AddComp<ShakeBed>();

            Quilt = data.GetTransform("通用", "被子");
            _quiltBoxCollider = Quilt.GetComponent<BoxCollider>();
            QuiltAni = data.GetAnimator("通用", "被子动作");

            NightLight = data.GetTransform("通用", "小夜灯");
            _nightLightAni = NightLight.GetComponent<Animator>();
            _nightLightCollider = NightLight.GetComponent<BoxCollider>();

            NightLightCD = data.GetTransform("通用", "小夜灯CD");
            _nightLightCDCollider = NightLightCD.GetComponent<BoxCollider>();

            Mask = data.GetGameObject("通用", "遮罩");
            
            // Drag target areas: each is switched on only while its step waits for a drag, and
            // switched off again in the matching near callback.
            _quiltDragCollider = data.GetGameObject("碰撞", "被子拖拽区域").GetComponent<BoxCollider>();
            _nightLightDragCollider = data.GetGameObject("碰撞", "小夜灯拖拽区域").GetComponent<BoxCollider>();

            _quiltEntity = Entity.AddChild("被子");
            _quiltEntity.UnityObject = Quilt.gameObject;
            _quiltDragNotify = _quiltEntity.AddComp<DragXYNotify>();
            
            _nightLightCDEntity = Entity.AddChild("小夜灯CD");
            _nightLightCDEntity.UnityObject = NightLightCD.gameObject;
            _nightLightCDDragNotify = _nightLightCDEntity.AddComp<DragXYNotify>();

            NightLightShadow = data.GetGameObject("通用", "小夜灯影子");
        }

        /// <summary>
        /// The duration timer begun here is ended with the same id in the 完成 step, so the two calls
        /// must stay paired.
        /// </summary>
        public void Init()
        {
            Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "睡觉场景", "哄睡", "私有统计-模块进入数");
            Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "睡觉场景", "哄睡", "私有统计-模块时长");
            SSingleton<Global>.Ins.LinkName = "哄睡觉";
            Global.CollectSendUA("JOJO039", "睡觉场景哄睡进入数");
            
            // Each registration passes its clip name as the event parameter, so AnimationEvent can
            // switch on that string; these names must match the cases there.
            BabyAni.AddAnimationStartEvent("卧室_宝宝_待机躺", AnimationEvent, "卧室_宝宝_待机躺");
            BabyAni.AddAnimationStartEvent("卧室_宝宝_盖被躺待机", AnimationEvent, "卧室_宝宝_盖被躺待机");
            BabyAni.AddAnimationStartEvent("卧室_宝宝_坐转躺", AnimationEvent, "卧室_宝宝_坐转躺");
            
            CurrentCoaxSleepStep = CoaxSleepStep.初始化;
        }

        void OnChangeStep()
        {
            switch (_currentCoaxSleepStep)
            {
                // The camera's 1.5 s move gates progress. Its callback adds one to the step's
                // underlying enum value, which runs OnChangeStep for the new value at once inside
                // that callback. The two lines after it set the same state the 盖被子 case sets.
                case CoaxSleepStep.初始化:
                    Baby.GOPMove("睡觉" );
                    Cam.GOPMove("盖被子", 1.5f).OnComplete(() =>
                    {
                        CurrentCoaxSleepStep++;
                        BabyAni.SetBool("lieDown",true);
                        Quilt.gameObject.SetActive(true);
                    });
                    break;
                case CoaxSleepStep.盖被子:
                    BabyAni.SetBool("lieDown",true);
                    Quilt.gameObject.SetActive(true);
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1902067");
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1905010");
                    // The quilt's collider and drag handling come on only after it reaches the
                    // position in front of the camera, so it cannot be grabbed while it is still
                    // moving.
                    Quilt.GOPMove("被子相机前位置").OnComplete(() =>
                    {
                        _quiltBoxCollider.enabled = true;
                        _quiltDragNotify.InitSComp(_quiltDragCollider, 1.2f, false, BeiziNearNotify);
                        _quiltDragCollider.gameObject.SetActive(true);
                        _quiltDragNotify.Init();
                    });
                    break;
                case CoaxSleepStep.小夜灯:
                    NightLight.gameObject.SetActive(true);
                    // The light is activated at once but only brought forward after 1.5 s; the CD
                    // becomes draggable last, once both moves have finished.
                    MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                    {
                        Mask.SetActive(true);
                        NightLight.GOPMove("小夜灯相机前位置").OnComplete(() =>
                        {
                            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905012");
                            _nightLightAni.Play("卧室_小夜灯_打开");
                            NightLightCD.gameObject.SetActive(true);
                            NightLightCD.GOPMove("小夜灯CD相机前位置").OnComplete(() =>
                            {
                                _babySleepUI.Sleep_XiaoyedengTip();
                                _nightLightCDCollider.enabled = true;
                                _nightLightDragCollider.gameObject.SetActive(true);
                                _nightLightCDDragNotify.InitSComp(_nightLightDragCollider, 1.1f, false, XiaoYeDengCDNearNotify);
                                // Down hides the drag hint and Up shows it again, so the hint
                                // returns if the CD is released short of its target.
                                _nightLightCDDragNotify.DownNotify = XiaoYeDengCDDownNotify;
                                _nightLightCDDragNotify.UpNotify = XiaoYeDengCDUpNotify;
                                _nightLightCDDragNotify.Init(false);
                            });
                        });
                    },1.5f);
                    break;
                // Ends the duration timer started in Init, then hands control back by setting
                // SleepControl's current item.
                case CoaxSleepStep.完成:
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "睡觉场景", "哄睡", "私有统计-模块完成数");
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
                    Global.CollectSendUA("JOJO040", "睡觉场景哄睡完成数");

                    _sleepControl.CurrentSleepItem = NowSleepItem.完成;
                    break;
            }
        }

        /// <summary>
        /// Fires when the quilt is dragged onto its target area. NearNotify is cleared and the
        /// collider and area are disabled, so this runs once, and the draggable quilt is swapped
        /// for the animated one. ShakeBed gets three swings of 4 × Duration each, 5 s at the
        /// default 1.25 s, so the bed rocks for about 15 s from the 1.5 s timeout. The 小夜灯 step,
        /// set in that same timeout, brings the light forward 1.5 s later, while the bed is still
        /// rocking.
        /// </summary>
        void BeiziNearNotify()
        {
            // Stops the loop that AnimationEvent starts when the 卧室_宝宝_待机躺 clip begins; YX1905095,
            // started just below, is in turn stopped when the 盖被躺待机 clip begins.
            MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905093");
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905011");
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905095");
            _quiltBoxCollider.enabled = false;
            _quiltDragNotify.NearNotify = null;
            _quiltDragCollider.gameObject.SetActive(false);
            Quilt.gameObject.SetActive(false);
            BabyAni.Play("卧室_宝宝_盖被子");
            
            QuiltAni.gameObject.SetLayer(GameLayer.道具,true);
            QuiltAni.gameObject.SetActive(true);

            _shakeBed.InitShakeCount(3);
            Time.AddTimeout(this, () =>
            {
                QuiltAni.gameObject.SetLayer(GameLayer.Default,true);
            }, 0.5f);
            Time.AddTimeout(this, () =>
            {
                _shakeBed.ShakeRotBed();
                CurrentCoaxSleepStep = CoaxSleepStep.小夜灯;
            }, 1.5f);
        }

        void XiaoYeDengCDDownNotify()
        {
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902045", AudioPlayMode.Single);
            _babySleepUI.Sleep_XiaoyedengStopTip();
        }
        
        void XiaoYeDengCDUpNotify()
        {
            _babySleepUI.Sleep_XiaoyedengTip();
        }
        
        /// <summary>
        /// Fires when the CD reaches its drag area. The CD returns to scale 1 while flying to the
        /// light's 光盘的位置 child in 0.5 s, then to 吃掉光盘的位置 in 1 s, and is hidden. Only then do the
        /// button glow, the looping hint sound and the tap handler come on, so the light can be
        /// tapped about 1.5 s after the drop.
        /// </summary>
        void XiaoYeDengCDNearNotify()
        {
            _babySleepUI.Sleep_XiaoyedengStopTip();
            _nightLightCDCollider.enabled = false;
            _nightLightCDDragNotify.NearNotify = null;
            _nightLightDragCollider.gameObject.SetActive(false);
            NightLightCD.DOScale(1, 0.5f);
            NightLightCD.DOMove(NightLight.Find("光盘的位置").position, 0.5f).OnComplete(()=>
            {
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1905013");
                NightLightCD.gameObject.SetLayer(GameLayer.道具,true);
                NightLightCD.DOMove(NightLight.Find("吃掉光盘的位置").position, 1.0f).OnComplete(()=>
                {
                    NightLightCD.gameObject.SetActive(false);
                    NightLight.Find("按钮发光特效").gameObject.SetActive(true);
                    PlayButtonEffectVoice();
                    _nightLightCollider.enabled = true;
                    NightLight.OnDown(XiaoYeDengOpDownNotify);
                });
            });
        }
        

        /// <summary>
        /// Runs on the first tap of the light; its collider and the DownEvent are disabled at once,
        /// so later taps do nothing. From the tap, the chain waits 1 s before ToNightNoLight and
        /// the chair move, 2 s for that move, 2 s more to the sleepOver flags and 8.5 s more to the
        /// dialog, about 13.5 s in all. The dialog callback then waits 0.5 s before setting 完成.
        /// </summary>
        void XiaoYeDengOpDownNotify(DownEvent downEvent)
        {
            StopButtonEffectVoice();
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905019");
            _nightLightCollider.enabled = false;
            downEvent.enabled = false;
            BabyAni.SetBool("sleep", true);
            QuiltAni.SetBool("sleep", true);
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905099");
            _nightLightAni.CrossFade("卧室_小夜灯_关上",0.1f);
            NightLight.Find("按钮发光特效").gameObject.SetActive(false);
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905015");
            Mask.SetActive(false);
            NightLight.gameObject.SetLayer(GameLayer.Default,true);
            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
            {
                _sleepControl.ToNightNoLight();
                var info = NightLight.GetLocalTransformInformation("小夜灯椅子位置");
                NightLight.DOLocalMove(info.localPosition, 2.0f);
                // Position and rotation run in parallel for the same 2 s, so the completion is
                // hooked on the rotation tween alone.
                NightLight.DOLocalRotate(info.localEulerAngles, 2.0f).OnComplete(() =>
                {
                    NightLightShadow.SetActive(true);
                    // The DownStar surface returned by the UI also gets ShakeBed's drag handlers,
                    // so taps on it drop stars while horizontal swipes rock the bed.
                    DownStar downStar = _babySleepUI.Sleep_OpenDownStar();
                    _shakeBed.InitControlShakeBed(downStar);
                    Global.PlayLoopSound("YX1905016");
                    MonoSingleton<AudioManager>.Ins.DestroyAudio("bgm4");
                    MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1905011");
                    NightLight.Find("音符反馈特效").gameObject.SetLayer(GameLayer.道具, true);
                    NightLight.Find("音符反馈特效").gameObject.SetActive(true);
                    MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                    {
                        BabyAni.SetBool("sleepOver", true);
                        QuiltAni.SetBool("sleepOver", true);
                        BabyAni.transform.Find("睡觉的特效").gameObject.SetActive(true);
                        Global.PlayLoopSound("YX1905097");
                        MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                        {
                            SSingleton<Global>.Ins.AddDialogBoxScomp(Entity.ParentScene).ShowDialog(SSingleton<Global>.Ins.GetSleepOverVoice(),
                                SSingleton<Global>.Ins.GetSleepOverContent(), "欣慰", () =>
                                {
                                    MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                                    {
                                        CurrentCoaxSleepStep = CoaxSleepStep.完成;
                                    },0.5f);
                               });
                        }, 8.5f);
                    }, 2.0f);
                });
            },1.0f);
        }

        /// <summary>
        /// Pairs with StopButtonEffectVoice through the shared sound key; the stop runs when the
        /// light is tapped.
        /// </summary>
        void PlayButtonEffectVoice()
        {
            SSingleton<Global>.Ins.PlayTwiceSound("YX1905014",3.44f);
        }
        
        void StopButtonEffectVoice()
        {
            SSingleton<Global>.Ins.StopTwiceSound("YX1905014");
        }

        /// <summary>
        /// param is the clip name given at registration in Init. Each case swaps sounds for the
        /// baby's new pose: the YX1905093 loop started here is later stopped by BeiziNearNotify,
        /// and YX1905095, stopped here, comes from BeiziNearNotify.
        /// </summary>
        void AnimationEvent(string param)
        {
            switch (param)
            {
                case "卧室_宝宝_待机躺":
                    MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905001");
                    MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905028");
                    Global.PlayLoopSound("YX1905093");
                    break;
                case "卧室_宝宝_盖被躺待机":
                    MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1905095");
                    Global.PlayLoopSound("YX1905096");
                    break;
                case "卧室_宝宝_坐转躺":
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1905029");
                    break;
            }
        }
    }
}
