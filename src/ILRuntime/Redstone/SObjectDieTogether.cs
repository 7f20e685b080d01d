/*
 * Component that disposes every registered object when it is itself disposed; objects added
 * afterwards are disposed immediately.
 */
using System.Collections.Generic;

namespace ILRuntime.Redstone
{
    public class SObjectDieTogether : SComp
    {
        private readonly List<SObject> _list = new List<SObject>();
        private bool _disposed;

        public void AddObject(SObject so)
        {
            if (_disposed)
            {
                so.Dispose();
                return;
            }

            _list.Add(so);
        }

        public void RemoveObject(SObject so)
        {
            if (_disposed)
            {
                return;
            }

            _list.Remove(so);
        }

        /// <summary>
        /// Objects that call RemoveObject while being disposed are ignored because _disposed is
        /// already set, so the list is not changed mid-loop.
        /// </summary>
        protected override void OnDispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            int n = _list.Count;
            for (int i = 0; i < n; i++)
            {
                _list[i].Dispose();
            }

            _list.Clear();
        }
    }
}
