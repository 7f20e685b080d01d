/*
 * Holds a named list of entities inside a scene and ties them to a per-area time and a lazily
 * created coroutine manager obtained from that scene. The public constructor registers the area
 * with the bridge's current scene, whereas Empty builds an unregistered area that rejects entities
 * until IntoScene sets its Scene. Disposing the area disposes its entities, coroutine manager and
 * time, and detaches it from the scene.
 */
namespace ILRuntime.Redstone
{
    public sealed class SArea:SObject
    {
        public const string DEFAULT_NAME = "default";

        public static SArea Empty(string name)
        {
            return new SArea(name, false);
        }
        
        readonly System.Collections.Generic.List<SEntity> _entities = new System.Collections.Generic.List<SEntity>();
        
        
        /// <summary>
        /// Blocks parameterless construction; every area must be built with a name.
        /// </summary>
        private SArea()
        {
            throw new System.NotSupportedException();
        }
        
        
        private SArea(string name, bool autoAdd)
        {
            this.Name = name;
            if (autoAdd) ((SScene)ILRuntime.Redstone.Bridging.ILRSBridge.CurrentScene).AddArea(this);
        }

        public SArea(string name) : this(name, true)
        {
            
        }
        
        public string Name { get; }

        public System.Collections.Generic.IReadOnlyList<SEntity> Entities => _entities.AsReadOnly();

        public TinyIoC.TinyIoCContainer IOC => this.Scene.IOC;

        public ILRSTime Time { get; private set; }

        ILRSCoroutine _coroutine;

        /// <summary>
        /// Created on first access from Time, so it needs IntoScene to have run; IntoScene and
        /// OnDispose dispose it and reset it to null.
        /// </summary>
        public ILRSCoroutine Coroutine => _coroutine ?? (_coroutine = this.Time.GetCoroutineManager());

        
        

        public int EntityCount => _entities.Count;

        public SScene Scene { get; private set; }

        internal void IntoScene(SScene scene)
        {
            this.Scene = scene;
            // Moving to another scene drops the old coroutine manager and time before taking a new
            // time from the new scene's time.
            _coroutine?.Dispose();
            this._coroutine = null;
            Time?.Dispose();
            this.Time = scene.Time.GetTime(this);
        }

        public SEntity AddEntity(string id = null)
        {
            if (this.Scene == null)
                throw new System.NotSupportedException("当前SArea属于孤儿状态，还不能添加新的Entity");
            var entity = SEntity.Empty(id);
            AddEntity(entity);
            return entity;
        }
        public void AddEntity(SEntity entity)
        {
            if (this.Scene == null)
                throw new System.NotSupportedException("当前SArea属于孤儿状态，还不能添加新的Entity");
            // An entity belongs to one area at a time: it is removed from its previous area before
            // being added here.
            entity.ParentArea?.RemoveEntity(entity);
            this._entities.Add(entity);
            entity.IntoArea(this);
        }
        public SEntity GetEntity(string id)
        {
            // Null or whitespace ids never match; otherwise the first entity with an equal id
            // wins.
            if (string.IsNullOrWhiteSpace(id))
                return null;
            for (var i = 0; i < _entities.Count; i++)
            {
                if (_entities[i].id == id)
                    return _entities[i];
            }

            return null;
        }

        public void RemoveEntity(SEntity entity)
        {
            // Scans from the end by reference identity and removes at most one occurrence; an
            // entity not in the list is ignored.
            int index = _entities.Count;
            while (index-- > 0)
            {
                if (System.Object.ReferenceEquals(_entities[index], entity))
                {
                    this._entities.RemoveAt(index);
                    return;
                }
            }
        }

        [System.Obsolete("please use RemoveEntity instead")]
        public void Remove(SEntity entity)
        {
            this.RemoveEntity(entity);
        }


        protected override void OnDispose()
        {
            for (var i = 0; i < this._entities.Count; i++)
            {
                this._entities[i].Dispose();
            }

            _coroutine?.Dispose();
            this._coroutine = null;
            this.Time?.Dispose();
            this.Time = null;
            this.Scene?.RemoveArea(this);
            this.Scene = null;
        }

        
    }
}
