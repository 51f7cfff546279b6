using System;
using UnityEngine;

namespace valrovia.ViewSystem
{
    public interface IView
    {
        event Action<IView> OnVisibleChange;
        bool Visible { get; }
        void SetVisible(bool visible);
    }

    /// <summary>
    /// A view shown and hidden with its GameObject; every SetVisible is announced.
    /// </summary>
    public class View : MonoBehaviour, IView
    {
        public event Action<IView> OnVisibleChange;

        public bool Visible => gameObject.activeSelf;

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
            OnVisibleChange?.Invoke(this);
        }
    }
}
