/*
 * Turns a collider-backed object into a one-shot tap target that advances the current food-making
 * step. OnAwake caches the step objects from the EatCommon singleton and leaves the collider off.
 * Init arms it, and the first pointer press then runs DownAction, disarms it and bumps the step
 * counter of whichever make type is active.
 */
using Talmenix.CodingTools;
using Talmenix.Uno;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class ClickCheck : CommonSComp
    {
        private CareBabyEat _careBabyEat;

        private MakeEggSoup _makeEggSoup;

        private MakeRicePaste _makeRicePaste;

        private MakeFruitJuice _makeFruitJuice;

        public System.Action DownAction;

        private bool canClick;

        protected override void OnAwake(params object[] args)
        {
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _makeEggSoup = SSingleton<EatCommon>.Ins.MakeEggSoup;
            _makeRicePaste = SSingleton<EatCommon>.Ins.MakeRicePaste;
            _makeFruitJuice = SSingleton<EatCommon>.Ins.MakeFruitJuice;
            // Starts unclickable; only Init turns the collider and canClick on.
            transform.GetComponent<BoxCollider>().enabled = false;
            transform.OnDown(OnPointerDown);
        }

        public void Init()
        {
            canClick = true;
            transform.GetComponent<BoxCollider>().enabled = true;
        }

        public void OnPointerDown(DownEvent downEvent)
        {
            if (downEvent.PointerEventData == null) return;
            if (!canClick) return;
            ClickOver();
        }
        private void ClickOver()
        {
            // DownAction runs before the step counter advances, so listeners still see the old
            // step.
            DownAction?.Invoke();
            canClick = false;
            transform.GetComponent<BoxCollider>().enabled = false;

            AudioManager.Ins.PlaySound("YX1902017");
            // Make types other than the three listed advance nothing, though the click is still
            // consumed.
            switch (_careBabyEat.CurrentMake)
            {
                case NowMakeType.米糊:
                    _makeRicePaste.CurrentRicePasteType++;
                    break;
                case NowMakeType.鸡蛋羹:
                    _makeEggSoup.CurrentEggSoupType++;
                    break;
                case NowMakeType.果汁:
                    _makeFruitJuice.CurrentFruitType++;
                    break;
            }
        }
    }
}
