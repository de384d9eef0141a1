/*
 * Adds a typed target to Visuals: Initialize(T) marks the base as initialized, then stores the
 * target for subclasses.
 */
namespace Pelsara.Mirage.UI
{
    public abstract class Visuals<T> : Visuals
    {
        protected T target;

        public sealed override void Initialize()
        {
            base.Initialize();
        }

        public virtual void Initialize(T target)
        {
            Initialize();
            this.target = target;
        }
    }
}
