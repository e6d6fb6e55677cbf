// Stand-in for Zenject (Zenject.InjectAttribute, DiContainer): members marked [Inject] are filled by reflection from a container's bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    /// <summary>
    /// Marks a field, property or method whose value (or arguments) the container supplies.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method |
                    AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public bool Optional { get; set; }
        public object Id { get; set; }
    }

    /// <summary>
    /// Holds bindings from a type to an instance and injects [Inject] members from them.
    /// </summary>
    public class DiContainer
    {
        private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                             BindingFlags.DeclaredOnly;

        private readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public ConcreteBinder<TContract> Bind<TContract>()
        {
            return new ConcreteBinder<TContract>(this);
        }

        public void BindInstance<TContract>(TContract instance)
        {
            Bind<TContract>().FromInstance(instance);
        }

        public bool HasBinding<TContract>()
        {
            return bindings.ContainsKey(typeof(TContract));
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contract)
        {
            Func<object> provider;
            if (!bindings.TryGetValue(contract, out provider))
                throw new InvalidOperationException("Zenject: no binding for " + contract);
            return provider();
        }

        /// <summary>
        /// Fills the [Inject] fields and properties of the object, then calls its [Inject]
        /// methods, base classes first.
        /// </summary>
        public void Inject(object target)
        {
            var types = new List<Type>();
            for (var type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
                types.Insert(0, type);

            foreach (var type in types)
            {
                foreach (var field in type.GetFields(MEMBERS).Where(IsInjected))
                {
                    object value;
                    if (TryResolve(field.FieldType, field, out value))
                        field.SetValue(target, value);
                }
                foreach (var property in type.GetProperties(MEMBERS).Where(p => p.CanWrite && IsInjected(p)))
                {
                    object value;
                    if (TryResolve(property.PropertyType, property, out value))
                        property.SetValue(target, value);
                }
            }
            foreach (var type in types)
            {
                foreach (var method in type.GetMethods(MEMBERS).Where(IsInjected))
                {
                    var arguments = method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
                    method.Invoke(target, arguments);
                }
            }
        }

        internal void AddBinding(Type contract, Func<object> provider)
        {
            bindings[contract] = provider;
        }

        private static bool IsInjected(MemberInfo member)
        {
            return member.IsDefined(typeof(InjectAttribute), false);
        }

        private bool TryResolve(Type contract, MemberInfo member, out object value)
        {
            Func<object> provider;
            if (bindings.TryGetValue(contract, out provider))
            {
                value = provider();
                return true;
            }
            value = null;
            if (member.GetCustomAttribute<InjectAttribute>().Optional)
                return false;
            throw new InvalidOperationException("Zenject: no binding for " + contract + " to inject into " +
                                                member.DeclaringType + "." + member.Name);
        }
    }

    /// <summary>
    /// Says where a bound type's value comes from.
    /// </summary>
    public class ConcreteBinder<TContract>
    {
        private readonly DiContainer container;

        internal ConcreteBinder(DiContainer container)
        {
            this.container = container;
        }

        public void FromInstance(TContract instance)
        {
            container.AddBinding(typeof(TContract), () => instance);
        }

        /// <summary>
        /// One instance of the type, made on first use with its parameterless constructor and
        /// injected.
        /// </summary>
        public void AsSingle()
        {
            object single = null;
            container.AddBinding(typeof(TContract), () =>
            {
                if (single == null)
                {
                    single = Activator.CreateInstance(typeof(TContract), true);
                    container.Inject(single);
                }
                return single;
            });
        }
    }
}
