/*
 * Holds cross-scene game state and helpers behind one singleton: camera tweens, audio playback
 * wrappers, saved progress, scene ordering, picking food and toy types at random, the back button,
 * scene loading, gravity and event tracking. Awake loads the save record into SaveData from
 * DataSave, and most getters read or change that record, so Awake must run before them. Progress
 * moves through GetNextScene, which walks one of three fixed scene orders chosen by
 * SaveData.SceneChangeIndex. ShowNextScene calls Save before handing off to the SceneLoad
 * component. Every scene change through LoadScene closes the page statistic for the old scene and
 * opens one for the new scene.
 */
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.CodingTools.LitJson;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using static UnityEngine.Object;
using static UnityEngine.ParticleSystem;
using static UnityEngine.Random;
using UnityEngine.UI;

namespace Main.ELLAZA.Scenes
{
    /// <summary>
    /// 
    /// 全局类
    /// 1.场景切换
    /// 2.对话框
    /// 3.加载
    /// 
    /// </summary>
    public partial class Global : SSingleton<Global>
    {
        public Global() : base(true)
        {
        }

        #region 相机运动

        /// <summary>
        /// 相机移动
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="desc"></param>
        /// <param name="time"></param>
        /// <param name="action"></param>
        /// <param name="ease"></param>
        public static void CameraMove(Camera camera, string desc, float time, System.Action action, Ease ease = Ease.Unset)
        {
            CameraMove(camera.transform, desc, time, action, ease);
        }
        /// <summary>
        /// 相机移动
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="desc"></param>
        /// <param name="time"></param>
        /// <param name="action"></param>
        /// <param name="ease"></param>
        public static void CameraMove(Transform camera, string desc, float time, System.Action action, Ease ease = Ease.Unset)
        {
            // The target pose comes from GetCameraInformation by its description key, and both
            // tweens below read it.
            CameraInfo.Information info = camera.GetCameraInformation(desc);
            // Rotation and movement run side by side with the same duration and ease, so the
            // camera reaches its target angle and position together.
            camera.DORotate(info.eulerAngles, time).SetEase(ease);
            // Only the move tween carries the callback; the rotation tween has the same duration,
            // so it ends at the same moment and needs none.
            camera.DOMove(info.position, time).SetEase(ease).OnComplete(() => { action?.Invoke(); });
        }

        #endregion

        /// <summary>
        /// 饭的类型
        /// </summary>
        List<FoodType> _foodTypes1 = new List<FoodType> { FoodType.鸡蛋羹, FoodType.米糊 };
        /// <summary>
        /// 饭的类型
        /// </summary>
        List<FoodType> _foodTypes2 = new List<FoodType> { FoodType.果汁, FoodType.水果沙拉 };

        /// <summary>
        /// 玩具的类型
        /// </summary>
        List<ToyType> _toyTypes = new List<ToyType> { ToyType.火车, ToyType.积木, ToyType.风车 };

        /// <summary>
        /// 场景切换顺序
        /// </summary>
        string[] _sceneChangeTypes1 = new string[] { "喂食", "玩玩具", "洗澡", "睡觉" };
        /// <summary>
        /// Each array lists all four scene names in a different order. GetNextScene picks one by
        /// SaveData.SceneChangeIndex (0, 1 or 2). In every order "睡觉" comes last.
        /// </summary>
        string[] _sceneChangeTypes2 = new string[] { "玩玩具", "喂食", "洗澡", "睡觉" };
        string[] _sceneChangeTypes3 = new string[] { "洗澡", "喂食", "玩玩具", "睡觉" };

        /// <summary>
        /// 开始场景，给的内容
        /// </summary>
        string[] _startSceneVoiceContents = new string[] { "妈妈今天要做卫生！你来帮忙照顾JOJO吧！", "咳咳咳，妈妈今天感冒了！一起帮忙照顾一下JOJO！", "妈妈要去做家务了，帮我照顾一下JOJO！" };
        /// <summary>
        /// Index-aligned with _startSceneVoiceContents and _startSceneVoices: entry i of each array
        /// goes with entry i of the others, all chosen by SaveData.StartVoiceContentIndex.
        /// </summary>
        string[] _startSceneAniName = new string[] { "期待", "咳嗽", "期待" };
        string[] _startSceneVoices = new string[] { "vYX1901001", "vYX1901002", "vYX1901005" };


        /// <summary>
        /// 睡觉场景结束，给妈妈看
        /// </summary>
        string[] _sleepSceneVoiceContents = new string[]
        {
            "喔~，JOJO睡得真香，谢谢你的帮助，晚安！",
            "你把JOJO照顾得真不错，谢谢你，明天见！",
            "你真是个小帮手，JOJO照顾得真好，晚安！"
        };
        /// <summary>
        /// Index-aligned with _sleepSceneVoiceContents and read through the same
        /// StartVoiceContentIndex, so the closing line matches the opening one.
        /// </summary>
        string[] _sleepSceneVoices = new string[] { "vYX1905002", "vYX1905008", "vYX1905009" };

        public FoodType FoodType = FoodType.Null;
        public ToyType ToyType = ToyType.Null;

        /// <summary>
        /// 当前环节名称
        /// </summary>
        public string LinkName;

        #region 游戏调试

        /// <summary>
        /// 游戏调试模式
        /// </summary>
        public static bool IsDebug => LazyEasyAccess<BasicEntry>.Ins.IsDebugBuild();

        #endregion

        #region 音效

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="key"></param>
        public async static void PlaySound(string key, Action complete)
        {
            // The method is async void, so callers can't await it; the complete callback is the
            // only signal that playback has ended.
            var audio = await MonoSingleton<AudioManager>.Ins.PlaySoundAsync(key, AudioPlayMode.OnceIfExist);
            // The listener is attached only after the await resumes, so it is tied to the
            // AudioData that PlaySoundAsync returned.
            audio.Complete.AddListener(() => { complete?.Invoke(); });
        }
        /// <summary>
        /// 播放音效,按照取得音频长度，播放
        /// </summary>
        /// <param name="key"></param>
        /// <param name="complete"></param>
        public async static void PlaySoundTween(string key,Action complete)
        {
            var audio = await MonoSingleton<AudioManager>.Ins.PlaySoundAsync(key, AudioPlayMode.OnceIfExist);
            float start = 0;
            // This tweens a throwaway float from 0 to audio.Length over audio.Length seconds, so
            // the callback runs on DOTween's timer and not on the audio's Complete event. For
            // example, a clip 2.5 seconds long fires complete 2.5 seconds after the await resumes.
            DOTween.To(() => start, (x) => start = x, audio.Length, audio.Length).OnComplete(() =>
              {
                  complete?.Invoke();
              });
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="key"></param>
        public async static void PlayLoopSound(string key)
        {
            var audio = await MonoSingleton<AudioManager>.Ins.PlaySoundAsync(key, AudioPlayMode.OnceIfExist);
            // Looping is switched on after playback has started, on the AudioData returned by
            // PlaySoundAsync.
            audio.IsLoop = true;
        }

        /// <summary>
        /// 播放声音
        /// </summary>
        /// <param name="key"></param>
        public static async void PlayVoice(string key, Action complete)
        {
            var audio = await MonoSingleton<AudioManager>.Ins.PlayVoiceAsync(key);
            audio.Complete.AddListener(() => { complete?.Invoke(); });
        }
        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="key"></param>
        public async static void PlayBgm(string key, Action complete)
        {
            // default(AudioPlayMode) passes the enum's zero value as the play mode.
            var audio = await MonoSingleton<AudioManager>.Ins.PlayBgmAsync(key, default(AudioPlayMode), true);
            audio.Complete.AddListener(() => { complete?.Invoke(); });
        }

        /// <summary>
        /// 播放声音,并且返回播放时间
        /// </summary>
        /// <param name="key"></param>
        public static async Task<AudioData> PlayVoiceLength(string key, Action complete = null)
        {
            // Same as PlayVoice, but it returns the AudioData so a caller can await it and read
            // values such as Length. The callback is still registered before the return.
            var audio = await MonoSingleton<AudioManager>.Ins.PlayVoiceAsync(key);
            audio.Complete.AddListener(() => { complete?.Invoke(); });
            return audio;
        }
        #endregion

        #region 保存游戏进度

        /// <summary>
        /// 存档数据
        /// </summary>
        public CareBabyData SaveData { get; private set; }

        /// <summary>
        /// Used both as the DataSave init argument and as the key under which the JSON save string
        /// is read and written.
        /// </summary>
        public const string DATA_DESC = ".宝贝来当家";

        /// <summary>
        /// 初始化存储数据
        /// </summary>
        void InitSaveData()
        {
            // DataSave must be initialised with the key before GetString is called on it.
            DataSave.Init(DATA_DESC);
            string jsonStr = DataSave.GetString(DATA_DESC);

            // A missing entry (null) starts a fresh CareBabyData; otherwise the stored JSON is
            // turned back into the record with LitJson.
            SaveData = jsonStr == null ? new CareBabyData() : JsonMapper.ToObject<CareBabyData>(jsonStr);
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        public void UpdateSceneChange()
        {
            // Dropping the cached order makes the next GetNextScene rebuild it from the index that
            // UpdateSceneChangeIndex has just changed.
            SceneChangeTypes?.Clear();
            SceneChangeTypes = null;
            SaveData.UpdateSceneChangeIndex();
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // SaveData is null only before InitSaveData has run; then nothing is written and an
            // error is logged instead.
            if (SaveData != null)
            {
                // The whole record is written as one JSON string under DATA_DESC, so everything
                // changed on SaveData since the last Save goes out together.
                string saveStr = JsonMapper.ToJson(SaveData);

                DataSave.SetValue(DATA_DESC, saveStr);
                return;
            }
            DebugBuild.LogError($"存档数据为空!");
        }
        #endregion
        private bool _isEnter = false;//从：主场景-》某场景，避免用户埋点太多问题

        /// <summary>
        /// 友盟场景
        /// </summary>
        string _umengSceneName;

        protected override void Awake()
        {
            // The save record has to be loaded first, because the type getters and voice getters
            // all read SaveData.
            InitSaveData();
            WindowDebug.Num = 6;

            // _isEnter is set right after this check, so the "欢迎页面" page statistic opens only on
            // this instance's first Awake.
            if (!_isEnter)
            {
                _umengSceneName = "欢迎页面";
                CollectPageBegin(_umengSceneName);
            }
            _isEnter = true;
        }

        /// <summary>
        /// 打开反馈页面
        /// </summary>
        public static void OpenFeedback()
        {
            // The protocol call carries one "data" entry holding the FAQ JSON built by Json().
            UNI.Native.OpenProtocolForSuccess("talmenix://business/openFeedback", new Dictionary<string, string>()
            {
                { "data",Json() }
            });
        }

        /// <summary>
        /// 问题反馈Json
        /// </summary>
        /// <returns></returns>
        static string Json()
        {
            var list1 = new List<string>() { "请先确认游戏是最新版本，然后清空手机上其他软件的进程在试试。若仍然无法解锁，请反馈给我们您的手机型号、系统版本、闪退游戏名称。" };
            var list2 = new List<string>() { "请先确认游戏是最新版本，如果已是最新版本，则麻烦清空下游戏进程，再次打开游戏。", };
            // Maps each question text to a list of answer strings; BBJson serializes this as a
            // JSON object of string arrays.
            var list = new Dictionary<string, List<string>>() { { "游戏黑屏闪退怎么办？", list1 }, { "游戏没有背景音乐？", list2 } };
            string json = BBJson.Serialize(list);
            // The serialized text is also written to the error log before being returned.
            DebugBuild.LogError(json);
            return json;
        }

        #region 类型获取

        /// <summary>
        /// 场景切换类
        /// </summary>
        public List<string> SceneChangeTypes;

        /// <summary>
        /// 饭的类型
        /// </summary>
        /// <returns></returns>
        public FoodType GetFoodType1()
        {
            // Draws without repeats from the list kept in SaveData, refilling it from _foodTypes1
            // once it is empty.
            return RandomItem(SaveData.StaticFoodTypes1, _foodTypes1);
        }
        /// <summary>
        /// 饭的类型
        /// </summary>
        /// <returns></returns>
        public FoodType GetFoodType2()
        {
            return RandomItem(SaveData.StaticFoodTypes2, _foodTypes2);
        }
        /// <summary>
        /// 玩具类型
        /// </summary>
        /// <returns></returns>
        public ToyType GetToyType()
        {
            return RandomItem(SaveData.StaticToyTypes, _toyTypes);
        }


        #region 各个Scene的oldSceneVoice
        /// <summary>
        /// 声音
        /// </summary>
        /// <param name="nextSceneName"></param>
        /// <returns></returns>
        public string GetNextSceneVoice(string nextSceneName)
        {

            // Only three scene names have a transition voice key. "睡觉" and any other name fall
            // through to string.Empty.
            switch (nextSceneName)
            {
                case "喂食":
                    return "vYX1901003";
                case "玩玩具":
                    return "vYX1901006";
                case "洗澡":
                    return "vYX1901007";
            }
            return string.Empty;
        }
        /// <summary>
        /// 随机声音，图片，字幕
        /// </summary>
        /// <returns></returns>
        public string GetMomVoice()
        {
            // StartVoiceContentIndex must lie in 0..2 to index these three-element arrays. The
            // five getters share it, so voice, subtitle, animation and closing lines stay matched.
            return _startSceneVoices[SaveData.StartVoiceContentIndex];
        }

        public string GetMomContent()
        {
            return _startSceneVoiceContents[SaveData.StartVoiceContentIndex];
        }
        public string GetMomAni()
        {
            return _startSceneAniName[SaveData.StartVoiceContentIndex];
        }

        public string GetSleepOverVoice()
        {
            return _sleepSceneVoices[SaveData.StartVoiceContentIndex];

        }
        public string GetSleepOverContent()
        {
            return _sleepSceneVoiceContents[SaveData.StartVoiceContentIndex];
        }

        #endregion

        /// <summary>
        /// 获取下一个场景名称(取第一项)
        /// </summary>
        /// <param name="curSceneName"></param>
        /// <returns></returns>
        public string GetNextScene(string curSceneName = null)
        {
            #region 各个场景Id
            // The order is built lazily on first use and again after UpdateSceneChange sets it to
            // null.
            if (SceneChangeTypes == null)
            {
                SceneChangeTypes = new List<string>();
            }
            // An empty list is refilled from the order for the current SceneChangeIndex. If the
            // index is outside 0..2, only an error is logged, the list stays empty, and the
            // indexing below throws.
            if (SceneChangeTypes.Count == 0)
            {
                switch (SaveData.SceneChangeIndex)
                {
                    case 0:
                        SceneChangeTypes.AddRange(_sceneChangeTypes1);
                        break;
                    case 1:
                        SceneChangeTypes.AddRange(_sceneChangeTypes2);
                        break;
                    case 2:
                        SceneChangeTypes.AddRange(_sceneChangeTypes3);
                        break;
                    default:
                        DebugBuild.LogError($"错误！");
                        break;
                }
            }
            #endregion

            // With a current scene given, every entry up to and including it is dropped, so the
            // next entry follows it. Example with index 1: the list is ["玩玩具","喂食","洗澡","睡觉"];
            // GetNextScene("喂食") removes the first two entries, returns "洗澡" and leaves ["睡觉"].
            if (curSceneName != null)
            {
                int curIndex = -1;
                for (int i = 0; i < SceneChangeTypes.Count; i++)
                {
                    if (SceneChangeTypes[i].Equals(curSceneName))
                    {
                        curIndex = i;
                        break;
                    }
                }
                // A name not in the list removes nothing, and the current head is returned.
                if (curIndex != -1)
                {
                    SceneChangeTypes.RemoveRange(0, curIndex + 1);
                }
            }

            // The returned scene is also removed, so a call with no argument moves one step along
            // the order. Once the list is empty, the next call refills it from the full order.
            string nextSceneType = SceneChangeTypes[0];
            SceneChangeTypes.RemoveAt(0);
            return nextSceneType;
        }

        //随机选择一个
        T RandomItem<T>(List<T> list, List<T> items)
        {
            // A null list is replaced only by a local new list; the empty-list refill below then
            // fills that local list.
            if (list == null)
            {
                list = new List<T>();
            }

            // This refill makes the picks work like a draw-without-replacement bag: with two
            // items, two calls return each once, and the third call refills and starts over.
            if (list.Count == 0)
            {
                list.AddRange(items);
            }
            // The list passed in is changed in place, so a list held by SaveData keeps its
            // remaining items until the next Save.
            return GetRandomRemove(list);
        }

        public static T GetRandomRemove<T>(List<T> list)
        {
            if (list == null || list.Count == 0) return default;
            // The int overload of UnityEngine.Random.Range excludes its maximum, so the index lies
            // in 0..Count-1.
            T t = list[Range(0, list.Count)];
            // Remove drops the first equal element, which matters only when the list holds
            // duplicates.
            list.Remove(t);
            return t;
        }
        #endregion

        #region 返回按钮

        /// <summary>
        /// 返回主场景
        /// </summary>
        /// <param name="backButton"></param>
        public void AddBackButtonEvent(GameObject backButton)
        {
            // The handler registered here sends the tracking event for the current step, plays the
            // button animation, and then goes back to "主场景".
            backButton.OnDown(() =>
            {
                #region 这里进来值有可能是null
                // Each known LinkName sends one UA id together with a page-path event for its
                // module. An unknown non-empty name sends nothing but is still cleared below.
                if (LinkName != null && LinkName != string.Empty)
                {
                    switch (LinkName)
                    {
                        #region 喂食模块
                        #region 米糊
                        case "米糊":
                            CollectSendUA("JOJO008", "做饭喂食场景做米糊返回数");
                            CollectSendAioloPagePath("做饭喂食场景", "返回按钮");
                            break;
                        #endregion
                        #region 鸡蛋殳
                        case "鸡蛋羹":
                            CollectSendUA("JOJO011", "做饭喂食场景做鸡蛋羹返回数");
                            CollectSendAioloPagePath("做饭喂食场景", "返回按钮");
                            break;
                        #endregion
                        #region 水果沙拉
                        case "水果沙拉":
                            CollectSendUA("JOJO014", "做饭喂食场景做水果沙拉返回数");
                            CollectSendAioloPagePath("做饭喂食场景", "返回按钮");
                            break;
                        #endregion
                        #region 果汁
                        case "果汁":
                            CollectSendUA("JOJO017", "做饭喂食场景做果汁返回数");
                            CollectSendAioloPagePath("做饭喂食场景", "返回按钮");
                            break;
                        #endregion
                        #endregion
                        #region 玩玩具模块

                        #region 火车
                        case "火车":
                            CollectSendUA("JOJO020", "玩玩具场景拼火车返回数");
                            CollectSendAioloPagePath("玩玩具场景", "返回按钮");
                            break;
                        #endregion
                        #region 积木
                        case "积木":
                            CollectSendUA("JOJO023", "玩玩具场景搭积木房子返回数");
                            CollectSendAioloPagePath("玩玩具场景", "返回按钮");
                            break;
                        #endregion
                        #region 风车
                        case "风车":
                            CollectSendUA("JOJO026", "玩玩具场景荷兰风车返回数");
                            CollectSendAioloPagePath("玩玩具场景", "返回按钮");
                            break;
                        #endregion
                        #endregion
                        #region 洗澡模块
                        #region 脱尿布
                        case "脱尿布":
                            CollectSendUA("JOJO029", "洗澡场景脱尿布返回数");
                            CollectSendAioloPagePath("洗澡场景", "返回按钮");
                            break;
                        #endregion
                        #region 洗澡
                        case "洗澡":
                            CollectSendUA("JOJO032", "洗澡场景洗澡返回数");
                            CollectSendAioloPagePath("洗澡场景", "返回按钮");
                            break;
                        #endregion
                        #region 穿尿布
                        case "穿尿布":
                            CollectSendUA("JOJO035", "洗澡场景穿尿布返回数");
                            CollectSendAioloPagePath("洗澡场景", "返回按钮");
                            break;
                        #endregion
                        #endregion
                        #region 睡觉模块
                        #region 泡奶粉
                        case "泡奶粉":
                            CollectSendUA("JOJO038", "睡觉场景泡奶粉返回数");
                            CollectSendAioloPagePath("睡觉场景", "返回按钮");
                            break;
                        #endregion
                        #region 哄睡觉
                        case "哄睡觉":
                            CollectSendUA("JOJO041", "睡觉场景哄睡返回数");
                            CollectSendAioloPagePath("睡觉场景", "返回按钮");
                            break;
                        #endregion
                        #endregion
                    }
                    // Clearing LinkName stops a later press from sending the same step's event
                    // again.
                    LinkName = string.Empty;
                }
                #endregion

                backButton.PlayScale(() =>
                {
                    //重力值
                    if (Gravity != Vector3.zero)
                    {
                        // Gravity is non-zero only after ResetGravity has captured the physics
                        // gravity, so this restores the value that was in effect before SetGravity
                        // changed it.
                        Physics.gravity = Gravity;
                    }
                    // The scene load waits until the button's scale animation has finished.
                    LoadScene("主场景", "Loading");
                }, 1.25f, 0.12f);
            });

        }
        #endregion

        #region 加载场景
        /// <summary>
        /// 加载场景
        /// </summary>
        public void LoadScene(string sceneName, string loadName = "Loading", bool sceneIsAssetBundle = true, bool loadingIsAssetBundle = true)
        {
            // The end event for the old page must come before _umengSceneName is overwritten,
            // otherwise the old page's end could not be sent.
            CollectPageEnd(_umengSceneName);//完成上一个
            // Scene names missing from GetUmengName's mapping give string.Empty as the page name.
            _umengSceneName = GetUmengName(sceneName);
            CollectPageBegin(_umengSceneName);//进入新的Begin

            LoadSceneManager.LoadScene(sceneName, loadName, sceneIsAssetBundle, loadingIsAssetBundle);
        }
        #endregion

        #region 隐藏广告，调试窗口
        /// <summary>
        /// 隐藏广告，性能窗口
        /// </summary>
        public void HideAdvertising()
        {
            // A missing object makes Find return null, and the null-conditional call skips it.
            GameObject.Find("广告Canvas")?.SetActive(false);
            GameObject.Find("[ProfilerManager]")?.SetActive(false);
        }
        #endregion

        #region 重力问题

        /// <summary>
        /// 空间重力
        /// </summary>
        public static Vector3 Gravity = Vector3.zero;

        /// <summary>
        /// 添加重力
        /// </summary>
        public void SetGravity()
        {
            // Only the y axis gets a value; gravity on x and z is set to zero.
            Physics.gravity = new Vector3(0, -.981f, 0);
        }

        /// <summary>
        /// 重置重力
        /// </summary>
        public void ResetGravity()
        {
            // The first call stores the current physics gravity as the value to restore and
            // changes nothing. Later calls write that stored value back.
            if (Gravity == Vector3.zero)
            {
                Gravity = Physics.gravity;
                return;
            }
            Physics.gravity = Gravity;
        }
        #endregion

        /// <summary>
        /// 获取加载界面
        /// </summary>
        /// <param name="scene"></param>
        public SceneLoad AddLoadScomp(SScene scene)
        {
            // The "Common" area is fetched or created, and the "UI切换气泡" entity in it is reused, so
            // repeated calls return the same SceneLoad component.
            var area = scene.GetArea("Common") ?? scene.AddArea("Common");
            var sui = area.GetEntity("UI切换气泡");
            if (sui != null) { return sui.GetComp<SceneLoad>(); }

            sui = area.AddEntity("UI切换气泡");
            // A new entity is bound to the registered object with the same ID before its component
            // is added.
            var gameObject = ILRSObjectRegistry.GetByID("UI切换气泡");
            sui.UnityObject = gameObject;
            return sui.AddComp<SceneLoad>();
        }
        /// <summary>
        /// 添加对话框
        /// </summary>
        /// <param name="scene"></param>
        public DialogBox AddDialogBoxScomp(SScene scene)
        {
            // Follows the same get-or-create pattern as AddLoadScomp, but for the "UI对话框" entity
            // and its DialogBox component.
            var area = scene.GetArea("Common") ?? scene.AddArea("Common");
            var sui = area.GetEntity("UI对话框");
            if (sui != null) { return sui.GetComp<DialogBox>(); }

            sui = area.AddEntity("UI对话框");
            var gameObject = ILRSObjectRegistry.GetByID("UI对话框");
            sui.UnityObject = gameObject;
            return sui.AddComp<DialogBox>();
        }

        /// <summary>
        /// 跳转场景
        /// </summary>
        /// <param name="nextSceneName"></param>
        /// <param name="linkName">音效名称</param>
        /// <param name="scene"></param>
        public void ShowNextScene(SScene scene, string nextSceneName, string linkName, float duration, string curSceneName, string curElementName)
        {
            // Saving first means progress reaches DataSave before the scene transition starts.
            Save();
            var sceneLoad = AddLoadScomp(scene);
            // The current scene and element are handed to SceneLoad before it starts the
            // transition.
            sceneLoad.SetCurSceneElement(curSceneName, curElementName);
            sceneLoad.ShowNextScene(nextSceneName, linkName, -1);
        }

        #region 埋点
        static bool _isCloseEventCollect = false;
        /// <summary>
        /// 埋点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="desc1"></param>
        /// <param name="desc2"></param>
        /// <param name="message"></param>
        public static void CollectSendAiolo(string id, string desc1, string desc2, string message = null)
        {
            // Every Collect method returns at once when _isCloseEventCollect is true. When a
            // message is given, it is appended after the main event with the flag true.
            if (_isCloseEventCollect) return;
            EventCollect.SendAiolo(id, desc1, desc2);
            if (message != null)
            {
                EventCollect.Append(message, true);
            }
        }

        /// <summary>
        /// 间隔埋点开始
        /// </summary>
        /// <param name="id"></param>
        /// <param name="desc1"></param>
        /// <param name="desc2"></param>
        public static void CollectSendAioloBegin(string id, string desc1, string desc2 = null, string message = null)
        {
            if (_isCloseEventCollect) return;
            // The two-argument overload is used when there is no second description, and the
            // three-argument one otherwise.
            if (desc2 == null)
            {
                EventCollect.AiolosEventBegin(id, desc1);
            }
            else
            {
                EventCollect.AiolosEventBegin(id, desc1, desc2);
            }

            if (message != null)
            {
                EventCollect.Append(message, true);
            }
        }

        /// <summary>
        ///  间隔埋点结束
        /// </summary>
        /// <param name="id"></param>
        public static void CollectSendAioloEnd(string id, string message = null)
        {
            if (_isCloseEventCollect) return;
            EventCollect.AiolosEventEnd(id);
            if (message != null)
            {
                EventCollect.Append(message, true);
            }
        }

        /// <summary>
        /// UA埋点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="message"></param>
        public static void CollectSendUA(string id, string message = null)
        {
            if (_isCloseEventCollect) return;
            EventCollect.Sends(id);
            if (message != null)
            {
                EventCollect.Append(message, true);
            }
        }

        /// <summary>
        /// 友盟消息，只会返回总次数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="message"></param>
        public static void CollectSendUmeng(string id, string message = null)
        {
            if (_isCloseEventCollect) return;
            EventCollect.SendEvent(id);
            if (message != null)
            {
                EventCollect.Append(message, true);
            }
        }

        /// <summary>
        /// 路径统计
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="elementName"></param>
        public static void CollectSendAioloPagePath(string sceneName, string elementName = null)
        {
            if (_isCloseEventCollect) return;
            // elementName may be null; it is passed through unchanged.
            EventCollect.PagePath(sceneName, elementName);
        }
        /// <summary>
        /// 统计页面指标
        /// </summary>
        /// <param name="umengSceneName"></param>
        public static void CollectPageBegin(string umengSceneName)
        {
            if (_isCloseEventCollect) return;
            EventCollect.PageBegin(umengSceneName);
        }
        /// <summary>
        /// 结束统计页面指标
        /// </summary>
        /// <param name="umengSceneName"></param>
        public static void CollectPageEnd(string umengSceneName)
        {
            if (_isCloseEventCollect) return;
            EventCollect.PageEnd(umengSceneName);
        }
        #endregion

        #region 按照场景名获取友盟的中文名
        /// <summary>
        /// 场景名对应埋点
        /// </summary>
        /// <param name="sceneName"></param>
        /// <returns></returns>
        string GetUmengName(string sceneName)
        {
            // Unmatched names keep this initial string.Empty.
            string umengSceneName = string.Empty;
            switch (sceneName)
            {
                case "开始场景":
                    umengSceneName = "开场卧室";
                    break;
                case "喂食":
                    umengSceneName = "做饭喂食场景";
                    break;
                case "玩玩具":
                    umengSceneName = "玩玩具场景";
                    break;
                case "洗澡":
                    umengSceneName = "洗澡场景";
                    break;
                case "睡觉":
                    umengSceneName = "睡觉场景";
                    break;
                case "主场景":
                    umengSceneName = "欢迎页面";
                    break;
            }
            return umengSceneName;
        }
        #endregion

        protected override void OnDispose()
        {
        }
        /// <summary>
        /// 重复播放声音的协程
        /// </summary>
        Dictionary<string, Coroutine> _twiceSounds;
        /// <summary>
        /// 播放2次声音
        /// </summary>
        public void PlayTwiceSound(string soundName, float time = 3.44f)
        {
            // The dictionary is created on the first call, so StopTwiceSound checks it for null
            // before using it.
            if (_twiceSounds == null)
            {
                _twiceSounds = new Dictionary<string, Coroutine>();
            }
            // The sound plays once, and when it completes, AudioManager plays it a second time;
            // that is the pair in the method's name.
            PlaySound(soundName, () => { MonoSingleton<AudioManager>.Ins.PlaySound(soundName, AudioPlayMode.OnceIfExist); });///播放一次
            // The same two-play step is handed to MyCoroutine's InvokeRepeatingWaitForSeconds with
            // time (3.44 seconds by default) as its interval.
            var coroutine = MonoSingleton<MyCoroutine>.Ins.InvokeRepeatingWaitForSeconds(() => { PlaySound(soundName, () => { MonoSingleton<AudioManager>.Ins.PlaySound(soundName, AudioPlayMode.OnceIfExist); }); }, time);

            // Calling this again for the same name replaces the earlier repeater, so
            // StopTwiceSound always stops the one that runs.
            if (_twiceSounds.ContainsKey(soundName))
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_twiceSounds[soundName]);
            }
            _twiceSounds[soundName] = coroutine;
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        /// <param name="soundName"></param>
        public void StopTwiceSound(string soundName)
        {
            // The audio is destroyed even when no repeater was ever registered for this name.
            MonoSingleton<AudioManager>.Ins.DestroyAudio(soundName);
            if (_twiceSounds == null) { return; }
            // The repeater is both stopped and removed from the dictionary, so a later
            // PlayTwiceSound with the same name doesn't try to stop a coroutine that has already
            // been stopped.
            if (_twiceSounds.ContainsKey(soundName))
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_twiceSounds[soundName]);
                _twiceSounds.Remove(soundName);
            }
        }
    }
}
