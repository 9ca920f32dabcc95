// Stand-in for FreshMvvm (not served by NuGet here): the dependency container members this app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace FreshMvvm
{
    public interface IRegisterOptions
    {
        /// <summary>Makes the registration hand out one shared instance, built on first resolve.</summary>
        IRegisterOptions AsSingleton();
    }

    public interface IFreshIOC
    {
        /// <summary>Interface (or base) to implementation gives one shared instance; a type registered as itself is built anew at each resolve.</summary>
        IRegisterOptions Register<TService, TImpl>() where TService : class where TImpl : class, TService;
        /// <summary>Registers an existing instance under a name, replacing any earlier one of that name.</summary>
        void Register<TService>(TService instance, string name) where TService : class;
        T Resolve<T>();
        /// <summary>Null when nothing is registered under that name.</summary>
        T Resolve<T>(string name);
        /// <summary>Registered types give their registration; unregistered concrete classes are built through their widest public constructor; anything else gives null.</summary>
        object Resolve(Type type);
    }

    public static class FreshIOC
    {
        public static IFreshIOC Container { get; } = new FreshContainer();
    }

    internal sealed class FreshContainer : IFreshIOC
    {
        private sealed class Registration : IRegisterOptions
        {
            private readonly Func<object> _build;
            private bool _shared;
            private object _instance;

            public Registration(Func<object> build, bool shared)
            {
                _build = build;
                _shared = shared;
            }

            public IRegisterOptions AsSingleton()
            {
                _shared = true;
                return this;
            }

            /// <summary>A shared instance is built on first use; a failed build is retried on the next resolve.</summary>
            public object Get()
            {
                if (!_shared) return _build();
                lock (this) return _instance ?? (_instance = _build());
            }
        }

        private readonly object _lock = new object();
        private readonly Dictionary<(Type, string), Registration> _registrations = new Dictionary<(Type, string), Registration>();

        public IRegisterOptions Register<TService, TImpl>() where TService : class where TImpl : class, TService
        {
            var registration = new Registration(() => Build(typeof(TImpl)), typeof(TService) != typeof(TImpl));
            lock (_lock) _registrations[(typeof(TService), null)] = registration;
            return registration;
        }

        public void Register<TService>(TService instance, string name) where TService : class
        {
            lock (_lock) _registrations[(typeof(TService), name)] = new Registration(() => instance, false);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public T Resolve<T>(string name) => (T)Resolve(typeof(T), name);

        public object Resolve(Type type) => Resolve(type, null);

        private object Resolve(Type type, string name)
        {
            Registration registration;
            lock (_lock) _registrations.TryGetValue((type, name), out registration);
            if (registration != null) return registration.Get();
            return name == null && IsBuildable(type) ? Build(type) : null;
        }

        private static bool IsBuildable(Type type) =>
            type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(type) && !type.IsArray;

        private bool IsRegistered(Type type)
        {
            lock (_lock) return _registrations.ContainsKey((type, null));
        }

        private object Build(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new Exception($"Cannot build {type.FullName}: it has no public constructor");
            var arguments = constructor.GetParameters()
                .Select(p => p.HasDefaultValue && !IsRegistered(p.ParameterType) ? p.DefaultValue : Resolve(p.ParameterType))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
