// Stand-in for Zenject (Extenject): a DiContainer with the bindings the project calls, constructor and
// [Inject]/[InjectOptional] field injection, objects queued for injection until ResolveRoots, lists of
// every binding of a contract, installers, and prefab instantiation that injects the new components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Only fields and constructors are marked here; Zenject's attribute also takes properties,
    /// methods and parameters, and Inject below fills fields alone.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Constructor)] public class InjectAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class InjectOptionalAttribute : Attribute { }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface IFactory<in TParam1, out TValue>
    {
        TValue Create(TParam1 param);
    }

    public interface IInstantiator
    {
        T Instantiate<T>(IEnumerable<object> extraArgs = null);
        GameObject InstantiatePrefab(Object prefab);
        GameObject InstantiatePrefab(Object prefab, Transform parentTransform);
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer : IInstantiator
    {
        internal class Binding
        {
            public Type[] contracts;
            public Type concrete;
            public object instance;
            public bool hasInstance, single;
            public Type whenInjectedInto;
        }

        readonly List<Binding> bindings = new List<Binding>();
        readonly DiContainer parent;
        readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        readonly List<object> injectQueue = new List<object>();

        public DiContainer(DiContainer parent = null)
        {
            this.parent = parent;
            BindInterfacesAndSelfTo<DiContainer>().FromInstance(this);
        }

        /// <summary>A container whose missing contracts are served by this one.</summary>
        public DiContainer CreateSubContainer() => new DiContainer(this);

        ConcreteBinder Add(Type concrete, IEnumerable<Type> contracts)
        {
            var binding = new Binding { contracts = contracts.ToArray(), concrete = concrete };
            bindings.Add(binding);
            return new ConcreteBinder(binding);
        }

        public ConcreteBinder Bind<TContract>() => Add(typeof(TContract), new[] { typeof(TContract) });
        public ConcreteBinder BindInstance<TContract>(TContract instance) => Bind<TContract>().FromInstance(instance);
        public ConcreteBinder BindInterfacesTo<T>() => Add(typeof(T), typeof(T).GetInterfaces());
        public ConcreteBinder BindInterfacesAndSelfTo<T>() => Add(typeof(T), typeof(T).GetInterfaces().Append(typeof(T)));

        public bool HasBinding(Type contract) => bindings.Any(binding => binding.contracts.Contains(contract)) || (parent?.HasBinding(contract) ?? false);

        public TContract Resolve<TContract>() => (TContract) Resolve(typeof(TContract), null);
        public List<TContract> ResolveAll<TContract>() => Matches(typeof(TContract), null).Select(Get).Cast<TContract>().ToList();

        IEnumerable<Binding> Matches(Type contract, Type injectedInto)
        {
            var local = bindings.Where(binding => binding.contracts.Contains(contract)
                && (binding.whenInjectedInto == null || (injectedInto != null && binding.whenInjectedInto.IsAssignableFrom(injectedInto)))).ToList();
            return local.Count > 0 || parent == null ? local : parent.Matches(contract, injectedInto);
        }

        static Type ListElement(Type contract) =>
            contract.IsGenericType && (contract.GetGenericTypeDefinition() == typeof(List<>) || contract.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                ? contract.GetGenericArguments()[0] : null;

        bool CanResolve(Type contract, Type injectedInto) => Matches(contract, injectedInto).Any() || ListElement(contract) != null;

        object Resolve(Type contract, Type injectedInto)
        {
            var matches = Matches(contract, injectedInto).ToList();
            if (matches.Count == 1) return Get(matches[0]);
            if (matches.Count > 1) throw new ZenjectException($"Found multiple matches when resolving {contract.Name}");
            var element = ListElement(contract);
            if (element == null) throw new ZenjectException($"Unable to resolve {contract.Name} while building {injectedInto?.Name}");
            var list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (var match in Matches(element, injectedInto)) list.Add(Get(match));
            return list;
        }

        object Get(Binding binding)
        {
            if (binding.hasInstance) return binding.instance;
            if (!bindings.Contains(binding)) return parent.Get(binding);
            if (!binding.single) return Create(binding.concrete, null);
            if (!singletons.TryGetValue(binding.concrete, out var instance))
                singletons[binding.concrete] = instance = Create(binding.concrete, null);
            return instance;
        }

        object Create(Type concrete, object[] extraArgs)
        {
            extraArgs = extraArgs ?? new object[0];
            // An extra argument can fill any number of parameters and an unused one is ignored,
            // whereas Zenject uses each once and throws when one is left over.
            object Argument(Type type, Type into) => extraArgs.FirstOrDefault(type.IsInstanceOfType) ?? Resolve(type, into);
            var constructor = concrete.GetConstructors().OrderByDescending(c => c.IsDefined(typeof(InjectAttribute))).ThenByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue || extraArgs.Any(p.ParameterType.IsInstanceOfType) || CanResolve(p.ParameterType, concrete)))
                ?? throw new ZenjectException($"No constructor of {concrete.Name} can be served");
            var arguments = constructor.GetParameters().Select(p => p.HasDefaultValue && !CanResolve(p.ParameterType, concrete) && !extraArgs.Any(p.ParameterType.IsInstanceOfType)
                ? p.DefaultValue : Argument(p.ParameterType, concrete)).ToArray();
            var instance = constructor.Invoke(arguments);
            Inject(instance, extraArgs);
            return instance;
        }

        /// <summary>Fills the [Inject] and [InjectOptional] fields; an optional one keeps its value when nothing serves it.</summary>
        public void Inject(object injectable, IEnumerable<object> extraArgs = null)
        {
            var extra = extraArgs?.ToArray() ?? new object[0];
            for (var type = injectable.GetType(); type != null && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var optional = field.IsDefined(typeof(InjectOptionalAttribute));
                    if (!optional && !field.IsDefined(typeof(InjectAttribute))) continue;
                    var value = extra.FirstOrDefault(field.FieldType.IsInstanceOfType);
                    if (value == null && (!optional || CanResolve(field.FieldType, injectable.GetType())))
                        value = Resolve(field.FieldType, injectable.GetType());
                    if (value != null) field.SetValue(injectable, value);
                }
        }

        /// <summary>Queues an object that is not a scene object, such as an asset, for injection by ResolveRoots.</summary>
        public void QueueForInject(object instance) => injectQueue.Add(instance);

        /// <summary>The scene context's step once all installers have run: injects what was queued.</summary>
        public void ResolveRoots()
        {
            foreach (var instance in injectQueue) Inject(instance);
            injectQueue.Clear();
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs = null) => (T) Create(typeof(T), extraArgs?.ToArray());

        public GameObject InstantiatePrefab(Object prefab) => InstantiatePrefab(prefab, null);

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            // A Component given as prefab fails this cast; Zenject's InstantiatePrefab accepts a
            // component and uses its GameObject.
            var instance = Object.Instantiate((GameObject) prefab, parentTransform);
            // Injection comes after Object.Instantiate has already run Awake, so [Inject] fields
            // are still empty in Awake; Zenject instantiates the prefab inactive and injects
            // before Awake.
            foreach (var behaviour in instance.GetComponentsInChildren<MonoBehaviour>(true))
                Inject(behaviour);
            return instance;
        }
    }

    public class ConcreteBinder
    {
        readonly DiContainer.Binding binding;

        internal ConcreteBinder(DiContainer.Binding binding) { this.binding = binding; }

        public ConcreteBinder FromInstance(object instance)
        {
            binding.instance = instance;
            binding.hasInstance = true;
            return this;
        }

        public ConcreteBinder AsSingle()
        {
            binding.single = true;
            return this;
        }

        public ConcreteBinder WhenInjectedInto<T>()
        {
            binding.whenInjectedInto = typeof(T);
            return this;
        }
    }
}
