// Stand-in for TinyIoC (not served by NuGet): the container members that the scripts call.
using System;

namespace TinyIoC
{
    public sealed class TinyIoCContainer : IDisposable
    {
        private readonly TinyIoCContainer _parent;
        private bool _disposed;

        public TinyIoCContainer()
        {
        }

        private TinyIoCContainer(TinyIoCContainer parent)
        {
            _parent = parent;
        }

        public TinyIoCContainer GetChildContainer() => new TinyIoCContainer(this);

        /// <summary>
        /// A child asks its parent; at the root a concrete class with a public parameterless
        /// constructor resolves to a new instance, anything else to null.
        /// </summary>
        public object Resolve(Type resolveType)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(TinyIoCContainer));
            }

            if (_parent != null)
            {
                return _parent.Resolve(resolveType);
            }

            if (resolveType.IsAbstract || resolveType.IsInterface || resolveType.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }

            return Activator.CreateInstance(resolveType);
        }

        /// <summary>
        /// No named registration exists, so a named request falls back to the unnamed one.
        /// </summary>
        public object Resolve(Type resolveType, string name) => Resolve(resolveType);

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
