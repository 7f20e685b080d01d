/*
 * Registers itself on EatCommon and caches its entity's transform. CuttingFruit fills its public
 * camera when empty and switches its listen flag on at each press and off when a fruit is
 * finished.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Talmenix.CodingTools;
using DG.Tweening;
using Talmenix;
using Talmenix.Uno;
using UnityEngine.Events;
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class MouseFollower : CommonSComp
    {
        Transform _transform;
        public Camera _camera;
        public bool _listen;
        protected override void OnAwake(object[] args)
        {
            SSingleton<EatCommon>.Ins.MouseFollower = this;
            _transform = Entity.UnityObject.transform;
        }

        public override void Update(float t)
        {
            
        }
    }
}
