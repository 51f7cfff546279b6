/*
 * Button component that flips the shared exploration mode flag on each click. It also swaps its
 * image between the active and inactive sprites to show the current state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TalreLin.AccountServices.ExplorationMode
{
    public class ExplorationModeToggler : MonoBehaviour
    {
        [Inject] private ExplorationMode explorationMode;

        [SerializeField] private Button toggle;
        [SerializeField] private Image image;
        [SerializeField] private Sprite activeSprite;
        [SerializeField] private Sprite inactiveSprite;

        public void Start()
        {
            // Refreshing before subscribing makes the image show the state held at start, even
            // before any click.
            Refresh();
            toggle.onClick.AddListener(OnToggleRequest);
        }

        private void OnDestroy()
        {
            // This removes every runtime listener on the button, including any added by other
            // components.
            toggle.onClick.RemoveAllListeners();
        }

        private void OnToggleRequest()
        {
            explorationMode.Enabled = !explorationMode.Enabled;
            Refresh();
        }

        private void Refresh()
        {
            image.sprite = explorationMode.Enabled ? activeSprite : inactiveSprite;
        }
    }
}
