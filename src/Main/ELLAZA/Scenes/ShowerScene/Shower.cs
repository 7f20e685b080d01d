/*
 * Runs a bath-and-diaper interaction as a step machine driven by the CurrentStep property. Start
 * looks up scene objects by key, registers Update with UpdateActionManager, and sets the first
 * step once a camera move finishes. Each step change runs OnChangeStep, which tweens a prop into
 * view and creates a drag helper whose press, near, far, drag and release callbacks call back into
 * this class. Near and far callbacks switch _isReduceTime, which gates Update's timer and progress
 * for the current step; release handlers check that value and, once it is full, send the prop away
 * and set the next step. The diaper steps then wait for swipe directions from EightDirectionEvent,
 * and a final animation event plays a voice line before Global shows the next scene.
 */
namespace Main.ELLAZA.Scenes.ShowerScene
{
    using Talmenix;
    using Talmenix.CodingTools;
    using DG.Tweening;
    using ILRuntime.Redstone;
    using UnityEngine;
    using Talmenix.Uno;

    public class Shower : SSingleton<Shower>
    {
        private GameObject _jingYouPing;

        private GameObject _jingYouGuan;

        private GameObject _feiZao;

        private GameObject _huaSa;

        private GameObject _fogEffect;

        private GameObject _babyPants;
        /// <summary>
        /// Divisor for the per-second progress rates in Update: the shower gains 1/3 per second and
        /// fills in 3 seconds of contact; soap gains 1.5/3*0.5 = 0.25 per second and fills in 4
        /// seconds.
        /// </summary>
        private readonly float _reduceTime = 3f;

        private GameObject _pants;

        private GameObject _yuJinObj;

        private Animator _yuJinAni;

        private Material _cleanDiaperMaterial;

        /// <summary>
        /// True only while a dragged prop is held near its target. Update returns at once when it
        /// is false, so timers and progress advance only during contact.
        /// </summary>
        private bool _isReduceTime;

        /// <summary>
        /// Soap progress, clamped to 0..1 in Update; it also scales the foam children, and reaching
        /// 1 lets the soap step end.
        /// </summary>
        private float _feiZaoProgress;

        /// <summary>
        /// Shower progress, clamped to 0..1; foam children are scaled to 1 minus this value, so the
        /// foam shrinks as it rises.
        /// </summary>
        private float _huaSaProgress;

        /// <summary>
        /// Backing field for CurrentStep. It starts at the enum default Step.无, so the first
        /// assignment of Step.初始化 counts as a change and runs its setup.
        /// </summary>
        private Step _currentStep;
        /// <summary>
        /// One-shot callback for the swipe the current diaper step expects; OnUpdate clears it
        /// after invoking it.
        /// </summary>
        private System.Action _gestureAction;
        /// <summary>
        /// Single-character direction that OnUpdate compares against; an empty value means no swipe
        /// is expected and input is ignored.
        /// </summary>
        private string _eightDirectionType = string.Empty;

        /// <summary>
        /// Renderer of the worn diaper. The diaper steps animate its blend shape weights, and
        /// PantsNearBB replaces its first material slot.
        /// </summary>
        private SkinnedMeshRenderer _diaperSkinnedMeshRenderer;

        private SceneData _sceneData;

        /// <summary>
        /// Root of the scene data object; child lookups such as 泡沫特效 and 结束反馈特效 go through it.
        /// </summary>
        private Transform transform;

        private Animator _jojoAnimator;

        private Transform _mainCamera;

        private DragJingYou _dragJingYou;

        private GameObject _jingYouEffect;

        private DragFeiZao _dragFeiZao;

        private Camera _propCamera;

        private DragHuaSa _dragHuaSa;

        private DragDiaper _dragCleanDiaper;
        private Transform _arrowTip;
        /// <summary>
        /// Pending 0.35 s wait before the arrow loop restarts; kept so HideArrowTip can stop it.
        /// </summary>
        private Coroutine _arrowTipCoroutine;

        /// <summary>
        /// Steps in the order they are played; each assignment to CurrentStep runs the matching
        /// case in OnChangeStep.
        /// </summary>
        public enum Step
        {
            无,
            初始化,
            倒精油,
            抹肥皂,
            花洒,
            擦身体,
            穿内裤,
            内裤UP,
            内裤Left,
            内裤Right,
            完成,
        }

        private ShowerScene _showerScene;

        protected override void OnDispose()
        {
        }

        /// <summary>
        /// The setter runs OnChangeStep only when the value changes, so assigning the current step
        /// again does not repeat its setup.
        /// </summary>
        private Step CurrentStep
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

        protected override void Awake()
        {
        }

        /// <summary>
        /// Must run before any other member is used, since it fills every scene reference. Input
        /// does not begin until the camera move to 精油视角 completes and sets Step.初始化.
        /// </summary>
        public void Start(ShowerScene showerScene)
        {
            // Analytics for entering the bath module and for starting its duration timer; the
            // timer is ended in OnDrag_huaSaUp once the shower finishes.
            Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "洗澡场景", "洗澡", "私有统计-模块进入数");
            Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "洗澡场景", "洗澡", "私有统计-模块时长");
            Global.Ins.LinkName = "洗澡";
            Global.CollectSendUA("JOJO030", "洗澡场景洗澡进入数");
            _showerScene = showerScene;
            _sceneData = ILRSObjectRegistry.GetByID("沐浴").GetComponent<SceneData>();
            transform = this._sceneData.transform;
            _jingYouPing = _sceneData.GetGameObject("精油瓶");
            _jingYouGuan = _sceneData.GetGameObject("精油管");
            _feiZao = _sceneData.GetGameObject("香皂");
            _huaSa = _sceneData.GetGameObject("花洒");
            _fogEffect = _sceneData.GetGameObject("雾气特效");
            _babyPants = _sceneData.GetGameObject("尿布");
            _diaperSkinnedMeshRenderer = _babyPants.GetComponent<SkinnedMeshRenderer>();
            _pants = _sceneData.GetGameObject("纸尿裤");
            _yuJinObj = _sceneData.GetGameObject("浴巾");
            _yuJinAni = _yuJinObj.GetComponent<Animator>();
            _cleanDiaperMaterial = _sceneData.GetMaterial("干净纸尿裤");
            _jojoAnimator = this._sceneData.GetGameObject("JOJO").GetComponent<Animator>();
            _mainCamera = this._sceneData.GetGameObject("MainCamera").transform;
            _jingYouEffect = _sceneData.GetGameObject("精油反馈特效");
            _propCamera = _sceneData.GetCamera("道具相机");
            Transform trans = _sceneData.GetGameObject("泡沫特效").transform;
            _arrowTip = ILRSObjectRegistry.GetByID("箭头提示").transform;
            // Foam children start at zero scale so that Update can grow them in step with soap
            // progress from 0.
            for (int i = 0; i < trans.childCount; i++)
            {
                trans.GetChild(i).localScale = Vector3.zero;
            }

            // Update is called every frame from here on, but it does work only while _isReduceTime
            // is set.
            UpdateActionManager.Ins.Add(this.Update);
            Global.CameraMove(this._mainCamera, "精油视角", 1, () =>
            {
                this.CurrentStep = Step.初始化;
            });
        }

        /// <summary>
        /// Called only from the CurrentStep setter. Each case sets up its props and handlers; the
        /// next step is set later by a tween completion, a drag callback, an animation event or a
        /// swipe.
        /// </summary>
        private void OnChangeStep()
        {
            switch (CurrentStep)
            {
                case Step.初始化:
                    _jingYouPing.SetActive(true);
                    _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904010", AudioPlayMode.Once);
                   
                    // The bottle slides to its 里 position over 0.5 s; on completion a voice line
                    // is queued and the step moves to 倒精油.
                    this._jingYouPing.transform.DOMove(this._jingYouPing.transform.GetPosition("里"), 0.5f)
                        .OnComplete(() =>
                        {
                            _ = MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1904002", AudioPlayMode.Queue);
                            this.CurrentStep = Step.倒精油;
                        });
                    break;
                case Step.倒精油:
                    // The pouring helper gets the prop camera, two pour positions and the tube;
                    // its four callbacks route to the pour handlers below.
                    _dragJingYou = new DragJingYou();
                    _dragJingYou.Init(_propCamera, _sceneData.GetTransform("倒精油位置1"), _sceneData.GetTransform("倒精油位置2"), _jingYouGuan);
                    _dragJingYou.OnPointDownNotify = () =>
                    {
                        this.JingyouClick();
                    };
                    _dragJingYou.onDragNearNotify = () =>
                    {
                        this.onDragJingyouInPos();
                    };
                    _dragJingYou.dragUpNotify = () =>
                    {
                        this.OnDragJingyouUp();
                    };
                    _dragJingYou.onDragFarNotify = () =>
                    {
                        this.onDragJingyouFar();
                    };
                    break;
                case Step.抹肥皂:
                    _ = MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1904004", AudioPlayMode.Queue);
                    _feiZao.SetActive(true);
                    _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904010", AudioPlayMode.Once);
                    // The soap helper is created only when the slide-in completes, so drag input
                    // is not accepted while the soap is still moving; progress is reset to 0 at
                    // the same time.
                    this._feiZao.transform.DOMove(this._feiZao.transform.GetPosition("里"), 0.5f)
                        .OnComplete(() =>
                        {
                            this._feiZaoProgress = 0;
                            this._dragFeiZao = new DragFeiZao();
                            this._dragFeiZao.Init(this._propCamera, this._feiZao);
                            this._dragFeiZao.dragDownNotify = () =>
                            {
                                this.OnDrag_feiZaoDown();
                            };
                            this._dragFeiZao.onDragFarNotify = () =>
                            {
                                this.OnDrag_feiZaoFar();
                            };
                            this._dragFeiZao.onDragNearNotify = () =>
                            {
                                this.OnDrag_feiZaoNear();
                            };
                            this._dragFeiZao.dragUpNotify = () =>
                            {
                                this.OnDrag_feiZaoUp();
                            };
                            this._dragFeiZao.dragNotify = () =>
                            {
                                this.OnDrag_feiZaoDrag();
                            };
                        });
                    break;
                // The camera moves to the 花洒 view first; the shower then slides in after a 0.3 s
                // delay. Its OnStart resets progress and shows the object, and its OnComplete
                // creates the drag helper.
                case Step.花洒:
                    _jingYouEffect.StopEffect();
                    Global.CameraMove(this._mainCamera, "花洒", 1, () =>
                    {
                        this._huaSa.transform.DOMove(this._huaSa.transform.GetPosition("里"), 0.5f)
                        .OnComplete(() =>
                        {
                            this._dragHuaSa = new DragHuaSa();
                            // Unlike the other helpers, this one uses the main camera rather than
                            // the prop camera.
                            this._dragHuaSa.Init(this._mainCamera.GetComponent<Camera>(), this._huaSa);
                            this._dragHuaSa.onDragFarNotify = () =>
                            {
                                this.OnDrag_huaSaFar();
                            };
                            this._dragHuaSa.onDragNearNotify = () =>
                            {
                                this.OnDrag_huaSaNear();
                            };
                            this._dragHuaSa.dragUpNotify = () =>
                            {
                                this.OnDrag_huaSaUp();
                            };
                            this._dragHuaSa.dragDownNotify = () =>
                            {
                                this.OnDrag_huaSaDown();
                            };
                            _jingYouEffect.SetActive(false);
                        })
                        .OnStart(() =>
                        {
                            _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904005", AudioPlayMode.Once);
                            this._huaSaProgress = 0;
                            this._huaSa.SetActive(true);
                        }).SetDelay(0.3f);
                    });
                    break;
                // The towel is put on the prop layer and the covering animation plays with
                // IsOverValue set to 1. The start event of the 飞起 clip, registered below, calls
                // YujinAnimationEvent, which moves on to 穿内裤.
                case Step.擦身体:
                    _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904016", AudioPlayMode.Once);
                    _yuJinObj.SetLayer(GameLayer.道具, true);
                    _yuJinObj.SetActive(true);
                    _jojoAnimator.Play("浴室_宝宝_盖浴巾_遮盖");
                    _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904019");
                    _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904128");
                    _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904028", AudioPlayMode.Once);
                    _yuJinAni.SetInteger("IsOverValue", 1);

                    this._yuJinAni.AddAnimationStartEvent("浴室_宝宝_盖浴巾_飞起_dj", YujinAnimationEvent, "浴巾飞出结束", -1, true);

                    // The shower release scheduled a hide of 结束反馈特效 2 s after release. This show
                    // fires 3.2 s after this step starts, which is about 3.55 s after release once
                    // the 0.35 s tween is counted, so the hide runs first and the effect ends up
                    // visible.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904007", AudioPlayMode.Once);
                        transform.Find("结束反馈特效").gameObject.SetActive(true);
                    }, 3.2f);
                    break;
                case Step.穿内裤:
                    // Analytics for entering the diaper module and starting its duration timer
                    // again; the timer is ended in the 完成 case.
                    Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "洗澡场景", "穿尿布", "私有统计-模块进入数");
                    Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "洗澡场景", "穿尿布", "私有统计-模块时长");
                    Global.Ins.LinkName = "穿尿布";
                    Global.CollectSendUA("JOJO033", "洗澡场景穿尿布进入数");
                    _jojoAnimator.CrossFade("待机", 0.25f);
                    // The diaper slides in after a 0.5 s delay. OnStart shows it and plays a sound
                    // 0.1 s later; OnComplete creates the drag helper that targets 位置记录/穿内裤目标位置,
                    // with 0.25 passed to Init.
                    this._pants.transform.DOMove(this._pants.transform.GetPosition("里"), 0.5f)
                        .OnComplete(() =>
                        {
                            _ = MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1904003", AudioPlayMode.Queue);
                            this._dragCleanDiaper = new DragDiaper();
                            this._dragCleanDiaper.Init(this._propCamera, this._pants, transform.Find("位置记录/穿内裤目标位置"), 0.25f);
                            this._dragCleanDiaper.NearNotify = () =>
                            {
                                this.PantsNearBB();
                            };
                            // This end event waits for the covering clip, which the 完成 case
                            // replays; when that clip ends, AnimationEvent starts the scene
                            // hand-off.
                            this._jojoAnimator.AddAnimationEndEvent("浴室_宝宝_盖浴巾_遮盖", AnimationEvent, "洗澡环节结束");
                            this._yuJinAni.transform.Find("照顾JOJO-浴巾").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", _sceneData.GetTexture("盖上浴巾"));
                        })
                    .OnStart(() =>
                    {
                        this._pants.gameObject.SetActive(true);
                        
                        MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                        {
                            _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904010", AudioPlayMode.Once);
                        } , 0.1f);
                    })
                    .SetDelay(0.5f);
                    break;
                // Shows the looping arrow, sets the expected direction and subscribes OnUpdate.
                // Only this case subscribes, so the Left and Right steps rely on the same
                // subscription and just replace the direction and action.
                case Step.内裤UP:
                    ShowArrowTip("上");
                    _eightDirectionType = "上";
                    _gestureAction = () =>
                    {
                        PantsUP();
                    };
                    EightDirectionEvent.Ins.OnUpdate(OnUpdate);

                    break;
                case Step.内裤Left:
                    _eightDirectionType = "左";
                    ShowArrowTip("左");
                    _gestureAction = () =>
                    {
                        PantsLeft();
                    };
                    break;
                case Step.内裤Right:
                    _eightDirectionType = "右";
                    ShowArrowTip("右");
                    _gestureAction = () =>
                    {
                        PantsRight();
                    };
                    break;
                // Ends the diaper module's duration timer, hides the arrow and replays the
                // covering animation with IsOver set. That clip's end event, registered in 穿内裤,
                // then triggers AnimationEvent. The camera returns to 初始视角 with 2 passed as its
                // duration.
                case Step.完成:
                    Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "洗澡场景", "穿尿布", "私有统计-模块完成数");
                    Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
                    Global.CollectSendUA("JOJO034", "洗澡场景穿尿布完成数");
                    HideArrowTip();
                  
                    _yuJinObj.SetActive(true);
                    _jojoAnimator.SetBool("IsOver", true);
                    _jojoAnimator.Play("浴室_宝宝_盖浴巾_遮盖");
                     _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904028", AudioPlayMode.Once);
                    _ = MonoSingleton<AudioManager>.Ins.PlayVoice("vYX1904005", AudioPlayMode.Queue);
                    _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904016", AudioPlayMode.Once);
                     // These two sounds are destroyed only when they are playing, unlike the
                     // unconditional destroys in other steps.
                     if (MonoSingleton<AudioManager>.Ins.IsPlaying("YX1904019"))
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904019");
                    }
                    if (MonoSingleton<AudioManager>.Ins.IsPlaying("YX1904128"))
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904128");
                    }

                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904022", AudioPlayMode.Once);
                    }, 3.2f);
                    Global.CameraMove(this._mainCamera, "初始视角", 2, () =>
                    {
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fired when the towel's 飞起 clip starts. It hides the towel, sets IsOverValue to 2,
        /// cross-fades the character to 待机 if it is not already there, and advances to 穿内裤.
        /// </summary>
        private void YujinAnimationEvent(string param)
        {
            switch (param)
            {
                case "浴巾飞出结束":
                    this._yuJinObj.SetActive(false);
                    _yuJinAni.SetInteger("IsOverValue", 2);
                    if (!_jojoAnimator.GetCurrentAnimatorStateInfo(0).IsName("待机"))
                    {
                        _jojoAnimator.CrossFade("待机", 0.1f);
                    }
                    this.CurrentStep = Step.穿内裤;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On press, the bottle is levelled and the tube is reparented to the scene root. That
        /// keeps the tube in place while the bottle slides back to 初始 and is deactivated.
        /// </summary>
        private void JingyouClick()
        {
            this._jingYouPing.transform.localEulerAngles = Vector3.zero;
            this._jingYouGuan.transform.parent = transform;

            this._jingYouPing.transform.DOMove(this._jingYouPing.transform.GetPosition("初始"), 0.5f)
            .OnComplete(() =>
            {
                this._jingYouPing.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// On reaching the pour position, the looping sound is scheduled 0.25 s later, but only on
        /// entry (while _isReduceTime is still false) and only if it is not already playing. The
        /// drip effect is shown, and _isReduceTime lets Update count _countTime down.
        /// </summary>
        private void onDragJingyouInPos()
        {

            if (!_isReduceTime && !MonoSingleton<AudioManager>.Ins.IsPlaying("YX1904002"))
            {
                _delayCoroutine = MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                {
                    Global.PlayLoopSound("YX1904002");
                }, 0.25f);
            }

           _jingYouGuan.transform.Find("精油滴入特效").gameObject.SetActive(true);
            _isReduceTime = true;
        }

        private void onDragJingyouFar()
        {
            this.JingyouLeave();
        }

        /// <summary>
        /// Release always stops the pour feedback. The step ends only if _countTime has reached 0.
        /// Because JingyouLeave does not restore _countTime, contact time adds up across drags: for
        /// example, 1.2 s and then 0.8 s of contact reach 0.
        /// </summary>
        private void OnDragJingyouUp()
        {
            JingyouLeave();
            if (this._countTime <= 0)
            {
                this._dragJingYou.CancelListen();
                DOTween.Kill(_jingYouGuan, false);
                // The tube returns to the bottle's 初始 position, not its own, and is then hidden
                // before soaping starts.
                this._jingYouGuan.transform.DOMove(this._jingYouPing.transform.GetPosition("初始"), 0.35f)
                    .OnComplete(() =>
                    {
                        this._jingYouGuan.gameObject.SetActive(false);
                        this.CurrentStep = Step.抹肥皂;
                    });
            }
        }

        /// <summary>
        /// Pending start of the pour loop sound; JingyouLeave stops it so the sound cannot begin
        /// after the tube has left the target.
        /// </summary>
        private Coroutine _delayCoroutine;

        /// <summary>
        /// Shared by the far and release handlers: cancels the pending sound start, stops the loop
        /// and drip effect, and stops the countdown.
        /// </summary>
        private void JingyouLeave()
        {
            if(_delayCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_delayCoroutine);
            }
            _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904002");
            _jingYouGuan.transform.Find("精油滴入特效").gameObject.SetActive(false);
            _isReduceTime = false;
        }

        private void OnDrag_feiZaoNear()
        {
            this._isReduceTime = true;
        }

        /// <summary>
        /// The animation is switched only when 抹香皂 is not already playing, so repeated presses do
        /// not restart the cross-fade or the looping sound.
        /// </summary>
        private void OnDrag_feiZaoDown()
        {
            if (!this._jojoAnimator.GetCurrentAnimatorStateInfo(0).IsName("抹香皂"))
            {
                _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904019");
                _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904128");
                Global.PlayLoopSound("YX1904020");
                this._jojoAnimator.CrossFade("抹香皂", 0.1f);
            }
        }

        private void OnDrag_feiZaoFar()
        {
            this._isReduceTime = false;
        }

        /// <summary>
        /// After 0.3 s the character returns to 待机 and the scrub loop stops, unless it is already
        /// idle. With full progress the helper stops listening, the soap returns to 初始 and the step
        /// moves to 花洒.
        /// </summary>
        private void OnDrag_feiZaoUp()
        {
            _isReduceTime = false;
            MyCoroutine.Ins.InvokeWaitForSeconds(() =>
            {
                if (!_jojoAnimator.GetCurrentAnimatorStateInfo(0).IsName("待机"))
                {
                    _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904020");
                    _jojoAnimator.CrossFade("待机", 0.1f);
                }
            },0.3f);

            if (this._feiZaoProgress >= 1)
            {
                if (MonoSingleton<AudioManager>.Ins.IsPlaying("YX1904020"))
                {
                    _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904020");
                }

                this._dragFeiZao.CancelListen();
                DOTween.Kill(_feiZao, false);
                this._feiZao.transform.DOMove(this._feiZao.transform.GetPosition("初始"), 0.3f)
                    .OnComplete(() =>
                    {
                        this._feiZao.gameObject.SetActive(false);
                        this.CurrentStep = Step.花洒;
                    });
            }
        }

        /// <summary>
        /// Lets the soap step finish as soon as progress reaches 1 during a drag, without waiting
        /// for release.
        /// </summary>
        private void OnDrag_feiZaoDrag()
        {
            if (this._feiZaoProgress >= 1)
            {
                this.OnDrag_feiZaoUp();
            }
        }

        /// <summary>
        /// As with the soap, the animation and loop sound start only when 花洒 is not already
        /// playing. The first press shows the fog object, and later presses replay it with
        /// PlayEffect.
        /// </summary>
        private void OnDrag_huaSaDown()
        {
            if (!this._jojoAnimator.GetCurrentAnimatorStateInfo(0).IsName("花洒"))
            {
                _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904019");
                _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904128");
                Global.PlayLoopSound("YX1904026");
                _jojoAnimator.CrossFade("花洒", 0.1f);
            }

            if (this._fogEffect.activeSelf)
            {
                _fogEffect.PlayEffect();
            }
            else
            {
                _fogEffect.SetActive(true);
            }
        }

        private void OnDrag_huaSaNear()
        {
            this._isReduceTime = true;
        }

        private void OnDrag_huaSaFar()
        {
            this._isReduceTime = false;
        }

        /// <summary>
        /// Every release stops the fog. With full progress the helper stops listening, 结束反馈特效 is
        /// hidden after 2 s, and the shower rises to its 初始 height. The bath module's completion
        /// analytics are then sent before the step moves to 擦身体.
        /// </summary>
        private void OnDrag_huaSaUp()
        {
            this._isReduceTime = false;
            MyCoroutine.Ins.InvokeWaitForSeconds(() =>
            {
                if (!_jojoAnimator.GetCurrentAnimatorStateInfo(0).IsName("待机"))
                {
                    _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904026");
                    _jojoAnimator.CrossFade("待机", 0.1f);
                }
            }, 0.3f);
            if (this._huaSaProgress >= 1)
            {
                if (MonoSingleton<AudioManager>.Ins.IsPlaying("YX1904026"))
                {
                    _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904026");
                }

                this._dragHuaSa.CancelListen();
                DOTween.Kill(_huaSa, false);
                MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                {
                    transform.Find("结束反馈特效").gameObject.SetActive(false);
                }, 2.0f);
                this._huaSa.transform.DOMoveY(this._huaSa.transform.GetPosition("初始").y, 0.35f)
                    .OnComplete(() =>
                    {
                        Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "洗澡场景", "洗澡", "私有统计-模块完成数");
                        Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
                        Global.CollectSendUA("JOJO031", "洗澡场景洗澡完成数");
                        _huaSa.gameObject.SetActive(false);
                        this.CurrentStep = Step.擦身体;
                    });
            }
            _fogEffect.StopEffect();
        }

        /// <summary>
        /// Matches when the first character of the reported enum value's name equals the stored
        /// direction; for example, a name beginning with 左 satisfies 左. The action runs once and
        /// both fields are cleared, so extra swipes are ignored until the next step sets a new
        /// direction.
        /// </summary>
        private void OnUpdate(EightDirectionType eightDirectionType)
        {
            if (string.IsNullOrEmpty(_eightDirectionType))
            {
                return;

            }

            if (eightDirectionType.ToString().Substring(0, 1) == _eightDirectionType)
            {
                _gestureAction?.Invoke();
                _gestureAction = null;
                _eightDirectionType = string.Empty;
            }

        }

        /// <summary>
        /// Swaps the loose diaper for the worn one and hides the small towel object. After the
        /// camera move to 脱纸尿裤视角, it starts the swipe sequence at 内裤UP.
        /// </summary>
        private void PantsNearBB()
        {
            this._pants.gameObject.SetActive(false);
            _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904009", AudioPlayMode.Once);
            this._babyPants.gameObject.SetActive(true);
            ILRSObjectRegistry.GetByID("照顾JOJO-小毛巾").SetActive(false);

            // Replaces slot 0 with the clean material and keeps slot 1, so the renderer must have
            // at least two materials. Unity's materials getter returns an array, and the new array
            // has to be assigned back for the change to show.
            Material[] newMaterials = new Material[] { _cleanDiaperMaterial, _diaperSkinnedMeshRenderer.materials[1] };
            _diaperSkinnedMeshRenderer.materials = newMaterials;

            Global.CameraMove(this._mainCamera, "脱纸尿裤视角", 1, () =>
            {
                this.CurrentStep = Step.内裤UP;
            });
        }

        private void PantsUP()
        {
            _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904009", AudioPlayMode.Once);
            // NumberChange runs from 40 to 0 over 0.3 s. Each reported value is truncated with
            // (int) before it is written to the front stretch weight, so 39.7 becomes 39. The
            // completion callback advances to 内裤Left.
            DoTweenExtension.NumberChange(40f, 0f, 0.3f, (p) =>
            {
                this._diaperSkinnedMeshRenderer.SetBlendShapeWeight((int)BendshapesType.STRETCH_FRONT, (int)p);
            }, () =>
            {
                this.CurrentStep = Step.内裤Left;
            });
        }

        private void PantsLeft()
        {
           
            _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904009", AudioPlayMode.Once);
            // Same pattern as PantsUP but from 100 to 0 on the left stretch weight, then advances
            // to 内裤Right.
            DoTweenExtension.NumberChange(100f, 0f, 0.3f, (p) =>
            {
                this._diaperSkinnedMeshRenderer.SetBlendShapeWeight((int)BendshapesType.STRETCH_LEFT, (int)p);
            }, () =>
            {
                this.CurrentStep = Step.内裤Right;
            });
        }

        private void PantsRight()
        {
            _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904009", AudioPlayMode.Once);
            // The right weight is zeroed at once, and NumberChange then writes values from 100
            // down to 0 before the step moves to 完成.
            _diaperSkinnedMeshRenderer.SetBlendShapeWeight((int)BendshapesType.STRETCH_RIGHT, 0f);
            DoTweenExtension.NumberChange(100f, 0f, 0.3f, (p) =>
            {

                this._diaperSkinnedMeshRenderer.SetBlendShapeWeight((int)BendshapesType.STRETCH_RIGHT, (int)p);
            }, () =>
            {
                this.CurrentStep = Step.完成;
            });
        }

        /// <summary>
        /// The time argument is not used; all rates use Time.deltaTime. Steps other than the three
        /// below return without changes.
        /// </summary>
        private void Update(float time)
        {
            if (!this._isReduceTime)
            {
                return;
            }

            switch (this.CurrentStep)
            {
                case Step.倒精油:
                    // Counts down from 2 s of contact. The activeSelf check makes the reaction
                    // sounds and animation run once, because the effect object stays active after
                    // the first time.
                    this._countTime -= Time.deltaTime;
                    if (this._countTime <= 0 && !this._jingYouEffect.activeSelf)
                    {

                        _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904003", AudioPlayMode.Once);
                        _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904019");
                        _ = MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1904128");
                        this._jojoAnimator.CrossFade("浴室_宝宝_感叹",0.1f);
                        MyCoroutine.Ins.InvokeWaitForSeconds(()=> { _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1904027", AudioPlayMode.Once); },0.1f);


                            this._jingYouEffect.SetActive(true);
                    }

                    break;
                case Step.抹肥皂:
                    // 1.5 / 3 * 0.5 = 0.25 per second, so full soap takes 4 s of contact; the foam
                    // appears at 0.1, after 0.4 s.
                    this._feiZaoProgress += 1.5f / this._reduceTime * Time.deltaTime*0.5f;
                    this._feiZaoProgress = Mathf.Clamp(this._feiZaoProgress, 0, 1);
                    if(this._feiZaoProgress >= 0.1f && ! this.transform.Find("泡沫特效").gameObject.activeSelf)
                    {
                        this.transform.Find("泡沫特效").gameObject.SetActive(true);
                    }
                    for (int i = 0; i < this.transform.Find("泡沫特效").childCount; i++)
                    {
                        this.transform.Find("泡沫特效").GetChild(i).transform.localScale = new Vector3(this._feiZaoProgress, this._feiZaoProgress, this._feiZaoProgress);
                    }
                    break;
                case Step.花洒:
                    // 1 / 3 per second, so the shower clears the foam in 3 s of contact; each
                    // child's scale falls from 1 to 0 as progress rises.
                    this._huaSaProgress += 1f / this._reduceTime * Time.deltaTime;
                    this._huaSaProgress = Mathf.Clamp(this._huaSaProgress, 0, 1);
                    for (int i = 0; i < this.transform.Find("泡沫特效").transform.childCount; i++)
                    {
                        this.transform.Find("泡沫特效").GetChild(i).transform.localScale = new Vector3(1 - this._huaSaProgress, 1 - this._huaSaProgress, 1 - this._huaSaProgress);
                    }

                    if (this._huaSaProgress >= 1 && this.transform.Find("泡沫特效").gameObject.activeSelf)
                    {
                        this.transform.Find("泡沫特效").gameObject.StopEffect();
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Seconds of pour contact still needed; only Update's 倒精油 case decreases it.
        /// </summary>
        private float _countTime = 2;

        /// <summary>
        /// Hides any earlier loop first, snaps the arrow to direction + 初始1 (for example, 左初始1),
        /// moves it linearly to direction + 目地1 over 1 s, waits 0.35 s and calls itself again. The
        /// loop keeps running until HideArrowTip.
        /// </summary>
        private void ShowArrowTip(string direction)
        {
            HideArrowTip();

            _arrowTip.gameObject.SetActive(true);
            _arrowTip.SetTransformInfo(direction + "初始1");
            _arrowTip.DOMove(_arrowTip.GetTransformInformation(direction + "目地1").position, 1).SetEase(Ease.Linear).OnComplete(() =>
            {
                _arrowTipCoroutine = MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                {
                    ShowArrowTip(direction);
                }, 0.35f);
            });
        }
        /// <summary>
        /// Kills the arrow tween and the pending restart. Because ShowArrowTip calls this first,
        /// switching direction never leaves two loops running.
        /// </summary>
        private void HideArrowTip()
        {
            _arrowTip.gameObject.SetActive(false);
            _arrowTip.DOKill();
            if (_arrowTipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_arrowTipCoroutine);
            }
        }

 

        /// <summary>
        /// The _isGameEnd check makes the hand-off run once, even if the covering clip's end event
        /// fires more than once. The towel is returned to the default layer before the final effect
        /// plays.
        /// </summary>
        private void AnimationEvent(string param)
        {
            switch (param)
            {
                case "洗澡环节结束":
                    if (_isGameEnd)
                    {
                        return;
                    }
                    _isGameEnd = true;
                    _yuJinObj.SetLayer(GameLayer.Default, true);
                    _ = MonoSingleton<AudioManager>.Ins.PlaySound("YX1903013", AudioPlayMode.Once);
                    _sceneData.GetGameObject("洗澡最终结算特效").SetActive(true);
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        // Three seconds later the next scene is chosen. 睡觉 and 喂食 each set a UI
                        // element and a voice key; any other scene leaves both empty.
                        string nextScene = Global.Ins.GetNextScene("洗澡");
                        GameObject jojo = ILRSObjectRegistry.GetByID("JOJO_NOani_0");
                        string audioKey = string.Empty;
                        string  elementName = string.Empty;
                        switch (nextScene)
                        {
                            case "睡觉":
                                elementName = "睡觉浮想框UI";
                                audioKey = "vYX1904007";
                                break;
                            case "喂食":
                                _jojoAnimator.Play("浴室_宝宝_哭闹");
                                 elementName = "勺子浮想UI";
                                audioKey = "vYX1904006";
                                Global.PlayLoopSound("YX1905010");

                                jojo.transform.Find("肚子饿特效").gameObject.SetActive(true);
                                break;
                            default:
                                break;
                        }
                        PlayVoiceEnd( audioKey,  nextScene, "洗澡场景", elementName);
                    }, 3.0f);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// xx结束 播放语音 前往下一个场景
        /// </summary>
        /// <param name="key">语音名</param>
        /// <param name="nextScene"></param>
        /// <param name="curSceneName"></param>
        private void PlayVoiceEnd(string key, string nextScene, string curSceneName,string elementName)
        {
            // An empty key only logs an error; Global.PlayVoice is still called, and the scene
            // switch is made in its completion callback.
            if (key == string.Empty)
            {
                DebugBuild.LogError("洗澡音频key不存在!");
            }

            Global.PlayVoice(key, () =>
            {
                SSingleton<Global>.Ins.ShowNextScene(this._showerScene, nextScene, "洗澡", 3.0f, curSceneName, elementName);
            });
        }
        /// <summary>
        /// Set by the first 洗澡环节结束 event so that later ones return at once.
        /// </summary>
        private bool _isGameEnd;
    }
}
