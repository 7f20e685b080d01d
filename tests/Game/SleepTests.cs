/*
 * Plays the sleep scene and checks the logged order of sounds, voices, inputs and events. It
 * covers the milk part from kettle to bottle, then coaxing through the quilt and night light to
 * goodnight and the next day. A separate test presses the back button.
 */
using Xunit;

namespace Tests.Game
{
    public class SleepTests
    {
        /// <summary>
        /// The trailing newline makes this match only the missed drag that ends at 3 3 0, not the
        /// longer line that goes on with 0 0 0.
        /// </summary>
        private const string KettleMiss = "> drag Root/通用/泡奶粉/通用/水壶 3 3 0\n";

        [Fact]
        public void MilkFromKettleToFeedingThenCoaxing()
        {
            string output = new GameRun().Play("睡觉", GameRun.Commands("milk"));
            GameRun.InOrder(output, "[audio] bgm bgm4", "[audio] voice vYX1905003", "睡觉场景 冲奶粉", "[audio] voice vYX1905004",
                KettleMiss, "> drag Root/通用/泡奶粉/通用/水壶 3 3 0 0 0 0", "[audio] sound YX1905002", "[audio] voice vYX1905005",
                "> drag Root/通用/泡奶粉/奶粉勺子", "[audio] sound YX1905005", "[audio] sound YX1905005", "[audio] sound YX1905005", "[audio] sound YX1905021",
                "> drag UIRoot/手指方向判断", "[audio] sound YX1905006", "[audio] sound YX1905006", "[audio] sound YX1905006", "[audio] voice vYX1905006",
                "[audio] sound YX1905007", "[audio] sound YX1905008", "[audio] voice vYX1905007", "> drag Root/通用/泡奶粉/通用/奶瓶",
                "[audio] sound YX1905009", "[audio] sound YX1905098", "[event] Sends JOJO037", "睡觉场景 哄睡");
            // YX1905002 must not play between the missed kettle drag and the one that lands.
            Assert.DoesNotContain("YX1905002", GameRun.After(output, KettleMiss).Split("> drag Root/通用/泡奶粉/通用/水壶 3 3 0 0 0 0")[0]);
        }

        [Fact]
        public void CoaxingFromQuiltToNightLightThenGoodnightByTheSavedLineAndTheNextDay()
        {
            GameRun run = new GameRun();
            // Saves a StartVoiceContentIndex of 1; the goodnight voice expected below, vYX1905008,
            // follows from it.
            run.WriteSave(0, new int[0], new int[0], voiceIndex: 1);
            string output = run.Play("睡觉", GameRun.Commands("milk") + GameRun.Commands("coax-sleep"));
            GameRun.InOrder(output, "[event] Sends JOJO039", "[audio] voice vYX1905010", "> tap Root/通用/哄睡觉/通用/被子", "[audio] sound YX1905011",
                "[audio] sound YX1905012", "> tap Root/通用/哄睡觉/通用/小夜灯CD", "[audio] sound YX1905013", "> tap Root/通用/哄睡觉/通用/小夜灯",
                "[audio] sound YX1905019", "[audio] sound YX1905016", "[audio] voice vYX1905011", "[audio] sound YX1905097", "[audio] voice vYX1905008",
                "[event] Sends JOJO040", "[event] PageBegin 开场卧室", "[audio] voice vYX1901002", "[audio] voice vYX1901006");
            // The next day's scene must not begin before the goodnight event JOJO040 is sent.
            Assert.DoesNotContain("[event] PageBegin 开场卧室", output.Split("[event] Sends JOJO040")[0]);
        }

        [Fact]
        public void BackDuringTheMilkSendsItsReturnEventsAndGoesToTheTitle()
        {
            // Waits 6 into the milk part, taps back, then waits 3 for the title.
            string output = new GameRun().Play("睡觉", "wait 6\ntap UIRoot/返回\nwait 3");
            GameRun.InOrder(output, "睡觉场景 冲奶粉", "> tap UIRoot/返回", "[event] Sends JOJO038", "[event] PagePath 睡觉场景 返回按钮", "[native] Welcome.Enter");
        }
    }
}
