/*
 * Entry point for the "玩玩具" scene. Awake reports the page, sets gravity, hides ads and starts the
 * background music. It then picks the toy type, sends entry and duration statistics, and creates
 * the matching PlayToy subclass before calling its Init.
 */
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;

using TinyIoC;

namespace Main.ELLAZA.Scenes.PlayToysScene
{
    /// <summary>
    /// 玩玩具 Scene 运行入口
    /// </summary>
    [SceneEntrance("玩玩具")]
    public class PlayToysScene : SScene
    {
        protected override void Awake()
        {
            Global.CollectSendAioloPagePath("玩玩具场景", null);
            SSingleton<Global>.Ins.SetGravity();
            SSingleton<Global>.Ins.HideAdvertising();
            MonoSingleton<AudioManager>.Ins.PlayBgm("bgm2");

            // A preset type on Global is used once and reset to Null, so a later entry with no
            // preset falls back to GetToyType.
            ToyType toyType = SSingleton<Global>.Ins.ToyType;
            if (toyType == ToyType.Null)
            {
                toyType = SSingleton<Global>.Ins.GetToyType();
            }
            else
            {
                SSingleton<Global>.Ins.ToyType = ToyType.Null;
            }

            // A type with no case here leaves playToy null, so Init is skipped.
            PlayToy playToy = null;
            switch (toyType)
            {
                case ToyType.火车:
                    Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "玩玩具场景", "拼火车", "私有统计-模块进入数");
                    Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "玩玩具场景", "拼火车", "私有统计-模块时长");
                    SSingleton<Global>.Ins.LinkName = "火车";
                    Global.CollectSendUA("JOJO018", "玩玩具场景拼火车进入数");
                    playToy = new PlayTrain();
                    break;
                case ToyType.积木:
                    Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "玩玩具场景", "搭积木房子", "私有统计-模块进入数");
                    Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "玩玩具场景", "搭积木房子", "私有统计-模块时长");
                    SSingleton<Global>.Ins.LinkName = "积木";
                    Global.CollectSendUA("JOJO021", "玩玩具场景搭积木房子进入数");
                    playToy = new PlayBlocks();
                    break;
                case ToyType.风车:
                    Global.CollectSendAiolo("96B8D082-0017-CBB4-82B6-1ADB8DD76DD2", "玩玩具场景", "荷兰风车", "私有统计-模块进入数");
                    Global.CollectSendAioloBegin("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "玩玩具场景", "荷兰风车", "私有统计-模块时长");
                    SSingleton<Global>.Ins.LinkName = "风车";
                    Global.CollectSendUA("JOJO024", "玩玩具场景荷兰风车进入数");
                    playToy = new PlayWindmill();
                    break;
            }
            playToy?.Init(this, toyType);
        }
    }
}
