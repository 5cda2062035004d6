// Stand-in for MvvmLight's SimpleIoc: a small container with constructor injection,
// default (cached) instances, keyed instances and uncached instances; registering a class again is a no-op.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalaSoft.MvvmLight.Ioc
{
    public class SimpleIoc
    {
        private readonly Dictionary<Type, Type> _registrations = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Dictionary<string, object>> _instances = new Dictionary<Type, Dictionary<string, object>>();
        private readonly object _sync = new object();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        public void Register<TClass>() where TClass : class
        {
            Register<TClass, TClass>();
        }

        public void Register<TInterface, TClass>() where TInterface : class where TClass : class, TInterface
        {
            lock (_sync)
            {
                if (_registrations.TryGetValue(typeof(TInterface), out var registered) && registered != typeof(TClass))
                {
                    throw new InvalidOperationException("There is already a class registered for " + typeof(TInterface).FullName);
                }
                _registrations[typeof(TInterface)] = typeof(TClass);
            }
        }

        public TService GetInstance<TService>()
        {
            return (TService)GetInstance(typeof(TService), string.Empty, true);
        }

        public TService GetInstance<TService>(string key)
        {
            return (TService)GetInstance(typeof(TService), key, true);
        }

        /// <summary>
        /// The default instance if one was made already; else a new one, which is not kept.
        /// </summary>
        public TService GetInstanceWithoutCaching<TService>()
        {
            lock (_sync)
            {
                if (_instances.TryGetValue(typeof(TService), out var keyed) && keyed.TryGetValue(string.Empty, out var existing))
                {
                    return (TService)existing;
                }
            }
            return (TService)GetInstance(typeof(TService), string.Empty, false);
        }

        private object GetInstance(Type serviceType, string key, bool cache)
        {
            lock (_sync)
            {
                if (!_instances.TryGetValue(serviceType, out var keyed))
                {
                    keyed = new Dictionary<string, object>();
                    _instances[serviceType] = keyed;
                }
                if (cache && keyed.TryGetValue(key, out var existing))
                {
                    return existing;
                }
                if (!_registrations.TryGetValue(serviceType, out var classType))
                {
                    // An unregistered type throws InvalidOperationException in this stub, whereas
                    // MvvmLight's SimpleIoc throws ActivationException with this message.
                    throw new InvalidOperationException("Type not found in cache: " + serviceType.FullName);
                }
                // This stub takes the public constructor with the most parameters. MvvmLight's
                // SimpleIoc uses the only public constructor or the one marked
                // PreferredConstructor, and throws ActivationException when there are several and
                // none is marked.
                var constructor = classType.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                    .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                    ?? throw new InvalidOperationException("No public constructor for " + classType.FullName);
                var parameters = constructor.GetParameters().Select(p => GetInstance(p.ParameterType, string.Empty, true)).ToArray();
                var instance = constructor.Invoke(parameters);
                if (cache)
                {
                    keyed[key] = instance;
                }
                return instance;
            }
        }
    }
}
