// Stand-in for Prism.DryIoc.Forms (DryIoc container under Prism): a small constructor-injection container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Ioc;

namespace Prism.DryIoc
{
    public class DryIocContainerExtension : IContainerExtension
    {
        private sealed class Registration
        {
            public Type To;
            public object Instance;
            public bool Singleton;
        }

        private const int MaxDepth = 32;
        private readonly Dictionary<(Type, string), Registration> _registrations = new Dictionary<(Type, string), Registration>();
        private readonly object _sync = new object();

        public void FinalizeExtension()
        {
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            return Add(type, null, new Registration { To = instance?.GetType() ?? type, Instance = instance, Singleton = true });
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            return Add(from, null, new Registration { To = to, Singleton = true });
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            return Add(from, null, new Registration { To = to });
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            return Add(from, name, new Registration { To = to });
        }

        public bool IsRegistered(Type type) => IsRegistered(type, null);

        public bool IsRegistered(Type type, string name)
        {
            lock (_sync)
                return _registrations.ContainsKey((type, name));
        }

        public object Resolve(Type type) => Resolve(type, null, Array.Empty<(Type, object)>());

        public object Resolve(Type type, string name) => Resolve(type, name, Array.Empty<(Type, object)>());

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters) => Resolve(type, null, parameters);

        private IContainerRegistry Add(Type from, string name, Registration registration)
        {
            lock (_sync)
                _registrations[(from, name)] = registration;
            return this;
        }

        private Registration Find(Type type, string name)
        {
            lock (_sync)
                return _registrations.TryGetValue((type, name), out var registration) ? registration : null;
        }

        private object Resolve(Type type, string name, (Type Type, object Instance)[] overrides, int depth = 0)
        {
            if (depth > MaxDepth)
                throw new InvalidOperationException($"Unable to resolve {type}: dependency chain too deep (cycle?).");
            if (name == null)
            {
                foreach (var o in overrides)
                {
                    if (o.Type == type)
                        return o.Instance;
                }
            }
            var registration = Find(type, name);
            if (registration != null)
            {
                if (!registration.Singleton)
                    return Construct(registration.To, overrides, depth);
                lock (registration)
                    return registration.Instance ??= Construct(registration.To, overrides, depth);
            }
            if (name != null)
                throw new InvalidOperationException($"Unable to resolve {type} named '{name}': nothing registered under that name.");
            if (type.IsInterface && type.IsInstanceOfType(this))
                return this;
            if (IsConstructible(type))
                return Construct(type, overrides, depth);
            throw new InvalidOperationException($"Unable to resolve {type}: it is not registered.");
        }

        private static bool IsConstructible(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        // Uses the public constructor with the most parameters that can all be resolved (or have defaults).
        private object Construct(Type type, (Type Type, object Instance)[] overrides, int depth)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => p.HasDefaultValue || CanResolve(p.ParameterType, overrides, depth + 1)))
                    continue;
                var args = parameters.Select(p => CanResolve(p.ParameterType, overrides, depth + 1)
                    ? Resolve(p.ParameterType, null, overrides, depth + 1) : p.DefaultValue).ToArray();
                try
                {
                    return constructor.Invoke(args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            var missing = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()?.GetParameters()
                .Where(p => !p.HasDefaultValue && !CanResolve(p.ParameterType, overrides, depth + 1)).Select(p => p.ParameterType.Name);
            throw new InvalidOperationException($"Unable to resolve {type}: no public constructor whose parameters can all be resolved"
                + (missing == null ? "." : $" (not resolvable: {string.Join(", ", missing)})."));
        }

        private bool CanResolve(Type type, (Type Type, object Instance)[] overrides, int depth)
        {
            if (depth > MaxDepth)
                return false;
            if (overrides.Any(o => o.Type == type) || Find(type, null) != null || (type.IsInterface && type.IsInstanceOfType(this)))
                return true;
            if (!IsConstructible(type))
                return false;
            return type.GetConstructors().Any(c => c.GetParameters().All(p => p.HasDefaultValue || CanResolve(p.ParameterType, overrides, depth + 1)));
        }
    }
}
