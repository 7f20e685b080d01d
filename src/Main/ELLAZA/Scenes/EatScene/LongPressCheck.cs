/*
 * Forwards pointer-down and pointer-up on this transform to two subscriber callbacks, but only
 * after Init has set canClick and enabled the BoxCollider.
 */
using Talmenix.CodingTools;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class LongPressCheck : CommonSComp
    {
        private bool canClick = false;
        public System.Action OnPressDownNotify;
        public System.Action OnPressUpNotify;

        protected override void OnAwake(object[] args)
        {
            // Init turns this collider back on; until then canClick also stays false, so both
            // handlers return without notifying.
            transform.GetComponent<BoxCollider>().enabled = false;

            transform.OnDown(OnPointerDown);
            transform.OnUp(OnPointerUp);
        }

        public void Init()
        {
            canClick = true;
            transform.GetComponent<BoxCollider>().enabled = true;
        }

        public void OnPointerDown(DownEvent downEvent)
        {
            if (!canClick) return;
            OnPressDownNotify?.Invoke();
        }

        public void OnPointerUp(UpEvent upEvent)
        {
            if (!canClick) return;
            OnPressUpNotify?.Invoke();
        }
    }
}
