using UnityEngine;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// Unity-side marker that points a GameObject back at its entity.
    /// </summary>
    public class SEntityRef : MonoBehaviour
    {
        public object Target;
    }
}
