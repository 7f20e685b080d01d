/*
 * Drives a button that sends the player to the next care activity. OnAwake reads the background,
 * the icon image and six named sprites from the SceneData on the GameObject, and hooks the child's
 * DownEvent. A caller sets the page-path context with SetCurSceneElement. ShowNextScene then picks
 * the icon for the target scene, and ShowButton places and pops the button, starts the icon
 * pulsing and can add an auto-load timeout. A tap or that timeout reports the page path and calls
 * LoadScene, which registers a progress callback before handing off to Global's loader.
 */
using DG.Tweening;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ILRuntime.Redstone;
using Talmenix.Uno.Lib;
using Talmenix.CodingTools;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;

namespace Main.ELLAZA.Scenes
{
    public class SceneLoad : CommonSComp
    {
        private Dictionary<string, Sprite> _spriteDics;
        private Transform _backImage;
        private Image _loadImage;
        private Vector3 _loadImageScale;
        private string _sceneName;
        private string _nextStateName;
        private Transform _child;
        private DownEvent _downEvent;
        private string _curSceneName;
        private string _elementName;
        private bool _isLoadOver;

        protected override void OnAwake(object[] args)
        {
            var domain = gameObject.GetComponent<SceneData>();
            _child = transform.GetChild(0);
            _backImage =domain.GetTransform("底图");
            _loadImage = domain.GetTransform("类型").GetComponent<Image>();
            _spriteDics = new Dictionary<string, Sprite>();
            // These keys must match the names ShowNextScene looks up; a missing key throws there.
            _spriteDics.Add("洗澡", domain.GetSprite("洗澡"));
            _spriteDics.Add("火车", domain.GetSprite("火车"));
            _spriteDics.Add("积木", domain.GetSprite("积木"));
            _spriteDics.Add("风车", domain.GetSprite("风车"));
            _spriteDics.Add("喂食", domain.GetSprite("喂食"));
            _spriteDics.Add("睡觉", domain.GetSprite("睡觉"));

            _downEvent = _child.GetComponent<DownEvent>();
            _downEvent.OnDown(OnDown);
        }

        void OnDown(DownEvent downEvent)
        {
            Global.CollectSendAioloPagePath(_curSceneName, _elementName);

            // Drops the pending auto-load timeout so a tap and the timer cannot both load the
            // scene.
            Time.Remove(this);

            // Disabled so repeated taps during the scale animation do nothing.
            downEvent.enabled = false;

            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902080");

            // Kills the endless pulse and restores the scale saved before it began, so PlayScale
            // starts from the resting size.
            _loadImage.transform.DOKill();
            _loadImage.transform.localScale = _loadImageScale;
            _loadImage.transform.PlayScale(() =>
            {
                //这里必须在切换场景之前 要先执行完否则会报错
                DebugBuild.LogError(_sceneName);
                LoadScene(_sceneName);
            });
        }

        public void SetCurSceneElement(string curSceneName, string elementName)
        {
            _curSceneName = curSceneName;
            _elementName = elementName;
        }

        public void ShowNextScene(string sceneName, string curStateName, float duration)
        {
            _sceneName = sceneName;

            switch (_sceneName)
            {
                case "喂食":
                    // Food picks its type from Global but always shows the fixed '喂食' sprite.
                    Global.Ins.FoodType = Global.Ins.GetFoodType1();
                        _nextStateName = _sceneName;
                    _loadImage.sprite = _spriteDics[_nextStateName];
                    break;
                case "玩玩具":
                    Global.Ins.ToyType = Global.Ins.GetToyType();
                    // The sprite key is the enum name of the chosen ToyType, so that name must be
                    // one of the keys added in OnAwake.
                    _nextStateName = Global.Ins.ToyType.ToString();
                    _loadImage.sprite = _spriteDics[_nextStateName];
                    break;
                case "洗澡":
                    _nextStateName = _sceneName;
                    _loadImage.sprite = _spriteDics[_nextStateName];
                    break;
                case "睡觉":
                    _nextStateName = _sceneName;
                    _loadImage.sprite = _spriteDics[_nextStateName];
                    break;
                case "开始场景":
                    _nextStateName = _sceneName;
                    // The start scene shows no sprite, but its layout is still applied by name
                    // below.
                    _loadImage.sprite = null;
                    break;
                // Any other name leaves _nextStateName and the sprite from the previous call
                // unchanged.
                default:
                    break;
            }

            // The icon's rect layout is looked up by the state name, so its size and position
            // follow the chosen activity.
            _loadImage.rectTransform.SetRectTransformInfo(_nextStateName);

            ShowButton(curStateName, duration);
        }

        public void ShowButton(string curStateName, float duration)
        {
            // Stays disabled until the pop-in animation ends so the button cannot be tapped
            // mid-animation.
            _downEvent.enabled = false;

            // The stored layout's position is applied at once; its scale is only the pop-in
            // target.
            var info = _child.GetLocalTransformInformation(curStateName);
            _child.localPosition = info.localPosition;

            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902037");

            // Pop-in grows to 1.2 times the stored scale over 0.25 s, then settles back over 0.1
            // s; a stored scale of 1 goes to 1.2 and then back to 1.
            _child.DOScale(info.localScale * 1.2f, 0.25f).OnComplete(() =>
            {
                _child.DOScale(info.localScale, 0.1f).OnComplete(() =>
                {
                    // Saved here so OnDown can restore the resting scale after killing the pulse.
                    _loadImageScale = _loadImage.transform.localScale;

                    // Loops forever (-1) in yoyo mode between 1x and 1.1x until DOKill stops it.
                    _loadImage.transform.DOScale(_loadImageScale * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);

                    // A duration of zero or less adds no auto-load, so the player must tap.
                    if (duration > 0)
                    {
                        Time.AddTimeout(this, () =>
                        {
                            Global.CollectSendAioloPagePath(_curSceneName, _elementName);

                            // Disables the button so a tap after the timeout fires cannot start a
                            // second load.
                            _downEvent.enabled = false;

                            _loadImage.transform.DOKill();

                            LoadScene(_sceneName);
                        }, duration);
                    }

                    _downEvent.enabled = true;
				});
            });
        }

        public void LoadScene(string sceneName, Action complete = null)
        {
            // Registered before Global.Ins.LoadScene is called; complete runs only when progress
            // equals exactly 1, and without complete the callback only logs.
            LoadSceneManager.OnProgress(value =>
            {
                if (value == 1)
                {
                    DebugBuild.LogError("场景加载完毕");

                    if (complete != null)
                        complete();
                }
            });

            Global.Ins.LoadScene(sceneName, "Loading");
        }

        /// <summary>
        /// Loads the scene through Addressables, polls each frame until Completed sets _isLoadOver,
        /// then activates the scene and expands the transition.
        /// </summary>
        private IEnumerator CheckLoad(string sceneName)
        {
            _isLoadOver = false;
            // activateOnLoad is false, so the scene stays inactive until ActivateAsync below.
            AsyncOperationHandle<SceneInstance> scene = Addressables.LoadSceneAsync(sceneName, LoadSceneMode.Single, false);
            scene.Completed += (value) =>
            {
                _isLoadOver = true;
            };

            while (true)
            {
                if (_isLoadOver)
                {
                    yield return scene.Result.ActivateAsync();
                    SceneTrans.Expand(false, 0.5f);
                    // Resets the flag so a later call starts from the not-loaded state.
                    _isLoadOver = false;
                    yield break;
                }

                yield return null;
            }
        }
    }
}
