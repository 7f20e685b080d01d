/*
 * Runs the bath scene's opening: ShowerScene.Awake prepares ads, gravity, music and the back
 * button, then hands control to TakeOffDiaper, a singleton step machine. Assigning CurrentStep
 * runs OnChangeStep only when the value differs, and each gesture step stores an expected
 * direction plus the action to run. OnUpdate, fed by EightDirectionEvent, fires that action once
 * on a matching swipe. Blend-shape tweens advance the left, right and down steps, and TakeOut
 * swaps in a prop diaper and moves the camera. Dragging that diaper near the trash triggers
 * DiaperToTrash, and the 完成 step starts Shower with the same scene.
 */
using System;
using Talmenix.CodingTools;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Main.ELLAZA.Scenes.ShowerScene
{
    [SceneEntrance("洗澡")]
    public class ShowerScene : SScene
    {
        protected override void Awake()
        {
            // 业务-进入场景、场景加载完成

            Global.CollectSendAioloPagePath("洗澡场景", null);

            UNI.Ads.BannerADHide();
            Global.Ins.SetGravity();
            Global.Ins.HideAdvertising();
            
            AudioManager.Ins.PlayBgm("bgm3");
            
            // Passes this scene so TakeOffDiaper can add entities to it and later hand it on to
            // Shower.
            TakeOffDiaper.Ins.Start(this); // 脱尿布


            Global.Ins.AddBackButtonEvent(ILRSObjectRegistry.GetByID("返回"));
        }
    }

    // 脱纸尿裤
    public class TakeOffDiaper : SSingleton<TakeOffDiaper>
    {
        /// <summary>
        /// 无 is the default value of _currentStep, so the first assignment of 初始化 counts as a
        /// change and triggers OnChangeStep.
        /// </summary>
        public enum Step
        {
            无,
            初始化,
            左脱,
            右脱,
            下脱,
            拽出,
            丢垃圾桶,
            完成
        }

        private Transform _trash;
        private Transform _diaper;
        private SkinnedMeshRenderer _diaperSkinnedMeshRenderer;
        private Transform _mainCamera;
        private Action _gestureAction;
        private Animator _jojoAnimator;
        private Transform _arrowTip;
        private Coroutine _arrowTipCoroutine;
        private DragDiaper _dragDirtyDiaper;
        private Camera _propCamera;
        private ShowerScene _showerScene;

        private Step _currentStep;
        /// <summary>
        /// Holds the expected swipe as a single character, compared against the first character of
        /// the reported direction's name; while it is empty, OnUpdate accepts no gesture.
        /// </summary>
        private string _eightDirectionType = string.Empty;


        protected override void OnDispose()
        {
        }

        protected override void Awake()
        {
        }

        /// <summary>
        /// Starts a module timer that the 完成 step ends with the same identifier, and looks up scene
        /// objects by registry ID. It starts audio, schedules the first camera move, and sets up
        /// two floating ducks and three bubbles as entities of the given scene.
        /// </summary>
        public void Start(ShowerScene showerScene)
        {
            //小程序业务-进入场景
            Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "洗澡场景", "脱尿布", "私有统计-模块进入数");
            //小程序业务-计时（单位秒）开始
            Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "洗澡场景", "脱尿布", "私有统计-模块时长");
            SSingleton<Global>.Ins.LinkName = "脱尿布";

            Global.CollectSendUA("JOJO027", "洗澡场景脱尿布进入数");

            _showerScene = showerScene;


            _trash = ILRSObjectRegistry.GetByID("垃圾桶").transform;
            _diaper = ILRSObjectRegistry.GetByID("纸尿裤").transform;
            _diaperSkinnedMeshRenderer = ILRSObjectRegistry.GetByID("JOJO尿布").GetComponent<SkinnedMeshRenderer>();
            _mainCamera = ILRSObjectRegistry.GetByID("Main Camera (1)").transform;
            _jojoAnimator = ILRSObjectRegistry.GetByID("JOJO_NOani_0").GetComponent<Animator>();
            _arrowTip = ILRSObjectRegistry.GetByID("箭头提示").transform;
            _propCamera = ILRSObjectRegistry.GetByID("PropCamera").GetComponent<Camera>();

            ILRSObjectRegistry.GetByID("照顾JOJO-小毛巾").SetActive(false);
            // The arrow stays hidden until ShowArrowTip runs in the 左脱 step.
            _arrowTip.gameObject.SetActive(false);

            AudioManager.Ins.PlaySound("YX1904001",
                new AudioPlayOptions() { PlayMode = AudioPlayMode.SingleVoiceOverride, Loop = true });

            AudioManager.Ins.PlayVoice("vYX1904008", AudioPlayMode.SingleLater);

            // The camera glides for 4.34 s starting after 2.3 s, and 初始化 then waits 2.3 s more.
            // Gestures are therefore first accepted about 8.94 s after Start, even though OnUpdate
            // is subscribed at 2.3 s.
            MyCoroutine.Ins.InvokeWaitForSeconds(() =>
            {
                AudioManager.Ins.PlayVoice("vYX1904009");

                CameraMove("脱纸尿裤视角", 4.34f,
                    () => { CurrentStep = Step.初始化; });


                EightDirectionEvent.Ins.OnUpdate(OnUpdate);
            }, 2.3f);


            SceneData sceneData = ILRSObjectRegistry.GetByID("沐浴").GetComponent<SceneData>();

            // One sinking curve is shared by both ducks, while each duck gets its own floating
            // offsets.
            AnimationCurve animationCurve = sceneData.GetAnimationCurve("鸭子下沉");

            SEntity duck1 = _showerScene.AddEntity("鸭子1");
            duck1.UnityObject = sceneData.GetGameObject("鸭子1");
            DuckDown duckDown1 = duck1.AddComp<DuckDown>();
            ItemFloatingData itemFloatingData1 = new()
            {
                yMoveDis = 0.01f,
                yMoveRadion = 3f,
                zMoveDis = 0.02f,
                zMoveRadion = 2f
            };
            duckDown1.InitDuck(animationCurve, itemFloatingData1, 1, 0.009f);

            SEntity duck2 = _showerScene.AddEntity("鸭子2");
            duck2.UnityObject = sceneData.GetGameObject("鸭子2");
            DuckDown duckDown2 = duck2.AddComp<DuckDown>();
            ItemFloatingData itemFloatingData2 = new()
            {
                xMoveDis = 0.02f,
                xMoveRadion = 1f,
                yMoveDis = 0.01f,
                yMoveRadion = 3f,
                zMoveDis = 0.01f,
                zMoveRadion = 1f
            };
            duckDown2.InitDuck(animationCurve, itemFloatingData2, 1, 0.009f);


            // Slots 0 to 2 hold the entities 泡沫1, 泡沫3 and 泡沫4; the third takes a negative range
            // where the others take a positive one.
            ShowerBubble[] showerBubbles = new ShowerBubble[3];

            SEntity bubble1 = _showerScene.AddEntity("泡沫1");
            bubble1.UnityObject = sceneData.GetGameObject("泡沫1");
            showerBubbles[0] = bubble1.AddComp<ShowerBubble>();
            showerBubbles[0].InitShowerBubble(0.03f, 0.04f, 1.6f);


            SEntity bubble3 = _showerScene.AddEntity("泡沫3");
            bubble3.UnityObject = sceneData.GetGameObject("泡沫3");
            showerBubbles[1] = bubble3.AddComp<ShowerBubble>();
            showerBubbles[1].InitShowerBubble(0.03f, 0.04f, 1.6f);

            SEntity bubble4 = _showerScene.AddEntity("泡沫4");
            bubble4.UnityObject = sceneData.GetGameObject("泡沫4");
            showerBubbles[2] = bubble4.AddComp<ShowerBubble>();
            showerBubbles[2].InitShowerBubble(-0.04f, -0.03f, 1.6f);
        }


        /// <summary>
        /// The setter ignores reassignment of the current value, so OnChangeStep runs once per
        /// actual transition.
        /// </summary>
        public Step CurrentStep
        {
            get => _currentStep;
            set
            {
                if (_currentStep != value)
                {
                    _currentStep = value;
                    OnChangeStep();
                }
            }
        }

        /// <summary>
        /// Gesture steps only arm the arrow, the expected direction and _gestureAction. The move to
        /// the next step happens later, when that action's tween or camera callback assigns it.
        /// </summary>
        private void OnChangeStep()
        {
            switch (CurrentStep)
            {
                case Step.初始化:
                    MyCoroutine.Ins.InvokeWaitForSeconds(() => { CurrentStep = Step.左脱; }, 2.3f);
                    break;

                case Step.左脱:
                {
                    AudioManager.Ins.PlayVoice("vYX1904001");
                    ShowArrowTip("左");
                    _eightDirectionType = "左";
                    _gestureAction = LeftTakeOff;
                }
                    break;

                case Step.右脱:
                {
                    ShowArrowTip("右");
                    _eightDirectionType = "右";
                    _gestureAction = RightTakeOff;
                }
                    break;

                case Step.下脱:
                {
                    ShowArrowTip("下");
                    _eightDirectionType = "下";
                    _gestureAction = DownTakeOff;
                }
                    break;

                // Reuses the downward arrow and direction, so a second downward swipe after the 40
                // percent down step pulls the diaper out.
                case Step.拽出:
                {
                    ShowArrowTip("下");
                    _eightDirectionType = "下";
                    _gestureAction = TakeOut;
                }
                    break;

                case Step.丢垃圾桶:
                {
                    // The drag handler is built only once the trash has finished moving to its 里
                    // position; DiaperToTrash then runs when DragDiaper raises NearNotify.
                    _trash.DOMove(_trash.GetPosition("里"), 0.5f)
                        .OnComplete(() =>
                        {
                            _dragDirtyDiaper = new DragDiaper();

                            _dragDirtyDiaper.Init(_propCamera, _diaper.gameObject, _trash.Find("丢弃位置"), 0.4f);
                            _dragDirtyDiaper.NearNotify = DiaperToTrash;
                        });
                }
                    break;

                // Ends the module timer begun in Start and passes the scene on to Shower.
                case Step.完成:
                    //小程序业务-关卡完成
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "洗澡场景", "脱尿布", "私有统计-模块完成数");
                    //小程序业务-计时（单位秒）结束
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");

                    Global.CollectSendUA("JOJO028", "洗澡场景脱尿布完成数");

                    Shower.Ins.Start(_showerScene);
                    break;
            }
        }


        /// <summary>
        /// Example: with "左" stored, a reported direction whose name starts with "左" clears the
        /// field, runs the action once and drops it. Other directions are ignored.
        /// </summary>
        private void OnUpdate(EightDirectionType eightDirectionType)
        {
            if (string.IsNullOrEmpty(_eightDirectionType))
            {
                return;
            }

            if (eightDirectionType.ToString().Substring(0, 1) == _eightDirectionType)
            {
                // Cleared before invoking, so further matching swipes during the step's tween or
                // camera move are ignored until the next step arms a new direction.
                _eightDirectionType = string.Empty;

                _gestureAction?.Invoke();

                _gestureAction = null;
            }
        }


        private void LeftTakeOff()
        {
            TakeOff(0, Step.右脱);
        }

        private void RightTakeOff()
        {
            TakeOff(1, Step.下脱);
        }

        private void DownTakeOff()
        {
            TakeOff(2, Step.拽出, 40f);
        }

        /// <summary>
        /// Tweens blend shape blendShapeIndex from 0 to target over 0.3 s, truncating each value to
        /// int, so 39.9 sets 39. Indices 0, 1 and 2 serve left, right and down, and down stops at
        /// 40 instead of 100. The next step is set when the tween completes.
        /// </summary>
        private void TakeOff(int blendShapeIndex, Step nextStep, float target = 100f)
        {
            AudioManager.Ins.PlaySound("YX1904009", AudioPlayMode.SingleVoiceOverride);

            DoTweenExtension.NumberChange(0, target, 0.3f,
                p => { _diaperSkinnedMeshRenderer.SetBlendShapeWeight(blendShapeIndex, (int)p); },
                () => { CurrentStep = nextStep; });
        }

        /// <summary>
        /// Stops the looping sound started in Start and registers the animator start events that
        /// swap idle loops. It then replaces the worn diaper mesh with the prop diaper, which
        /// scales in from zero over 1 s.
        /// </summary>
        private void TakeOut()
        {
            AudioManager.Ins.DestroyAudio("YX1904001");

            AudioManager.Ins.PlaySound("YX1904009", AudioPlayMode.SingleVoiceOverride);
            AudioManager.Ins.PlaySound("YX1904018", AudioPlayMode.SingleVoiceOverride);

            _jojoAnimator.AddAnimationStartEvent("浴室_宝宝_正常待机", AnimationEvent, "浴室_宝宝_正常待机");
            _jojoAnimator.AddAnimationStartEvent("浴室_宝宝_舒服", AnimationEvent, "浴室_宝宝_舒服");

            _diaperSkinnedMeshRenderer.gameObject.SetActive(false);

            HideArrowTip();

            _diaper.localScale = Vector3.zero;

            ILRSObjectRegistry.GetByID("照顾JOJO-小毛巾").SetActive(true);

            _diaper.DOScale(Vector3.one, 1f).OnStart(() => { _diaper.gameObject.SetActive(true); });

            _jojoAnimator.CrossFade("哭转正常", 0f);

            // The camera move takes 1 s, matching the prop diaper's scale-in, so 丢垃圾桶 starts as
            // that finishes.
            CameraMove("精油视角", 1f, () => { CurrentStep = Step.丢垃圾桶; });
        }

        private void DiaperToTrash()
        {
            // Stops any tweens still targeting the diaper transform before hiding it.
            DOTween.Kill(_diaper);

            _diaper.gameObject.SetLayer(GameLayer.Default);
            _diaper.gameObject.SetActive(false);

            Transform dirtyDiaper = _trash.Find("垃圾桶纸尿裤");
            dirtyDiaper.gameObject.SetActive(true);

            AudioManager.Ins.PlaySound("YX1904008", AudioPlayMode.SingleVoiceOverride);

            // Timeline after the 0.25 s drop: the trash pulses to 1.1x and back from 0.2 s to 0.4
            // s, then returns to 初始 from 0.75 s to 1.25 s. After that it is hidden and the step
            // becomes 完成.
            dirtyDiaper.SetLocalPosition("初始");
            dirtyDiaper.DOLocalMove(dirtyDiaper.GetLocalPosition("掉落"), 0.25f).SetEase(Ease.InSine)
                .OnComplete(() =>
                {
                    _trash.DOScale(Vector3.one * 1.1f, 0.1f).SetLoops(2, LoopType.Yoyo).SetDelay(0.2f);

                    _trash.DOMove(_trash.GetPosition("初始"), 0.5f).OnComplete(() =>
                    {
                        _trash.gameObject.SetActive(false);
                        CurrentStep = Step.完成;
                    }).SetDelay(0.75f);
                }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Rotation and position tween for the same time, but only the position tween's completion
        /// runs the callback.
        /// </summary>
        private void CameraMove(string desc, float time, Action action)
        {
            CameraInfo.Information information = _mainCamera.GetCameraInformation(desc);
            _mainCamera.DORotate(information.eulerAngles, time);
            _mainCamera.DOMove(information.position, time).OnComplete(() => { action?.Invoke(); });
        }

        /// <summary>
        /// Loops by rescheduling itself: a 1 s linear move from the 初始 pose to the 目地 pose, a 0.35
        /// s pause, then a restart. Hiding first keeps a single loop alive when the direction
        /// changes.
        /// </summary>
        private void ShowArrowTip(string direction)
        {
            HideArrowTip();

            _arrowTip.gameObject.SetActive(true);
            _arrowTip.SetTransformInfo(direction + "初始");

            _arrowTip.DOMove(_arrowTip.GetTransformInformation(direction + "目地").position, 1f).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    _arrowTipCoroutine = MyCoroutine.Ins.InvokeWaitForSeconds(() => { ShowArrowTip(direction); },
                        0.35f);
                });
        }

        /// <summary>
        /// Kills the running move and the pending restart, so the loop in ShowArrowTip stops.
        /// </summary>
        private void HideArrowTip()
        {
            DOTween.Kill(_arrowTip);

            if (_arrowTipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_arrowTipCoroutine);
            }

            _arrowTip.gameObject.SetActive(false);
        }


        /// <summary>
        /// Each animator state stops the other state's loop before starting its own, so switching
        /// states swaps one loop for the other.
        /// </summary>
        private void AnimationEvent(string param)
        {
            switch (param)
            {
                case "浴室_宝宝_正常待机":
                    AudioManager.Ins.DestroyAudio("YX1904128");
                    Global.PlayLoopSound("YX1904019");
                    break;

                case "浴室_宝宝_舒服":
                    AudioManager.Ins.DestroyAudio("YX1904019");
                    Global.PlayLoopSound("YX1904128");
                    break;
            }
        }
    }
}
