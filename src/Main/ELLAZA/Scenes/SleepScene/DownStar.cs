/*
 * Drops a star at each tap on this object, reusing a pool of at most ten instances. Init must run
 * before the first tap, because it creates the pool list and registers Down. Open shows the
 * surface, and ShakeBed also hooks drags on the same object.
 */
using Talmenix;
using Talmenix.CodingTools;
using ILRuntime.Redstone;
using System.Collections.Generic;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class DownStar : CommonSComp
    {
        private GameObject _starObj;
        private List<GameObject> _spawnObj;

        /// <summary>
        /// Next pooled star to reuse once the pool is full; it wraps back to 0.
        /// </summary>
        private int index = 0;

        protected override void OnAwake(object[] args)
        {
        }

        public void Init(GameObject star)
        {
            _starObj = star;
            _spawnObj = new List<GameObject>();
            gameObject.OnDown(Down);
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Taps 1 to 10 each instantiate a star. Tap 11 reuses _spawnObj[0], tap 20 reuses [9] and
        /// resets index to 0, so tap 21 reuses [0] again.
        /// </summary>
        void Down(DownEvent downEvent)
        {
            GameObject obj = null;
            if (_spawnObj.Count < 10)
            {
                var star = Object.Instantiate(_starObj);
                _spawnObj.Add(star);
                obj = star;
            }
            else
            {
                obj = _spawnObj[index];
                index++;
                if (index == _spawnObj.Count)
                {
                    index = 0;
                }
            }
            // Deactivating before the move and reactivating after it makes a reused star run its
            // enable-time behaviour again at the new spot.
            obj.SetActive(false);
            obj.transform.position = downEvent.PointerEventData.pointerCurrentRaycast.worldPosition;
            obj.transform.SetLocalZ(0);
            obj.SetActive(true);
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1905026");
        }
    }
}
