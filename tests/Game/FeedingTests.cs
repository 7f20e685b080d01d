/*
 * Plays the feeding scene once for each dish (egg soup, rice paste, salad and juice) and checks
 * that sounds, voices, inputs and events come in order. The save decides which dishes are left:
 * the first list gives the dish cooked now and the second the one shown next. That is why the egg
 * soup and rice paste runs end on the juice scene. The salad and juice runs instead pick the dish
 * through Global before playing. After a missed drag, each test checks that the step's success
 * sound follows only the right one.
 */
using Main.ELLAZA.Scenes;
using Xunit;

namespace Tests.Game
{
    public class FeedingTests
    {
        /// <summary>
        /// FoodType numbers as the save stores them, used for the dish lists given to WriteSave.
        /// </summary>
        private const int 鸡蛋羹 = 0;
        private const int 米糊 = 1;
        private const int 果汁 = 3;

        [Fact]
        public void EggSoupFromKnockToFeedingThenTheSecondDish()
        {
            GameRun run = new GameRun();
            run.WriteSave(0, new[] { 鸡蛋羹 }, new[] { 果汁 });
            string output = run.Play("喂食", GameRun.Commands("egg-soup"));
            GameRun.InOrder(output, "[audio] bgm bgm1", "[audio] voice vYX1902018", "做饭喂食场景 做鸡蛋羹",
                "[audio] sound YX1902044", "[audio] sound YX1902002", "[audio] sound YX1902043",
                "> drag Root/制作鸡蛋羹/制作鸡蛋羹/水壶 3 3 0", "> drag Root/制作鸡蛋羹/制作鸡蛋羹/水壶 0 0 0", "[audio] sound YX1902003",
                "[audio] sound YX1902004", "[audio] voice vYX1902004", "[audio] sound YX1902036", "[audio] sound YX1902005",
                "[audio] sound YX1902006", "[audio] sound YX1902034", "[audio] voice vYX1902014", "[audio] sound YX190203335",
                "[audio] voice vYX1902005", "[audio] sound YX1902038", "[event] Sends JOJO010", "做饭喂食场景 做果汁");
            // Between the kettle drop that misses at 3 3 0 and the one at 0 0 0, YX1902003 must
            // not play.
            Assert.DoesNotContain("YX1902003", GameRun.After(output, "> drag Root/制作鸡蛋羹/制作鸡蛋羹/水壶 3 3 0").Split("> drag Root/制作鸡蛋羹/制作鸡蛋羹/水壶 0 0 0")[0]);
        }

        [Fact]
        public void RicePasteFromRiceToFeedingThenTheSecondDish()
        {
            GameRun run = new GameRun();
            run.WriteSave(0, new[] { 米糊 }, new[] { 果汁 });
            string output = run.Play("喂食", GameRun.Commands("rice-paste"));
            GameRun.InOrder(output, "做饭喂食场景 做米糊", "[audio] sound YX1902019", "> drag Root/制作米糊/制作米糊/米粉/0", "[audio] sound YX1902061",
                "> drag Root/制作米糊/制作米糊/红豆碗/0 2 2 0", "> drag Root/制作米糊/制作米糊/红豆碗/0 -0.1 0.25 0", "[audio] sound YX1902013",
                "> drag Root/制作米糊/制作米糊/水壶/0", "[audio] sound YX1902015", "[audio] sound YX1902016", "> tap Root/制作米糊/制作米糊/启动按钮/0",
                "[audio] sound YX1902018", "[audio] sound YX1902067", "> drag Root/制作米糊/制作米糊/豆浆机/0", "[audio] voice vYX1902015",
                "[audio] voice vYX1902002", "[audio] sound YX1902038", "[event] Sends ELLAZA007", "做饭喂食场景 做果汁");
            // The bowl dropped at 2 2 0 misses; YX1902013 comes only after the drop at -0.1 0.25
            // 0.
            Assert.DoesNotContain("YX1902013", GameRun.After(output, "> drag Root/制作米糊/制作米糊/红豆碗/0 2 2 0").Split("> drag Root/制作米糊/制作米糊/红豆碗/0 -0.1")[0]);
        }

        [Fact]
        public void SaladFromPeelingToFeedingThenTheBubble()
        {
            GameRun run = new GameRun();
            run.WriteSave(0, new[] { 米糊 }, new[] { 果汁 });
            // The save names rice paste, yet the run makes salad: the FoodType set here, after the
            // save folder is set, wins over the saved list.
            string output = run.Play("喂食", GameRun.Commands("salad"), before: () => Global.Ins.FoodType = FoodType.水果沙拉);
            GameRun.InOrder(output, "做饭喂食场景 做水果沙拉", "> swipe", "[audio] sound YX1902022", "> drag UIRoot/切割", "[audio] sound YX1902023", "[audio] sound YX1902090",
                "> drag Root/制作水果沙拉/制作水果沙拉/香蕉/0 2 2 0", "> drag Root/制作水果沙拉/制作水果沙拉/香蕉/0 0 0.2 0", "[audio] sound YX1902024",
                "> drag Root/制作水果沙拉/制作水果沙拉/苹果/0", "[audio] sound YX1902024", "> drag Root/制作水果沙拉/制作水果沙拉/草莓B/0", "[audio] sound YX1902024",
                "> drag Root/制作水果沙拉/制作水果沙拉/酸奶/0", "[audio] sound YX1902025", "[audio] sound YX1902026", "[audio] voice vYX1902009",
                "[audio] sound YX1902038", "[audio] voice vYX1901008", "[audio] voice vYX1902017", "[audio] sound YX1905030", "[event] Sends JOJO013",
                "> tap UI切换气泡/0", "[event] PageBegin 玩玩具场景");
            // Each fruit gives YX1902024 once, so exactly one plays between the banana's missed
            // drop and the apple drag. The next line finds a single YX1902023 between the two
            // strawberry drags.
            Assert.Equal(1, GameRun.Count(GameRun.After(output, "> drag Root/制作水果沙拉/制作水果沙拉/香蕉/0 2 2 0").Split("> drag Root/制作水果沙拉/制作水果沙拉/苹果/0")[0], "[audio] sound YX1902024"));
            Assert.Equal(1, GameRun.Count(GameRun.After(output, "> drag Root/制作水果沙拉/制作水果沙拉/草莓A/0").Split("> drag Root/制作水果沙拉/制作水果沙拉/草莓B/0")[0], "[audio] sound YX1902023"));
        }

        [Fact]
        public void JuiceFromFruitPlatesToDrinkingThenTheBubble()
        {
            GameRun run = new GameRun();
            // No save is written, so the run starts with no datasave.json in its folder.
            string output = run.Play("喂食", GameRun.Commands("juice"), before: () => Global.Ins.FoodType = FoodType.果汁);
            GameRun.InOrder(output, "做饭喂食场景 做果汁", "> drag Root/制作果汁/制作果汁/苹果盘/0 2 2 0", "> drag Root/制作果汁/制作果汁/苹果盘/0 -0.05", "[audio] voice vYX1902013",
                "[audio] voice vYX1902011", "[audio] voice vYX1902012", "[audio] sound YX1902029", "> tap Root/制作果汁/制作果汁/榨汁机/0 2", "[audio] sound YX1902030",
                "[show] 进度 active=True position=(0.00, -147.92, 0.00)", "> tap Root/制作果汁/制作果汁/榨汁机/0 3", "[audio] sound YX1902031", "[show] 进度 active=False", "[audio] sound YX1902032", "[audio] voice vYX1902007",
                "> drag Root/制作果汁/水杯/拖动物体/0 3 3 0", "> drag Root/制作果汁/水杯/拖动物体/0 0 0 0", "[audio] sound YX1902083", "[audio] voice vYX1901008",
                "[audio] sound YX1905030", "[event] Sends ELLAZA016", "> tap UI切换气泡/0", "[event] PageBegin 玩玩具场景");
            // The cup dropped at 3 3 0 misses; YX1902083 plays only after the drop at 0 0 0.
            Assert.DoesNotContain("YX1902083", GameRun.After(output, "> drag Root/制作果汁/水杯/拖动物体/0 3 3 0").Split("> drag Root/制作果汁/水杯/拖动物体/0 0 0 0")[0]);
            // YX1902029 plays twice before the juicer is first tapped.
            Assert.Equal(2, GameRun.Count(output.Split("> tap Root/制作果汁/制作果汁/榨汁机/0 2")[0], "[audio] sound YX1902029"));
        }

        [Fact]
        public void BackDuringADishSendsItsReturnEventsAndGoesToTheTitle()
        {
            GameRun run = new GameRun();
            run.WriteSave(0, new[] { 鸡蛋羹 }, new[] { 果汁 });
            // Waits 9 so the egg soup step has begun, then taps back and waits 3 for the title.
            string output = run.Play("喂食", "wait 9\ntap UIRoot/通用/返回按钮\nwait 3");
            GameRun.InOrder(output, "做饭喂食场景 做鸡蛋羹", "> tap UIRoot/通用/返回按钮", "[event] Sends JOJO011", "[event] PagePath 做饭喂食场景 返回按钮", "[native] Welcome.Enter");
        }
    }
}
