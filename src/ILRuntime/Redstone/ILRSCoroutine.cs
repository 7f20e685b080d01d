namespace ILRuntime.Redstone
{
    /// <summary>
    /// Coroutine manager of a scene or area: its routines run as handlers on a time of its own.
    /// </summary>
    public class ILRSCoroutine : SObjectInternal
    {
        private readonly ILRSTime _time;

        internal ILRSCoroutine(ILRSTime parent)
        {
            _time = parent.GetTime(this);
        }

        /// <summary>
        /// Stops every routine that the owner started.
        /// </summary>
        public void Remove(object owner)
        {
            _time.Remove(owner);
        }

        protected override void OnDispose()
        {
            _time.Dispose();
        }
    }
}
