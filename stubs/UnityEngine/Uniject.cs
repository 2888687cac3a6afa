// Stand-in for Uniject: testable components on engine objects, [Specify] fields filled from the
// object's children, and the Ninject module that hands a TestableGameObject to constructors.
using System;
using System.Collections.Generic;
using System.Reflection;
using Ninject.Activation;
using Ninject.Modules;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Uniject
{
    public class SpecifyAttribute : Attribute
    {
        public SpecifyAttribute()
        {
        }

        public SpecifyAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public bool CreateIfMissing { get; set; }
    }

    public class ResourceAttribute : Attribute
    {
        public ResourceAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public string ScenePath { get; set; }
    }

    public class TestableGameObject
    {
        internal readonly List<TestableComponent> Components = new List<TestableComponent>();

        public TestableGameObject(GameObject obj)
        {
            GameObject = obj;
            obj.AddComponent<TestableBridge>().Owner = this;
        }

        public GameObject GameObject { get; private set; }

        public Transform transform
        {
            get { return GameObject.transform; }
        }

        internal static TestableGameObject Of(GameObject obj)
        {
            var bridge = (TestableBridge)obj.Components.Find(c => c is TestableBridge);
            return bridge != null ? bridge.Owner : new TestableGameObject(obj);
        }
    }

    public class TestableComponent
    {
        public bool enabled = true;

        protected TestableComponent(TestableGameObject obj)
        {
            Obj = obj;
            obj.Components.Add(this);
            for (var type = GetType(); type != typeof(TestableComponent); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var specify = (SpecifyAttribute)Attribute.GetCustomAttribute(field, typeof(SpecifyAttribute));
                    if (specify != null)
                        field.SetValue(this, Specified(field.FieldType, specify));
                }
            }
        }

        public TestableGameObject Obj { get; private set; }

        private object Specified(Type type, SpecifyAttribute specify)
        {
            var target = specify.Path == "" ? Obj.transform : Obj.transform.Find(specify.Path);
            if (!typeof(TestableComponent).IsAssignableFrom(type))
                return target.gameObject.GetComponent(type);
            var owner = TestableGameObject.Of(target.gameObject);
            var found = owner.Components.Find(type.IsInstanceOfType);
            return found != null || !specify.CreateIfMissing ? found : Activator.CreateInstance(type, owner);
        }

        public virtual void Update()
        {
        }

        public virtual void OnApplicationFocus(bool focus)
        {
        }

        public virtual void OnApplicationQuit()
        {
        }
    }

    internal class TestableBridge : MonoBehaviour
    {
        internal TestableGameObject Owner;

        private void Update()
        {
            foreach (var component in Owner.Components.ToArray())
                if (component.enabled)
                    component.Update();
        }

        private void OnApplicationFocus(bool focus)
        {
            foreach (var component in Owner.Components.ToArray())
                component.OnApplicationFocus(focus);
        }

        private void OnApplicationQuit()
        {
            foreach (var component in Owner.Components.ToArray())
                component.OnApplicationQuit();
        }
    }
}

namespace Uniject.Impl
{
    public class UnityModule : NinjectModule
    {
        public override void Load()
        {
            Bind<TestableGameObject>().ToMethod(CreateGameObject);
        }

        private static TestableGameObject CreateGameObject(IContext context)
        {
            var target = context.Request.Target;
            var resources = target.GetCustomAttributes(typeof(ResourceAttribute), false);
            if (resources.Length == 0)
                return TestableGameObject.Of(SceneObject(((SpecifyAttribute)target.GetCustomAttributes(typeof(SpecifyAttribute), false)[0]).Path));
            var resource = (ResourceAttribute)resources[0];
            var obj = (GameObject)Object.Instantiate(Resources.Load(resource.Path));
            obj.transform.parent = SceneObject(resource.ScenePath).transform;
            return new TestableGameObject(obj);
        }

        private static GameObject SceneObject(string path)
        {
            var obj = GameObject.Find(path);
            if (obj != null)
                return obj;
            var slash = path.LastIndexOf('/');
            obj = new GameObject(path.Substring(slash + 1));
            if (slash > 0)
                obj.transform.parent = SceneObject(path.Substring(0, slash)).transform;
            return obj;
        }
    }
}
