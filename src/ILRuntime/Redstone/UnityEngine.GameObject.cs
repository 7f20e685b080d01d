/*
 * ExitBin collects SObjects to be disposed together when Dump runs, and GameObjectExtensions links
 * a Unity GameObject to its SEntity through an SEntityRef component.
 */
namespace ILRuntime.Redstone
{
    public static class ExitBin
    {
        public static void SignUp(SObject obj)
        {
            _bin.Add(obj);
        }

        internal static void Dump()
        {
            for (var i = 0; i < _bin.Count; i++)
            {
                // Skips null and already destroyed entries, then empties the list so Dump disposes
                // each registered object at most once.
                if (_bin[i] != null && !_bin[i].Destroyed)
                    _bin[i].Dispose();
            }
            _bin.Clear();
        }

        static void CheckDestroyed()
        {
            var index = _bin.Count;
            while (index-- > 0)
            {
                if (_bin[index].Destroyed)
                    _bin.RemoveAt(index);
            }
        }
        
        static readonly System.Collections.Generic.List<SObject> _bin = new System.Collections.Generic.List<SObject>();
    }

    public static class GameObjectExtensions
    {
        public static SEntity EntityRef(this UnityEngine.GameObject go)
        {
            return (SEntity)go.GetComponent<SEntityRef>()?.Target;
        }

        public static void EntityRef(this UnityEngine.GameObject go, SEntity entity)
        {
            if (!go) return;
            var comp = go.GetComponent<SEntityRef>();
            // Adds SEntityRef on first use and reuses it afterwards, so repeated calls overwrite
            // the same Target.
            if(!comp)
                comp = go.AddComponent<SEntityRef>();
            comp.Target = entity;
        }
    }
}
