namespace Converter2010.Presenter.Interfaces
{
    /// <summary>
    /// Event arguments that carry one value from a view to its presenter.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T arg)
        {
            Arg = arg;
        }

        public T Arg { get; private set; }
    }
}
