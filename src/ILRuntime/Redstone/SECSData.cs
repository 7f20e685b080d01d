/*
 * Holds per-entity component field values as serialized lists on a GameObject. GetData picks a
 * component's entry by type full name and optional component name, FieldCache gives the entry's
 * fields as a dictionary by name, and CheckFieldNames logs fields that the live component does not
 * declare.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// Unity-side field values for the components of the entity bound to this GameObject, keyed by
    /// component type full name and component name.
    /// </summary>
    public class SECSData : MonoBehaviour
    {
        public List<CompData> comps = new List<CompData>();

        public CompData GetData(string typeFullName, string compName)
        {
            foreach (CompData data in comps)
            {
                // A blank or whitespace compName matches any name, so the first entry of that type
                // is returned; if no entry matches, the result is null.
                if (data.typeFullName == typeFullName && (string.IsNullOrWhiteSpace(compName) || data.compName == compName))
                {
                    return data;
                }
            }

            return null;
        }

        public class CompData
        {
            public string typeFullName;
            public string compName;
            public FieldData[] fields = new FieldData[0];
            /// <summary>
            /// Built on first read and then kept, so later edits to fields are not reflected; a
            /// duplicated field name keeps the last value.
            /// </summary>
            private Dictionary<string, object> _fieldCache;

            public Dictionary<string, object> FieldCache
            {
                get
                {
                    if (_fieldCache == null)
                    {
                        _fieldCache = new Dictionary<string, object>();
                        foreach (FieldData f in fields)
                        {
                            _fieldCache[f.fieldName] = f.value;
                        }
                    }

                    return _fieldCache;
                }
            }

            /// <summary>
            /// Reports data for fields that the component no longer has.
            /// </summary>
            public void CheckFieldNames(string[] names)
            {
                // Logs one error for each stored field whose name is missing from names, and
                // changes nothing.
                foreach (FieldData f in fields)
                {
                    if (System.Array.IndexOf(names, f.fieldName) < 0)
                    {
                        Debug.LogError("SECSData: " + typeFullName + " has no field " + f.fieldName);
                    }
                }
            }
        }

        public class FieldData
        {
            public string fieldName;
            public object value;
        }
    }
}
