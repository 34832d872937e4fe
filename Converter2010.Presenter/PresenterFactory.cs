using System;
using System.Linq;
using System.Reflection;
using Converter2010.Presenter.Interfaces;

namespace Converter2010.Presenter
{
    /// <summary>
    /// Names the presenter of a view. Without it the factory takes the presenter whose view
    /// interface the view implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PresenterTypeAttribute : Attribute
    {
        public PresenterTypeAttribute(Type presenterType)
        {
            PresenterType = presenterType;
        }

        public Type PresenterType { get; private set; }
    }

    /// <summary>
    /// A value of this type must be among the presenter's params.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequiresParamAttribute : Attribute
    {
        public RequiresParamAttribute(Type paramType)
        {
            ParamType = paramType;
        }

        public Type ParamType { get; private set; }
    }

    public static class PresenterFactory
    {
        /// <summary>
        /// Creates the presenter of view with its (view, params) constructor; null when the view
        /// has none.
        /// </summary>
        public static object CreatePresenter(IView view, PresenterParam[] presenterParams)
        {
            Type presenterType = FindPresenterType(view.GetType());
            if (presenterType == null)
                return null;

            foreach (RequiresParamAttribute required in presenterType.GetCustomAttributes(typeof(RequiresParamAttribute), true))
            {
                if (presenterParams == null || !presenterParams.Any(p => required.ParamType.IsInstanceOfType(p.Value)))
                    throw new ArgumentException(string.Format("{0} needs a parameter of type {1}", presenterType.Name, required.ParamType.Name));
            }

            var constructor = presenterType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(c => c.GetParameters().Length == 2);
            return constructor.Invoke(new object[] { view, presenterParams });
        }

        private static Type FindPresenterType(Type viewType)
        {
            var attribute = (PresenterTypeAttribute)viewType.GetCustomAttributes(typeof(PresenterTypeAttribute), true).FirstOrDefault();
            if (attribute != null)
                return attribute.PresenterType;

            return typeof(PresenterFactory).Assembly.GetTypes().FirstOrDefault(t =>
                !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType &&
                t.BaseType.GetGenericTypeDefinition() == typeof(PresenterBase<>) &&
                t.BaseType.GetGenericArguments()[0] != typeof(IView) &&
                t.BaseType.GetGenericArguments()[0].IsAssignableFrom(viewType));
        }
    }
}
