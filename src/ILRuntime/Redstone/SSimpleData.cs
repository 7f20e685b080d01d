using System.Collections.Generic;
using UnityEngine;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// Unity-side key/value data that components read with GetSimpleData.
    /// </summary>
    public class SSimpleData : MonoBehaviour
    {
        public List<string> keys = new List<string>();
        public List<object> values = new List<object>();

        public object GetValue(string key)
        {
            int i = keys.IndexOf(key);
            return i < 0 ? null : values[i];
        }
    }
}
