/*
 * Runs the opening bedroom scene. Awake sends statistics, wires the back button, asks Global for
 * the next scene and shows the mother's dialog. The first entry gets a two-line introduction;
 * later entries get one line from Global. When the dialog ends, a voice plays while the camera
 * moves to the bedside. When that voice ends, EnterInteractive has the baby speak a line for the
 * chosen scene and then hands off to Global.ShowNextScene. _nextSceneName and _elementName are set
 * in Awake and read by these later callbacks.
 */
using System;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using Main.ELLAZA.Scenes.PlayToysScene;
using UnityEngine;
using UnityEngine.UI;

namespace Main.ELLAZA.Scenes.StartScene
{
    [SceneEntrance("开始场景")]
    public class StartScene : SScene
    {
        /// <summary>
        /// Set once in Awake from Global. It picks the baby's state, the dialog voice, the baby's
        /// line and the scene to show next.
        /// </summary>
        string _nextSceneName;
        /// <summary>
        /// This is passed to ShowNextScene. It stays null when the next scene matches none of the
        /// three cases below.
        /// </summary>
        string _elementName;
        protected override void Awake()
        {
            SSingleton<Global>.Ins.UpdateSceneChange();
            Global.CollectSendUA("JOJO004", "开场卧室进入数");
            Global.CollectSendAioloPagePath("开场卧室");
            SSingleton<Global>.Ins.HideAdvertising();
            var backButton = ILRSObjectRegistry.GetByID("返回");
            // Statistics are sent on press. The main scene loads only after the button's scale
            // animation finishes.
            backButton.OnDown(() =>
            {
                Global.CollectSendUA("JOJO005", "开场卧室退出数");
                Global.CollectSendAioloPagePath("开场卧室", "返回按钮");
                backButton.PlayScale(() => { LoadSceneManager.LoadScene("主场景"); });
            });
            AudioManager.Ins.PlayBgm("bgm4");
            var mainCamera = ILRSObjectRegistry.GetByID("MainCamera");
            PlayStartSound(SSingleton<Global>.Ins.SaveData.StartELLAZACryIndex);
            _nextSceneName = SSingleton<Global>.Ins.GetNextScene();
            switch (_nextSceneName)
            {
                case "喂食":
                    _elementName = "勺子浮想UI";
                    break;
                case "洗澡":
                    _elementName = "喷头浮想UI";
                    break;
                case "玩玩具":
                    _elementName = "玩具浮想UI";
                    break;
            }

            // The bath state is applied at once. The feeding state waits until the camera reaches
            // the bedside. The toy scene needs no state.
            if (_nextSceneName == "洗澡")
            {
                SetBabyState(_nextSceneName);
            }

            // In this branch the flag is cleared and saved within Awake, without waiting for the
            // dialogs' callback.
            if (SSingleton<Global>.Ins.SaveData.IsFirstEnterMainScene)
            {
                SSingleton<Global>.Ins.AddDialogBoxScomp(this).ShowDialogs(new[] { "vYX1901004", "vYX1901001" }
                    , new[] { "你好啊！我是JOJO的妈妈！", "妈妈今天要做卫生！你来帮忙照顾JOJO吧！" }
                    , new string[] { "打招呼", "期待" }, () =>
                    {
                        // The voice and the camera move start together. EnterInteractive is
                        // reached through the voice's end callback, not the tween's.
                        Global.PlayVoice("vYX1901003", EnterInteractive);
                        mainCamera.transform.DOMove(mainCamera.transform.GetPosition("床头位置"), 2.5f)
                            .SetEase(Ease.InOutBack, 0.5f).OnComplete(() =>
                            {
                                if (_nextSceneName == "喂食")
                                {
                                    SetBabyState(_nextSceneName);
                                }
                            });
                    });
                SSingleton<Global>.Ins.SaveData.UpdateStartVoiceContentIndex();
                SSingleton<Global>.Ins.SaveData.IsFirstEnterMainScene = false;
                SSingleton<Global>.Ins.Save();
            }
            else
            {
                // Unlike the first-entry branch, here the voice index is advanced and saved only
                // inside the callback, after the dialog ends.
                SSingleton<Global>.Ins.AddDialogBoxScomp(this).ShowDialog(SSingleton<Global>.Ins.GetMomVoice(),
                    SSingleton<Global>.Ins.GetMomContent(), SSingleton<Global>.Ins.GetMomAni(), () =>
                    {
                        Global.PlayVoice(SSingleton<Global>.Ins.GetNextSceneVoice(_nextSceneName), EnterInteractive);
                        mainCamera.transform.DOMove(mainCamera.transform.GetPosition("床头位置"), 2.5f)
                            .SetEase(Ease.InOutBack, 0.5f).OnComplete(() =>
                            {
                                if (_nextSceneName == "喂食")
                                {
                                    SetBabyState(_nextSceneName);
                                }
                            });
                        SSingleton<Global>.Ins.SaveData.UpdateStartVoiceContentIndex();
                        SSingleton<Global>.Ins.Save();
                    });
            }
        }

        /// <summary>
        /// Stops the opening sound if it is playing, then has the baby speak. The hand-off to the
        /// next scene happens only after the baby's voice ends.
        /// </summary>
        private void EnterInteractive()
        {
            AudioManager.Ins.GetAudio("YX1901001")?.Stop();
            Time.Remove(this);
            PlayJOJOAni(_nextSceneName, () =>
            {
                SSingleton<Global>.Ins.ShowNextScene(this, _nextSceneName, "开始场景", 3, "开场卧室", _elementName);
                // The same opening sound restarts after the hand-off, this time looping.
                PlayStartSound(SSingleton<Global>.Ins.SaveData.StartELLAZACryIndex, true);
            });
        }

        /// <summary>
        /// Bath swaps the diaper's main texture for the stain texture. Feeding loops a sound and
        /// shows the hunger effect. Toys and unknown names change nothing.
        /// </summary>
        void SetBabyState(string nextSceneName)
        {
            SceneData sceneData = ILRSObjectRegistry.GetByID("JOJO_NOani_0").GetComponent<SceneData>();
            switch (nextSceneName)
            {
                case "洗澡":
                    // Reading Unity's materials property gives this renderer its own material
                    // instances, so the stain texture stays on this diaper.
                    sceneData.GetSkinnedMeshRenderer("JOJO尿布").materials[0]
                        .SetTexture("_MainTex", sceneData.GetTexture("尿布污渍贴图"));
                    break;
                case "喂食":
                {
                    Global.PlayLoopSound("YX1905010");
                    var hungryEffect = sceneData.GetGameObject("肚子饿特效");
                    hungryEffect.SetActive(true);
                    break;
                }
                case "玩玩具":
                    break;
            }
        }

        /// <summary>
        /// Awake calls this without looping; EnterInteractive calls it with looping after the
        /// hand-off.
        /// </summary>
        void PlayStartSound(int soundIndex, bool isLoop = false)
        {
            AudioManager.Ins.PlaySound("YX1901001", new AudioPlayOptions
            {
                FadeOptions = new AudioFadeOptions(2.5f, 0.5f, 1f),
                Loop = isLoop
            });
        }

        /// <summary>
        /// Speak stays true until the voice ends; an unknown needItem leaves Speak on and never
        /// calls complete.
        /// </summary>
        void PlayJOJOAni(string needItem, Action complete)
        {
            ILRSObjectRegistry.GetByID("JOJO_NOani_0").GetComponent<Animator>().SetBool("Speak", true);
            // The three cases differ only in the voice id. Each one fetches the Animator again to
            // clear Speak before invoking complete.
            switch (needItem)
            {
                case "玩玩具":
                    Global.PlayVoice("vYX1901008", () =>
                    {
                        ILRSObjectRegistry.GetByID("JOJO_NOani_0").GetComponent<Animator>().SetBool("Speak", false);
                        complete?.Invoke();
                    });
                    break;
                case "洗澡":
                    Global.PlayVoice("vYX1901009", () =>
                    {
                        ILRSObjectRegistry.GetByID("JOJO_NOani_0").GetComponent<Animator>().SetBool("Speak", false);
                        complete?.Invoke();
                    });
                    break;
                case "喂食":
                    Global.PlayVoice("vYX1902022", () =>
                    {
                        ILRSObjectRegistry.GetByID("JOJO_NOani_0").GetComponent<Animator>().SetBool("Speak", false);
                        complete?.Invoke();
                    });
                    break;
            }
        }
    }
}
