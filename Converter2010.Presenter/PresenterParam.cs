using System.Collections.Generic;
using System.Linq;

namespace Converter2010.Presenter
{
    /// <summary>
    /// A value handed from whoever opens a view to the view's presenter.
    /// </summary>
    public class PresenterParam
    {
        private PresenterParam(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public static PresenterParam[] From<T>(T value)
        {
            return new[] { new PresenterParam(value) };
        }
    }

    public class PresenterParamCollection
    {
        private readonly List<PresenterParam> _params;

        public PresenterParamCollection(PresenterParam[] presenterParams)
        {
            _params = presenterParams != null ? presenterParams.ToList() : new List<PresenterParam>();
        }

        /// <summary>
        /// The first value of type T, or T's default when there is none.
        /// </summary>
        public T FindByType<T>()
        {
            return _params.Select(p => p.Value).OfType<T>().FirstOrDefault();
        }
    }
}
