/*
 * Runs a toy-assembly mini-game. Init reads scene objects from the "Root" registry entry and puts
 * a randomly chosen toy part into each slot, with its 3D drag handler turned off. It then runs
 * voice and camera moves, and these end by sliding the option panels in. That step turns dragging
 * on and starts a repeating drag hint. Pressing a part blinks the hint object that shares its
 * name; releasing it over that hint counts a success, and otherwise the part tweens back. After
 * the fourth success the panels slide out and the subclass hooks take over, which may call
 * JOJOShow and NextStep to move the character and switch scenes.
 */
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using TinyIoC;
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.PlayToysScene
{
    /// <summary>
    /// Subclasses supply the three hooks below: PutAnimation receives the placed part after each
    /// success, CombineComplete runs on the fourth success, and PlayStartVoice runs when the
    /// options start appearing.
    /// </summary>
    public abstract class PlayToy
    {
        protected SceneData _sceneData;
        protected SceneDataArray _sceneDataArray;
        private Transform _jojoShadow;
        private ToyType _toyType;
        private RectTransform[] _options;
        /// <summary>
        /// Pose captured in OnDown and used to tween a missed part back; one pair is enough because
        /// OnDown leaves only the pressed handler enabled.
        /// </summary>
        private Vector3 _initPosition;
        private Vector3 _initAngle;
        /// <summary>
        /// Hint objects looked up on each press and matched to a part by GameObject name in
        /// OnDragEnd and PlayTipAnimation.
        /// </summary>
        private GameObject[] _triggers;
        protected Camera _mainCamera;
        private Camera _uiCamera;
        private GameObject _combineEffect;
        private int _successTimes = 0;
        /// <summary>
        /// Handlers of parts not yet placed; a successful placement removes its handler, so
        /// OpenDragEvent and DragTip act only on remaining parts.
        /// </summary>
        List<DragEvent3D> _dragEvent3Ds;
        private MeshRenderer[] _tipMeshRenderers;
        private Tweener _tipTweener;
        private Color _color1;
        private Color _color2;
        private Coroutine _dragTipCoroutine;
        private PlayToysScene _curScene;

        protected abstract void PutAnimation(GameObject dragObject);//放下玩具动画
        protected abstract void CombineComplete();//组合完动画
        protected abstract void PlayStartVoice();//播放开始引导声音

        /// <summary>
        /// Fields must be set before ComponentInit, which reads _toyType and _sceneDataArray. Two
        /// tracks start here: the voice, then the camera move to "&lt;type&gt;拼接镜头", then the
        /// options; and, after 0.2 s, a right/initial/left camera sequence.
        /// </summary>
        public void Init(PlayToysScene scene, ToyType toyType)
        {
            _curScene = scene;
            _toyType = toyType;

            _dragEvent3Ds = new List<DragEvent3D>();

            GameObject root = ILRSObjectRegistry.GetByID("Root");

            _sceneData = root.GetComponent<SceneData>();
            _sceneDataArray = root.GetComponent<SceneDataArray>();
            _jojoShadow = _sceneData.GetTransform("影子");
            // The toy type's name is the key for per-toy data throughout, e.g. "<type>拼合特效",
            // "<type>组件", "<type>提示组件".
            _jojoShadow.SetPosition(_toyType.ToString());

            SSingleton<Global>.Ins.AddBackButtonEvent(_sceneData.GetGameObject("返回"));
            _mainCamera = _sceneData.GetCamera("MainCamera");
            _uiCamera = _sceneData.GetCamera("UICamera");

            _combineEffect = _sceneData.GetGameObject(_toyType.ToString() + "拼合特效");
            _sceneData.GetGameObject(_toyType.ToString()).SetActive(true);

            _color1 = _sceneData.GetColor("Color1");
            _color2 = _sceneData.GetColor("Color2");

            ComponentInit();

            Global.PlayVoice("vYX1903001", ()//镜头拉近
            =>
            {
                Global.CameraMove(_mainCamera, _toyType.ToString() + "拼接镜头", 2f, () =>
                {
                    PlayOptionsShowAnimation();
                });
            });


            // Traced: after 0.2 s, "右边镜头" over 1 s, wait 0.2 s; "初始镜头" over 1 s with no wait; then
            // "左边镜头" over 1 s, wait 0.2 s, and no further callback.
            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(//镜头拉近动画
                ()
                => CameraStartMove("右边镜头", 1f, 0.2f, () =>
                   CameraStartMove("初始镜头", 1f, 0f, () =>
                   CameraStartMove("左边镜头", 1f, 0.2f))),
                0.2f);
        }

        /// <summary>
        /// Each slot takes a random part that is removed from the list, so no part fills two slots.
        /// The slot is renamed to the part's name, which is how later code finds the matching hint
        /// and the child via tf.Find(tf.name). Handlers stay disabled until PlayShowAnimationing
        /// enables them.
        /// </summary>
        private void ComponentInit()
        {
            GameObject[] slots = _sceneDataArray.GetGameObject("组件");
            List<GameObject> toys = _sceneDataArray.GetGameObject(_toyType.ToString() + "组件").ToList();
            foreach (var item in slots)
            {
                GameObject toy = toys.GetRandomRemove();
                toy.transform.SetParent(item.transform);
                toy.transform.SetLocalTransformInfo("初始");
                item.name = toy.name;
                toy.SetActive(true);

                // The handler is attached to the slot, not the part, and uses the UI camera; no
                // per-frame drag callback is given.
                DragEvent3D de = item.OnDrag3D(_uiCamera, OnDown, null, OnDragEnd);
                _dragEvent3Ds.Add(de);
                de.enabled = false;
            }
        }

        /// <summary>
        /// A waitDuration of exactly 0 calls complete directly inside the move callback; any other
        /// value delays it, e.g. 0.2 calls it 0.2 s after the move ends.
        /// </summary>
        private void CameraStartMove(string name, float moveDuration, float waitDuration, System.Action complete = null)
        {
            Global.CameraMove(_mainCamera, name, moveDuration, () =>
           {
               if (waitDuration == 0)
               {
                   complete?.Invoke();
                   return;
               }
               MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(()
                       =>
               {
                   complete?.Invoke();
               }, waitDuration);
           });
        }

        #region 玩具拼合

        /// <summary>
        /// DOKill stops any running pulse or return tween before scaling to 1.5. The layer switches
        /// to 道具 here and back to UI only after a missed part finishes returning.
        /// </summary>
        private void OnDown(DragEvent3D dragEvent3D)
        {
            Transform tf = dragEvent3D.transform;
            tf.DOKill();
            tf.localScale = Vector3.one * 1.5f;
            _initAngle = tf.eulerAngles;
            _initPosition = tf.position;
            tf.gameObject.SetLayer(GameLayer.道具);
            tf.localEulerAngles = Vector3.zero;
            tf.Find(tf.name).SetLocalTransformInfo("点击");

            _triggers = _sceneDataArray.GetGameObject(_toyType.ToString() + "提示组件");

            PlayTipAnimation(tf.name);

            // Only the pressed handler stays enabled, so no other part can be grabbed during this
            // drag.
            foreach (var item in _dragEvent3Ds)
            {
                item.enabled = item == dragEvent3D;
            }

            MonoSingleton<AudioManager>.Ins.PlaySound("YX1903012");

            StopDragTip();
        }

        /// <summary>
        /// The handler is disabled first, so the part can't be grabbed again during the success or
        /// return animations.
        /// </summary>
        private void OnDragEnd(DragEvent3D dragEvent3D)
        {
            _tipTweener?.Kill();
            dragEvent3D.enabled = false;
            string dragObjName = dragEvent3D.name;

            Transform tf = dragEvent3D.gameObject.transform;
            // The part's world position is projected to screen space with the UI camera, then the
            // hint with the same name is ray-tested through the main camera.
            if (_triggers.ToList().Find(n => n.name == dragObjName).IsRayHit(_mainCamera, (Vector2)_uiCamera.WorldToScreenPoint(tf.position)))//检测拼合
            {
                // Replacing the hint's materials with "<type>材质" leaves it in its final look; the
                // blinking tweener was already killed above.
                BackToNormalColor();
                tf.gameObject.SetActive(false);

                _combineEffect.transform.SetTransformInfo(dragObjName);
                _combineEffect.SetActive(true);
                _combineEffect.PlayEffect();

                _successTimes++;

                // On the fourth success neither the hint nor dragging is turned back on; otherwise
                // both resume for the remaining parts.
                if (_successTimes == 4)
                {
                    PlayOptionsHideAnimation();
                    CombineComplete();
                }
                else
                {
                    OpenDragTip();
                    OpenDragEvent();
                }
                _dragEvent3Ds.Remove(dragEvent3D);

                MonoSingleton<AudioManager>.Ins.PlaySound("YX1903001", AudioPlayMode.OnlyOne);

                PutAnimation(dragEvent3D.gameObject);
            }
            else
            {
                tf.Find(dragObjName).SetLocalTransformInfo("初始");
                TipColorBack();

                // Scale, position and rotation all return over 0.35 s. Dragging and the hint
                // resume only when the rotation tween completes, so a part can't be grabbed
                // mid-return.
                tf.DOScale(Vector3.one, 0.35f);
                tf.DOMove(_initPosition, 0.35f);
                tf.DORotate(_initAngle, 0.35f).OnComplete(() =>//动画回去
                {
                    OpenDragEvent();
                    OpenDragTip();
                    tf.gameObject.SetLayer(GameLayer.UI);
                });
            }
        }

        private void OpenDragEvent()
        {
            foreach (var item in _dragEvent3Ds)
            {
                item.enabled = true;
            }
        }

        /// <summary>
        /// The hint's renderers are cached for TipColorBack and BackToNormalColor. The color
        /// ping-pongs between _color1 and _color2 every 0.5 s with endless Yoyo loops until
        /// OnDragEnd kills it. Renderer.material gives each renderer its own material instance.
        /// </summary>
        private void PlayTipAnimation(string dragObjectName)
        {
            _tipMeshRenderers = _triggers.ToList().Find(n => n.name == dragObjectName).GetComponentsInChildren<MeshRenderer>();

            _tipTweener = DoTweenExtension.ColorChange(_color1, _color2, 0.5f, n =>
            {
                for (int i = 0; i < _tipMeshRenderers.Length; i++)
                {
                    _tipMeshRenderers[i].material.color = n;
                }
            }).SetLoops(-1, LoopType.Yoyo);
        }

        private void TipColorBack()
        {
            for (int i = 0; i < _tipMeshRenderers.Length; i++)
            {
                _tipMeshRenderers[i].material.color = _color1;
            }
        }

        private void BackToNormalColor()
        {
            Material material = _sceneData.GetMaterial(_toyType.ToString() + "材质");
            for (int i = 0; i < _tipMeshRenderers.Length; i++)
            {
                _tipMeshRenderers[i].material = material;
            }
        }

        /// <summary>
        /// Stopping first keeps a single repeating hint running; DragTip fires every 3.5 s.
        /// </summary>
        private void OpenDragTip()
        {
            StopDragTip();
            _dragTipCoroutine = MonoSingleton<MyCoroutine>.Ins.InvokeRepeatingWaitForSeconds(DragTip, 3.5f);
        }

        private void StopDragTip()
        {
            if (_dragTipCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_dragTipCoroutine);//取消拖拽提示
            }
        }

        /// <summary>
        /// The random part pulses to 1.2 scale; 6 Yoyo loops of 0.15 s are three out-and-back
        /// cycles (0.9 s) that end at its starting scale.
        /// </summary>
        private void DragTip()
        {
            DragEvent3D dragEvent3D = _dragEvent3Ds.GetRandom();
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1903014");
            dragEvent3D.transform.DOScale(Vector3.one * 1.2f, 0.15f).SetLoops(6, LoopType.Yoyo);//开启拖拽提示
        }

        /// <summary>
        /// Every panel starts at anchored Y -100 and rises to 98. With 4 panels, dragging turns on
        /// after 0.5 + 4 × 0.15 + 0.2 = 1.3 s. Indices above 3 rise without a sound.
        /// </summary>
        private void PlayOptionsShowAnimation()
        {
            _options = _sceneDataArray.GetRectTransform("选项");
            for (int i = 0; i < _options.Length; i++)
            {
                _options[i].SetAnchoredY(-100);
            }
            MonoSingleton<MyCoroutine>.Ins.StartCoroutine(PlayShowAnimationing());

        }

        private IEnumerator PlayShowAnimationing()
        {
            yield return Yielders.GetWaitForSeconds(0.5f);
            PlayStartVoice();
            for (int i = 0; i < _options.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1903008");
                        break;
                    case 1:
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1903009");
                        break;
                    case 2:
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1903010");
                        break;
                    case 3:
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1903011");
                        break;
                }
                _options[i].DOAnchorPosY(98, 0.35f).SetEase(Ease.OutBack);
                yield return Yielders.GetWaitForSeconds(0.15f);
            }
            yield return Yielders.GetWaitForSeconds(0.2f);
            OpenDragTip();
            OpenDragEvent();
        }

        private void PlayOptionsHideAnimation()
        {
            MonoSingleton<MyCoroutine>.Ins.StartCoroutine(PlayHideAnimationing());
        }

        /// <summary>
        /// Panels drop back to -100 in reverse order, 0.15 s apart, after a 0.5 s pause.
        /// </summary>
        private IEnumerator PlayHideAnimationing()
        {
            yield return Yielders.GetWaitForSeconds(0.5f);
            for (int i = _options.Length - 1; i >= 0; i--)
            {
                _options[i].DOAnchorPosY(-100, 0.35f);
                yield return Yielders.GetWaitForSeconds(0.15f);
            }
        }
        #endregion
        #region 剧情流程

        /// <summary>
        /// The character moves linearly from "初始" to targetDesc over moveTime, turns for 0.5 s to
        /// "&lt;type&gt;转", then crossfades to the idle animation. The happy loop "YX1903020"
        /// starts 2.3 s later and SetBabyState stops it. For 风车 the crawl sounds and the sound on
        /// the 1.84 s animation event are skipped.
        /// </summary>
        protected void JOJOShow(float moveTime, string targetDesc = "终点")
        {
            Transform jojo = _sceneData.GetGameObject("JOJO").transform;
            jojo.gameObject.SetActive(true);
            jojo.SetTransformInfo("初始");
            Animator jojoAni = jojo.GetComponent<Animator>();

            jojoAni.AddAnimationEvent("玩具屋_宝宝_爬行转待机", 1.84f, () =>
              {
                  if (_toyType != ToyType.风车)
                      MonoSingleton<AudioManager>.Ins.PlaySound("YX1903016");
              });

            if (_toyType != ToyType.风车)
            {
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1903015");
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1903019");
            }
            jojo.DOMove(jojo.GetTransformInformation(targetDesc).position, moveTime).SetEase(Ease.Linear)
            .OnComplete(()
                         => jojo.DORotate(jojo.GetTransformInformation(_toyType.ToString() + "转").eulerAngles, 0.5f)//转向
                         .OnComplete(() =>
                         {
                             jojoAni.CrossFade("玩具屋_宝宝_爬行转待机", 0.1f);
                             MonoSingleton<AudioManager>.Ins.PlaySound("YX1903021");//开心
                             MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() => Global.PlayLoopSound("YX1903020"), 2.3f);
                         }));//开心
        }

        #region 关卡切换

        /// <summary>
        /// After 2 s the next scene name picks both the voice key and the element name; a scene
        /// with no case keeps an empty element name.
        /// </summary>
        protected void NextStep()
        {
            string nextSceneName = SSingleton<Global>.Ins.GetNextScene("玩玩具");

            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
            {
                string key = SetBabyState(nextSceneName);

                string elementName = string.Empty;
                switch (nextSceneName)
                {
                    case "喂食":
                        elementName = "勺子浮想UI";
                        break;
                    case "睡觉":
                        elementName = "睡觉浮想框UI";
                        break;
                    case "洗澡":
                        elementName = "喷头想框UI";
                        break;
                }

                PlayVoiceEnd(key, nextSceneName, "玩玩具场景", elementName);
            }, 2f);
        }
        /// <summary>
        /// An empty key only logs an error; the voice call and the transition in its completion
        /// callback still run.
        /// </summary>
        private void PlayVoiceEnd(string key, string nextScene, string curSceneName, string elementName)
        {
            if (key == string.Empty)
            {
                DebugBuild.LogError(_toyType.ToString() + "音频key不存在!");
            }
            Global.PlayVoice(key, () =>
            {
                SSingleton<Global>.Ins.ShowNextScene(_curScene, nextScene, _toyType.ToString(), 3, curSceneName, elementName);   //全屏过度动画
            });
        }

        /// <summary>
        /// For 喂食 and 睡觉, after 1.5 s the happy loop is destroyed and a new loop and animation
        /// start; 喂食 also places the effect at "玩玩具&lt;type&gt;" and shows it 0.2 s later. 洗澡 swaps
        /// the diaper texture at once. Any other name returns an empty key.
        /// </summary>
        private string SetBabyState(string nextSceneName)
        {
            GameObject jojo = _sceneData.GetGameObject("JOJO");
            SceneData jojoData = jojo.GetComponent<SceneData>();

            string key = string.Empty;
            switch (nextSceneName)
            {
                case "喂食":
                    key = "vYX1904006";
                    MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(
                    () =>
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1903020");
                        Global.PlayLoopSound("YX1905010");
                        GameObject wantObj = jojoData.GetGameObject("肚子饿特效");
                        wantObj.transform.SetLocalTransformInfo("玩玩具" + _toyType);
                        MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(()
                        => wantObj.SetActive(true), 0.2f);
                        jojo.GetComponent<Animator>().CrossFade("玩具屋_宝宝_肚子饿", 0.2f);
                    }, 1.5f);
                    break;
                case "睡觉":
                    key = "vYX1903009";
                    MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(
                    () =>
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1903020");
                        Global.PlayLoopSound("YX1903018");
                        jojo.GetComponent<Animator>().CrossFade("玩具屋_JOJO_困了", 0.2f);
                    }, 1.5f);
                    break;
                case "洗澡":
                    key = "vYX1903005";
                    Texture texture = jojoData.GetTexture("尿布污渍贴图");
                    jojoData.GetSkinnedMeshRenderer("JOJO尿布").materials[0].SetTexture("_MainTex", texture);
                    break;
            }
            return key;
        }

        #endregion
        #endregion
    }
}
