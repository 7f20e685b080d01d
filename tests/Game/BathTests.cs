/*
 * Plays the bath scene through the command player and checks the order of logged sounds, events
 * and inputs. The run goes from taking off the diaper through bathing to the next scene, and a
 * separate test presses the back button.
 */
using Xunit;

namespace Tests.Game
{
    public class BathTests
    {
        /// <summary>
        /// A swipe in the wrong direction; the step's success sound must not follow it.
        /// </summary>
        private const string WrongSwipe = "> swipe 960 540 1160 540";

        [Fact]
        public void TakingOffTheDiaperFollowsTheSwipesThenTheBin()
        {
            string output = new GameRun().Play("洗澡", GameRun.Commands("take-off-diaper"));
            GameRun.InOrder(output, "[audio] bgm bgm3", "洗澡场景 脱尿布", "[audio] sound YX1904001", "[audio] voice vYX1904009", "[audio] voice vYX1904001",
                WrongSwipe, "> swipe 960 540 760 540", "[audio] sound YX1904009", "> swipe 960 540 960 340", "[audio] sound YX1904018",
                "[show] 纸尿裤 active=True position=(0.00, 0.00, 0.00)", "> drag 纸尿裤 0 0 0", "[audio] sound YX1904008", "[event] Sends JOJO028", "洗澡场景 洗澡");
            // Between the wrong swipe and the first right one, YX1904009 must not play.
            Assert.DoesNotContain("YX1904009", GameRun.After(output, WrongSwipe).Split("> swipe 960 540 760 540")[0]);
        }

        [Fact]
        public void BathingFromOilToCleanPantsThenTheBubble()
        {
            GameRun run = new GameRun();
            // Writes a save at scene order index 0 with both dish lists empty.
            run.WriteSave(0, new int[0], new int[0]);
            // The bath commands continue from where the diaper commands end.
            string output = run.Play("洗澡", GameRun.Commands("take-off-diaper") + GameRun.Commands("bath"));
            GameRun.InOrder(output, "[event] Sends JOJO030", "> drag 沐浴/精油管", "[audio] sound YX1904002", "[audio] voice vYX1904004",
                "> drag 沐浴/香皂", "[audio] sound YX1904023", "[audio] sound YX1902061", "> drag 沐浴/花洒", "[audio] sound YX1904026",
                "[event] Sends JOJO031", "[audio] sound YX1904016", "[event] Sends JOJO033", "[audio] voice vYX1904003",
                "> drag 沐浴/纸尿裤 0 0 0", "[audio] sound YX1904009", "> swipe 960 540 960 740", "[audio] sound YX1904009",
                "> swipe 960 540 1160 540", "[audio] sound YX1904009", "[event] Sends JOJO034", "[audio] voice vYX1904005",
                "[audio] sound YX1903013", "[audio] voice vYX1904007", "> tap UI切换气泡/0", "[event] PageBegin 睡觉场景");
            // The soap step plays YX1904023 twice after the soap drag.
            Assert.Equal(2, GameRun.Count(GameRun.After(output, "> drag 沐浴/香皂"), "[audio] sound YX1904023"));
        }

        [Fact]
        public void BackDuringTheBathSendsItsReturnEventsAndGoesToTheTitle()
        {
            // Back is tapped after the diaper part, then the run waits 3 so the switch to the
            // title shows in the log.
            string output = new GameRun().Play("洗澡", GameRun.Commands("take-off-diaper") + "tap 返回\nwait 3");
            GameRun.InOrder(output, "[event] Sends JOJO030", "> tap 返回", "[event] Sends JOJO032", "[event] PagePath 洗澡场景 返回按钮", "[native] Welcome.Enter");
        }
    }
}
