/*
 * Abstract scene that owns an ordered list of areas, plus a container, time source and coroutine
 * manager derived from the world roots. Assemble must run before any entity or area call, because
 * it creates the default area that stays at index 0 and receives every entity added without an
 * area name. Disposal tears down the areas first, then the coroutines, time and container.
 */
using System.Collections.Generic;
using ILRuntime.Redstone.TimeSystem;
using TinyIoC;
using UnityEngine;

namespace ILRuntime.Redstone
{
    public abstract class SScene : SObject
    {
        private readonly List<SArea> _areas = new List<SArea>();

        private ILRSCoroutine _coroutine;

        public TinyIoCContainer IOC { get; private set; }
        public ILRSTime Time { get; private set; }

        /// <summary>
        /// Created on first use from Time, so it requires Assemble to have run.
        /// </summary>
        public ILRSCoroutine Coroutine => _coroutine ??= Time.GetCoroutineManager();

        /// <summary>
        /// Container and time are set before the default area is created and before Awake, so Awake
        /// can rely on both.
        /// </summary>
        internal void Assemble()
        {
            IOC = SWorld.RootIOC.GetChildContainer();
            Time = SWorld.RootTime.GetTime(this);
            AddArea("default");
            Awake();
        }

        /// <summary>
        /// A blank area name uses the default area; any other name creates that area if it does not
        /// exist.
        /// </summary>
        public SEntity AddEntity(string id = null, string areaName = null)
        {
            SEntity entity = SEntity.Empty(id);
            if (string.IsNullOrWhiteSpace(areaName))
            {
                _areas[0].AddEntity(entity);
            }
            else
            {
                GetOrCreateArea(areaName)?.AddEntity(entity);
            }

            return entity;
        }

        public void AddEntity(SEntity entity)
        {
            _areas[0].AddEntity(entity);
        }

        /// <summary>
        /// Duplicate names are logged and yield null; otherwise the new area is appended and joins
        /// this scene.
        /// </summary>
        public SArea AddArea(string name)
        {
            int n = _areas.Count;
            for (int i = 0; i < n; i++)
            {
                if (_areas[i].Name == name)
                {
                    Debug.LogError("duplicated area name, skip.");
                    return null;
                }
            }

            SArea area = SArea.Empty(name);
            _areas.Add(area);
            area.IntoScene(this);
            return area;
        }

        public void AddArea(SArea a)
        {
            int n = _areas.Count;
            for (int i = 0; i < n; i++)
            {
                if (_areas[i].Name == a.Name)
                {
                    Debug.LogError("duplicated area name, not able to add.");
                    return;
                }
            }

            _areas.Add(a);
            a.IntoScene(this);
        }

        /// <summary>
        /// While scanning, any area that does not point back to this scene is re-attached before
        /// its name is compared.
        /// </summary>
        public SArea GetArea(string name)
        {
            int n = _areas.Count;
            for (int i = 0; i < n; i++)
            {
                SArea area = _areas[i];
                if (area.Scene != this)
                {
                    Debug.LogError("correcting area.Scene: " + area.Name);
                    area.IntoScene(this);
                }

                if (area.Name == name)
                {
                    return area;
                }
            }
            return null;
        }

        public SArea GetOrCreateArea(string name) => GetArea(name) ?? AddArea(name);

        //第一个area永远是默认的default域，默认无法移除
        public void RemoveArea(string name, bool force = false)
        {
            // Stops before index 0, so the default area is never matched. An area holding entities
            // is kept unless force is set. The area is only disposed here; the list entry is taken
            // out by RemoveArea(SArea), which accepts only destroyed areas.
            int n = _areas.Count;
            while (n-- > 1)
            {
                if (_areas[n].Name == name)
                {
                    SArea a = _areas[n];
                    if (a.EntityCount > 0 && !force)
                    {
                        return;
                    }

                    a.Dispose();
                    return;
                }
            }
        }

        //第一个area永远是默认的default域，默认无法移除
        public void RemoveArea(SArea a)
        {
            if (!a.Destroyed)
            {
                throw new System.NotSupportedException("不支持移除未销毁的SArea");
            }

            int n = _areas.Count;
            while (n-- > 1)
            {
                if (_areas[n] == a)
                {
                    _areas.RemoveAt(n);
                    return;
                }
            }
        }

        /// <summary>
        /// 在场景开始时被调用一次
        /// </summary>
        protected virtual void Awake()
        {
        }

        protected override void OnDispose()
        {
            // Iterates over a copy so removals made while disposing cannot disturb the loop.
            foreach (SArea area in _areas.ToArray())
            {
                area.Dispose();
            }

            _areas.Clear();

            _coroutine?.Dispose();
            _coroutine = null;

            Time.Dispose();
            Time = null;

            IOC.Dispose();

            InjectCache.Purge();
        }
    }
}
