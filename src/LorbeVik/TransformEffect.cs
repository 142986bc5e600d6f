namespace LorbeVik
{
    /// <summary>
    /// The look of a state change: an in phase before the old state exits and an out phase after the
    /// new one starts; each phase reports its end through NotifyInOver / NotifyOutOver.
    /// </summary>
    public abstract class TransformEffect
    {
        public bool IsInOver { get; private set; }
        public bool IsOutOver { get; private set; }

        public virtual void DoInAction()
        {
        }

        public virtual void DoInUpdate()
        {
            NotifyInOver();
        }

        public virtual void DoOutAction()
        {
        }

        public virtual void DoOutUpdate()
        {
            NotifyOutOver();
        }

        public virtual void Destroy()
        {
        }

        protected void NotifyInOver()
        {
            IsInOver = true;
        }

        protected void NotifyOutOver()
        {
            IsOutOver = true;
        }
    }
}
