/*
 * Exposes the Transform of the scene's "UI Root" object, injected by path, to consumers through a
 * singleton binding.
 */
using UnityEngine;
using Uniject;

namespace Planet.View.UIRootInheritor
{
    public interface IUIRootInheritor
    {
        Transform Transform { get; }
    }

    public class UIRootInheritor : IUIRootInheritor
    {
        private readonly TestableGameObject _uiRoot;

        public UIRootInheritor([Specify(Path = "UI Root")] TestableGameObject uiRoot)
        {
            _uiRoot = uiRoot;
        }

        public Transform Transform
        {
            get { return _uiRoot.transform; }
        }
    }
}
