/*
 * Each test plays a scene through a GameRun script of tap, wait and show commands and checks the
 * captured text output. InOrder requires the listed fragments to appear in that order. Those
 * fragments are audio, native-call, event and show records, plus the echoed "> " command lines.
 * One test reuses a single GameRun for two plays, and another builds scene objects before playing.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Talmenix.CodingTools;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    public class StartTests
    {
        [Fact]
        public void MainSceneIntroButtonsAndEnterGame()
        {
            string output = new GameRun().Play("主场景", @"
                tap 进入游戏
                wait 2
                show 返回
                tap 播放视频
                wait 0.5
                tap 家长中心
                wait 0.5
                tap 隐私政策
                tap 进入游戏
                wait 3");
            // The echoed "> tap 进入游戏" is expected twice: once before the intro buttons and once
            // near the end. PageBegin 开场卧室 is only expected after the second tap.
            GameRun.InOrder(output, "[audio] bgm bgm5", "[audio] sound YX1900001", "> tap 进入游戏", "> wait 2", "[audio] sound YX1900002", "[audio] sound YX1900003",
                "[show] 返回 active=False", "[native] PlayMv", "[native] OpenProtocolForSuccess talmenix://business/openFeedback data={",
                "[native] OpenProtocolForSuccess account/showPrivacyAgreement", "> tap 进入游戏", "[event] PageBegin 开场卧室", "[event] Sends JOJO004");
            // The substring ends at the last echoed "> tap 进入游戏", so Welcome.Leave must not appear
            // before that final tap; anything after it is not checked. If the echo were missing,
            // LastIndexOf would return -1 and Substring would throw.
            Assert.DoesNotContain("[native] Welcome.Leave", output.Substring(0, output.LastIndexOf("> tap 进入游戏")));
        }

        [Fact]
        public void DebugBuildShowsTheModuleAndBackButtons()
        {
            // Passing debugBuild: true is the only setup difference from the first test. Here 返回
            // is expected with active=True, where the first test expects active=False.
            string output = new GameRun().Play("主场景", @"
                wait 2
                show 返回
                tap 返回
                wait 0.5
                tap 模块
                wait 3", debugBuild: true);
            GameRun.InOrder(output, "[show] 返回 active=True", "[native] GameBack", "> tap 模块", "[event] PageEnd 欢迎页面", "[native] Welcome.Leave");
        }

        [Fact]
        public void LoadingBarFollowsTheProgress()
        {
            // Sixteen frames, each a 0.03 wait followed by a show of the loading bar, cover 0.48
            // seconds after the 0.1 wait that follows the tap.
            string frames = string.Concat(Enumerable.Repeat("wait 0.03\nshow 照顾JOJO-loding-进度条\n", 16));
            string output = new GameRun().Play("主场景", "wait 2\ntap 进入游戏\nwait 0.1\n" + frames);
            // Extracts each blendshape 0 weight from the show records. Distinct keeps first-seen
            // order, so the weights must rise through exactly these eleven values (repeats
            // collapsed) and end at 100.
            float[] weights = Regex.Matches(output, @"blendshapes=\{0=([\d.]+)\}").Select(m => float.Parse(m.Groups[1].Value)).ToArray();
            Assert.Equal(new[] { 1.5f, 11f, 22f, 33f, 44f, 55f, 66f, 77f, 88f, 99f, 100f }, weights.Distinct());
            Assert.Contains("[event] PageBegin 开场卧室", output);
        }

        [Fact]
        public void StartSceneFirstVisitThenTheNextDayContinues()
        {
            // The same GameRun is used for both plays, so the second play starts from what the
            // first left behind. The second visit expects different voice lines, and vYX1901004
            // must be absent.
            GameRun run = new GameRun();
            string first = run.Play("开始场景", @"
                wait 20
                tap UI切换气泡/0
                wait 2");
            GameRun.InOrder(first, "[audio] voice vYX1901004", "[audio] voice vYX1901001", "[audio] voice vYX1901003", "[audio] voice vYX1902022",
                "> tap UI切换气泡/0", "[event] PagePath 开场卧室 勺子浮想UI", "[event] PageBegin 做饭喂食场景");

            string second = run.Play("开始场景", @"
                wait 20
                tap 返回
                wait 2");
            GameRun.InOrder(second, "[audio] voice vYX1901002", "[audio] voice vYX1901006", "[audio] voice vYX1901008", "> tap 返回", "[event] PagePath 开场卧室 返回按钮", "[native] Welcome.Enter");
            Assert.DoesNotContain("vYX1901004", second);
        }

        [Fact]
        public void ModuleButtonsLoadTheirScenesAndBackReturns()
        {
            // Root carries SceneData and SceneDataArray and is marked DontDestroyOnLoad. That is
            // why the tapped paths Root/模块/玩玩具-风车 and Root/返回 exist once the 模块 scene is loaded.
            GameObject root = new GameObject("Root", typeof(SceneData), typeof(SceneDataArray));
            new GameObject("返回").transform.SetParent(root.transform);
            new GameObject("模块").transform.SetParent(root.transform);
            new GameObject("玩玩具-风车").transform.SetParent(root.transform.Find("模块"));
            Object.DontDestroyOnLoad(root);
            string output = new GameRun().Play("模块", @"
                tap Root/模块/玩玩具-风车
                wait 2
                show 返回");
            GameRun.InOrder(output, "> tap Root/模块/玩玩具-风车", "[event] PageBegin 玩玩具场景", "玩玩具场景 荷兰风车");

            // A fresh GameRun plays 模块 again and taps the Root/返回 object created above.
            output = new GameRun().Play("模块", @"
                tap Root/返回
                wait 2");
            GameRun.InOrder(output, "> tap Root/返回", "[event] PageBegin 欢迎页面");
        }

        [Fact]
        public void SampleSceneLabelChangesTextAndColour()
        {
            string output = new GameRun().Play("SampleScene", @"
                wait 0.5
                show label
                wait 0.5
                show label
                wait 1.1
                show label");
            // The label is expected to start red with empty text, then turn black with the text
            // still empty, then gain its text. Position and scale are checked only on the first
            // show record.
            GameRun.InOrder(output, "SampleScene加载成功！",
                "[show] label active=True position=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00) text=\"\" color=RGBA(1.000, 0.000, 0.000, 1.000)",
                "text=\"\" color=RGBA(0.000, 0.000, 0.000, 1.000)",
                "text=\"ILRuntime.Redstone赛高！\" color=RGBA(0.000, 0.000, 0.000, 1.000)");
        }
    }
}
