// Stand-in for Zenject: a small container (Bind/BindInterfacesAndSelfTo/BindInstance/BindFactory, AsSingle, FromInstance, WithId), [Inject] injection, installers, project and scene contexts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface IFixedTickable
    {
        void FixedTick();
    }

    class Binding
    {
        public DiContainer Container;
        public List<Type> Contracts;
        public Type Concrete;
        public object Id;
        public bool Single;
        public bool HasInstance;
        public object Instance;
        public Action<object> OnCreated;

        public object GetInstance(string consumer)
        {
            if (HasInstance)
            {
                return Instance;
            }
            return Container.Instantiate(Concrete, this, consumer);
        }
    }

    public class ConcreteIdBinderGeneric<TContract>
    {
        internal Binding binding;

        public ConcreteIdBinderGeneric<TContract> WithId(object id)
        {
            binding.Id = id;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> AsSingle()
        {
            binding.Single = true;
            return this;
        }

        public ConcreteIdBinderGeneric<TContract> FromInstance(TContract instance)
        {
            binding.HasInstance = true;
            binding.Instance = instance;
            return this;
        }
    }

    public class FactoryToChoiceIdBinder<TValue, TFactory> where TFactory : PlaceholderFactory<TValue>
    {
        internal Binding binding;

        public FactoryToChoiceIdBinder<TValue, TFactory> FromComponentInNewPrefab(GameObject prefab)
        {
            DiContainer container = binding.Container;
            binding.OnCreated = factory => ((TFactory)factory).provider =
                () => container.InstantiatePrefab(prefab).GetComponentInChildren<TValue>(true);
            return this;
        }
    }

    public class PlaceholderFactory<TValue>
    {
        internal Func<TValue> provider;

        public virtual TValue Create()
        {
            return provider();
        }
    }

    public class DiContainer
    {
        readonly DiContainer parent;
        readonly List<Binding> bindings = new List<Binding>();

        public DiContainer(DiContainer parent = null)
        {
            this.parent = parent;
        }

        internal Binding AddBinding(Type concrete, IEnumerable<Type> contracts)
        {
            Binding binding = new Binding { Container = this, Concrete = concrete, Contracts = contracts.ToList() };
            bindings.Add(binding);
            return binding;
        }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract> { binding = AddBinding(typeof(TContract), new[] { typeof(TContract) }) };
        }

        public ConcreteIdBinderGeneric<TContract> BindInterfacesAndSelfTo<TContract>()
        {
            Type type = typeof(TContract);
            return new ConcreteIdBinderGeneric<TContract> { binding = AddBinding(type, new[] { type }.Concat(type.GetInterfaces())) };
        }

        public ConcreteIdBinderGeneric<TContract> BindInstance<TContract>(TContract instance)
        {
            return Bind<TContract>().FromInstance(instance);
        }

        public FactoryToChoiceIdBinder<TValue, TFactory> BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue>
        {
            Binding binding = AddBinding(typeof(TFactory), new[] { typeof(TFactory) });
            binding.Single = true;
            return new FactoryToChoiceIdBinder<TValue, TFactory> { binding = binding };
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract), null, false, "Resolve");
        }

        public TContract ResolveId<TContract>(object id)
        {
            return (TContract)Resolve(typeof(TContract), id, false, "ResolveId");
        }

        public object Resolve(Type type)
        {
            return Resolve(type, null, false, "Resolve");
        }

        Binding Find(Type type, object id)
        {
            foreach (Binding binding in bindings)
            {
                // This stub returns the first matching binding in the order they were added, even
                // when several match; real Zenject's Resolve throws when more than one binding
                // matches.
                if (binding.Contracts.Contains(type) && Equals(binding.Id, id))
                {
                    return binding;
                }
            }
            return parent == null ? null : parent.Find(type, id);
        }

        object Resolve(Type type, object id, bool optional, string consumer)
        {
            if (type == typeof(DiContainer))
            {
                return this;
            }
            Binding binding = Find(type, id);
            if (binding != null)
            {
                return binding.GetInstance(consumer);
            }
            if (optional)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // Real Zenject throws a ZenjectException for a missing binding; this stub throws an
            // InvalidOperationException with its own message.
            throw new InvalidOperationException("Zenject: no binding for " + type.FullName
                + (id == null ? "" : " with id '" + id + "'") + ", needed by " + consumer);
        }

        internal object Instantiate(Type concrete, Binding binding, string consumer)
        {
            if (typeof(Component).IsAssignableFrom(concrete))
            {
                throw new InvalidOperationException("Zenject: " + concrete.FullName + " is a component and cannot be created with new, needed by " + consumer);
            }
            ConstructorInfo[] ctors = concrete.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).First();
            object[] args = ctor.GetParameters().Select(p => ResolveParameter(p, concrete)).ToArray();
            object instance = ctor.Invoke(args);
            if (binding.Single)
            {
                binding.HasInstance = true;
                binding.Instance = instance;
            }
            Inject(instance);
            binding.OnCreated?.Invoke(instance);
            return instance;
        }

        object ResolveParameter(ParameterInfo parameter, Type consumer)
        {
            InjectAttribute attribute = parameter.GetCustomAttribute<InjectAttribute>();
            return Resolve(parameter.ParameterType, attribute?.Id, attribute != null && attribute.Optional,
                consumer.FullName + " (parameter " + parameter.Name + " of " + parameter.Member.Name + ")");
        }

        public void Inject(object injectable)
        {
            Type type = injectable.GetType();
            List<Type> types = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                types.Insert(0, t);
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type t in types)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    InjectAttribute attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        field.SetValue(injectable, Resolve(field.FieldType, attribute.Id, attribute.Optional, type.FullName + "." + field.Name));
                    }
                }
                foreach (PropertyInfo property in t.GetProperties(flags))
                {
                    InjectAttribute attribute = property.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        property.SetValue(injectable, Resolve(property.PropertyType, attribute.Id, attribute.Optional, type.FullName + "." + property.Name));
                    }
                }
            }
            foreach (Type t in types)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.IsDefined(typeof(InjectAttribute)))
                    {
                        method.Invoke(injectable, method.GetParameters().Select(p => ResolveParameter(p, type)).ToArray());
                    }
                }
            }
        }

        public GameObject InstantiatePrefab(GameObject prefab)
        {
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject clone = UnityEngine.Object.Instantiate(prefab);
            prefab.SetActive(wasActive);
            foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
            clone.SetActive(wasActive);
            return clone;
        }

        internal List<object> ResolveAllOf(Type contract)
        {
            return bindings.Where(b => b.Contracts.Contains(contract)).Select(b => b.GetInstance("SceneContext")).ToList();
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] DiContainer container;

        protected DiContainer Container
        {
            get { return container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] DiContainer container;

        protected DiContainer Container
        {
            get { return container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }

    public class ZenjectBinding : MonoBehaviour
    {
        public Component[] Components;
        public string Identifier = "";
    }

    public class ProjectContext : MonoBehaviour
    {
        /// <summary>
        /// Set only when Run is called, so it stays null until then; in Zenject,
        /// ProjectContext.Instance is a property that creates the project context on first access.
        /// </summary>
        public static ProjectContext Instance;
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container;

        public void Run()
        {
            Container = new DiContainer();
            foreach (MonoInstaller installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            Instance = this;
        }
    }

    public class SceneContext : MonoBehaviour
    {
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public DiContainer Container;

        List<IInitializable> initializables;
        List<ITickable> tickables;
        List<IFixedTickable> fixedTickables;

        /// <summary>
        /// This stub's SceneContext does not start itself; Zenject's SceneContext installs and
        /// resolves on its own in Awake when its auto-run option is on, while here the caller has
        /// to call Run.
        /// </summary>
        public void Run()
        {
            Container = new DiContainer(ProjectContext.Instance?.Container);
            foreach (ScriptableObjectInstaller installer in ScriptableObjectInstallers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (MonoInstaller installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (ZenjectBinding zenjectBinding in roots.SelectMany(r => r.GetComponentsInChildren<ZenjectBinding>(true)))
            {
                foreach (Component component in zenjectBinding.Components)
                {
                    Binding binding = Container.AddBinding(component.GetType(), new[] { component.GetType() });
                    binding.Id = string.IsNullOrEmpty(zenjectBinding.Identifier) ? null : zenjectBinding.Identifier;
                    binding.HasInstance = true;
                    binding.Instance = component;
                }
            }
            foreach (MonoBehaviour behaviour in roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)))
            {
                if (!(behaviour is MonoInstaller) && !(behaviour is SceneContext) && !(behaviour is ProjectContext))
                {
                    Container.Inject(behaviour);
                }
            }
            initializables = Container.ResolveAllOf(typeof(IInitializable)).Cast<IInitializable>().ToList();
            tickables = Container.ResolveAllOf(typeof(ITickable)).Cast<ITickable>().ToList();
            fixedTickables = Container.ResolveAllOf(typeof(IFixedTickable)).Cast<IFixedTickable>().ToList();
        }

        void Start()
        {
            foreach (IInitializable initializable in initializables)
            {
                initializable.Initialize();
            }
        }

        void Update()
        {
            foreach (ITickable tickable in tickables)
            {
                tickable.Tick();
            }
            // This stub calls FixedTick from Update, once per frame; Zenject calls it from
            // FixedUpdate, on the physics step.
            foreach (IFixedTickable fixedTickable in fixedTickables)
            {
                fixedTickable.FixedTick();
            }
        }
    }
}
