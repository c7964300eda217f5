// Stand-in for Zenject: a small working replacement. A SceneContext in the scene runs its installers when it
// wakes and fills every [Inject] field of the scene's MonoBehaviours before any Start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Only fields can carry [Inject] here, whereas Zenject also injects through constructors,
    /// methods and properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        internal readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public Binder<T> Bind<T>() where T : ScriptableObject => new Binder<T> { container = this };
    }

    public class Binder<T> where T : ScriptableObject
    {
        internal DiContainer container;
        private string resource;

        public Binder<T> FromScriptableObjectResource(string path)
        {
            resource = path;
            return this;
        }

        public void AsSingle()
        {
            var single = new Lazy<object>(() => Resources.Load<T>(resource));
            container.bindings[typeof(T)] = () => single.Value;
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        protected internal DiContainer Container;

        public abstract void InstallBindings();
    }

    public class SceneContext : MonoBehaviour
    {
        public MonoInstaller[] Installers;

        private void Awake()
        {
            var container = new DiContainer();
            foreach (var installer in Installers)
            {
                installer.Container = container;
                installer.InstallBindings();
            }
            foreach (var behaviour in GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>())
            {
                foreach (var field in behaviour.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsDefined(typeof(InjectAttribute)))
                    {
                        // An unbound field type throws KeyNotFoundException here, where Zenject
                        // reports the missing binding with its own exception.
                        field.SetValue(behaviour, container.bindings[field.FieldType]());
                    }
                }
            }
        }
    }
}
