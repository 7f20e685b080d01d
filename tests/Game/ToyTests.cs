/*
 * Plays the 玩玩具 scene with a save that picks one toy, runs the shared "toy" command script, and
 * checks the output. PlayToy asserts the drag, sound and scene-change order common to all toys,
 * then returns the output for each test's toy-specific checks.
 */
using Xunit;

namespace Tests.Game
{
    public class ToyTests
    {
        private static string PlayToy(int toy)
        {
            GameRun run = new GameRun();
            // The toy index is the only element of the fourth argument. Indexes 0, 1 and 2 are
            // expected to give 拼火车, 搭积木房子 and 荷兰风车.
            run.WriteSave(0, new int[0], new int[0], new[] { toy });
            string output = run.Play("玩玩具", GameRun.Commands("toy"));
            GameRun.InOrder(output, "[audio] sound YX1903008", "[audio] sound YX1903011", "> drag Root/组件/0 3 3 0", "[audio] sound YX1903012",
                "[show] 0 active=True position=(0.00, 0.00, 0.00)", "> drag Root/组件/0 0 0 0", "[audio] sound YX1903001", "> drag Root/组件/3 0 0 0");
            // Takes the text after the drag to 3 3 0 and before the drag back to 0 0 0. YX1903001
            // must not play there, so that sound may only follow the drag back.
            Assert.DoesNotContain("YX1903001", GameRun.After(output, "> drag Root/组件/0 3 3 0").Split("> drag Root/组件/0 0 0 0")[0]);
            GameRun.InOrder(output, "[audio] voice vYX1903005", "> tap UI切换气泡/0", "[event] PagePath 玩玩具场景 喷头想框UI", "[event] PageBegin 洗澡场景");
            return output;
        }

        [Fact]
        public void TrainPiecesThenTheTrainDrives()
        {
            GameRun.InOrder(PlayToy(0), "玩玩具场景 拼火车", "> drag Root/组件/3 0 0 0", "[event] Sends JOJO019", "[audio] sound YX1903002", "[audio] voice vYX1903002", "[audio] sound YX1903003");
        }

        [Fact]
        public void BlocksThenTheHouseStands()
        {
            GameRun.InOrder(PlayToy(1), "玩玩具场景 搭积木房子", "> drag Root/组件/3 0 0 0", "[event] Sends JOJO022", "[audio] sound YX1903004", "[audio] voice vYX1903003");
        }

        [Fact]
        public void WindmillThenItTurns()
        {
            GameRun.InOrder(PlayToy(2), "玩玩具场景 荷兰风车", "> drag Root/组件/3 0 0 0", "[event] Sends JOJO025", "[audio] sound YX1903006", "[audio] voice vYX1903004");
        }

        [Fact]
        public void BackDuringAToySendsItsReturnEventsAndGoesToTheTitle()
        {
            GameRun run = new GameRun();
            run.WriteSave(0, new int[0], new int[0], new[] { 1 });
            // Taps back after 8 seconds, without the toy script. JOJO023 is expected before the
            // PagePath record and Welcome.Enter.
            string output = run.Play("玩玩具", "wait 8\ntap Root/返回\nwait 3");
            GameRun.InOrder(output, "玩玩具场景 搭积木房子", "> tap Root/返回", "[event] Sends JOJO023", "[event] PagePath 玩玩具场景 返回按钮", "[native] Welcome.Enter");
        }
    }
}
