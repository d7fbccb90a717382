// Stand-in for Prism (Prism.Core) Prism.Mvvm.ViewModelLocationProvider: view -> view model lookup and creation.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> _typeFactories = new Dictionary<string, Type>();
        private static Func<object, Type, object> _defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);
        private static Func<Type, Type> _defaultViewTypeToViewModelTypeResolver = DefaultViewTypeToViewModelType;

        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory)
        {
            _defaultViewModelFactory = viewModelFactory;
        }

        public static void SetDefaultViewTypeToViewModelTypeResolver(Func<Type, Type> resolver)
        {
            _defaultViewTypeToViewModelTypeResolver = resolver;
        }

        public static void Register(string viewTypeName, Type viewModelType)
        {
            lock (_typeFactories)
                _typeFactories[viewTypeName] = viewModelType;
        }

        public static void Register<TView, TViewModel>() => Register(typeof(TView).ToString(), typeof(TViewModel));

        public static Type GetViewModelType(Type viewType)
        {
            lock (_typeFactories)
            {
                if (_typeFactories.TryGetValue(viewType.ToString(), out var registered))
                    return registered;
            }
            return _defaultViewTypeToViewModelTypeResolver(viewType);
        }

        // Creates the view's view model (registered, else by naming convention) and hands it to setDataContext.
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            var viewModelType = GetViewModelType(view.GetType());
            if (viewModelType == null)
                return;
            setDataContext(view, _defaultViewModelFactory(view, viewModelType));
        }

        // Convention: X.Views.FooPage -> X.ViewModels.FooPageViewModel (FooView -> FooViewModel), same assembly.
        private static Type DefaultViewTypeToViewModelType(Type viewType)
        {
            var name = viewType.FullName;
            if (name == null)
                return null;
            name = name.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.GetTypeInfo().Assembly.GetType(name);
        }
    }
}
