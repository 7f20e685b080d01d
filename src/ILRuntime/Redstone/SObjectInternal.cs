namespace ILRuntime.Redstone
{
    /// <summary>
    /// Base of the framework's internal objects (time, coroutines); disposed by their owners.
    /// </summary>
    public abstract class SObjectInternal
    {
        public bool Destroyed { get; private set; }

        public void Dispose()
        {
            if (Destroyed)
            {
                return;
            }

            Destroyed = true;
            OnDispose();
        }

        protected abstract void OnDispose();
    }
}
