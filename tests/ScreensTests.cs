/*
 * Runs four screen flows, each against a fresh Scene, since xUnit makes a new instance per test.
 * The flows are the exploration toggle and the clicks it gates, custom elements placed into
 * containers, the logout dialog, and the outdated app dialog. Each test adds its components, wires
 * their serialized fields with Host.Set and calls Start. It then presses buttons or answers the
 * choice dialog and checks what it reads back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalreLin.AccountServices.ExplorationMode;
using TalreLin.AccountServices.Localization;
using TalreLin.AccountServices.SceneCustomizer;
using TalreLin.AccountServices.StatusMenu.Controllers;
using TalreLin.AccountServices.StatusMenu.Views;
using TalreLin.AccountServices.TeacherAccess;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VALROVIA.LoginAccess;
using Xunit;

namespace Tests
{
    public class ScreensTests
    {
        readonly Scene scene = new Scene();

        [Fact]
        public void ExplorationModeTogglesAndSendsEveryClickToItsDialog()
        {
            var toggler = Scene.Add<ExplorationModeToggler>();
            var (on, off) = (new Sprite(), new Sprite());
            var (button, image) = (Scene.Add<Button>(), Scene.Add<Image>());
            // Each Set hands its target to the next one, so all four fields land on the toggler.
            Host.Set(Host.Set(Host.Set(Host.Set(toggler, "toggle", button), "image", image), "activeSprite", on), "inactiveSprite", off);
            var visible = Scene.Add<ExplorationModeVisibleComponent>();
            var play = Host.Add<Button>("Play", visible.transform);
            var played = false;
            play.onClick.AddListener(() => played = true);
            var card = Host.Add<EventTrigger>("Card", visible.transform);
            scene.Start(toggler);
            // Exploration mode starts disabled, so the inactive sprite shows.
            Assert.Same(off, image.sprite);

            button.onClick.Invoke();
            Assert.True(scene.Resolve<ExplorationMode>().Enabled);
            Assert.Same(on, image.sprite);
            // The visible component is injected and started only after the toggle, so it starts
            // with the mode on and dims its group to 0.45.
            scene.Container.Inject(visible);
            visible.SendMessage("Start");
            Assert.Equal(0.45f, visible.GetComponent<CanvasGroup>().alpha);
            EngineLoop.NextFrame();

            // With the mode on, the play button's own listener does not run and the exploration
            // message shows instead; once answered, a click on the card shows it again.
            play.onClick.Invoke();
            Assert.False(played);
            Assert.Equal(LegacyLocalizationManager.Get("TalreLin.ExplorationMode.Message"), Scene.Message);
            Scene.Answer(true);
            card.OnPointerClick(new BaseEventData());
            Assert.Equal(LegacyLocalizationManager.Get("TalreLin.ExplorationMode.Message"), Scene.Message);
        }

        [Fact]
        public void CustomElementsGoUnderEveryContainerOfTheirAnchor()
        {
            Resources.Add("UI/Badge", new GameObject("Badge"));
            var bundle = ScriptableObject.CreateInstance<ScriptableSceneCustomElementBundle>();
            // Per the expected names below, the two elements without anchor land in left and
            // right, at positions 0 and 2. The two with anchor 8, which is TextAnchor.LowerRight,
            // land only in bottom, around z.
            Host.Configure(bundle, "{'elements':[{'prefabResource':'UI/Badge','siblingIndexMode':0},{'prefabResource':'UI/Badge','siblingIndexMode':2,'siblingIndex':2}," +
                "{'prefabResource':'UI/Badge','siblingIndexMode':2,'siblingIndex':-3,'anchor':8},{'prefabResource':'UI/Badge','anchor':8}]}");
            var customizer = Scene.Add<SceneCustomizationContainer>();
            Transform Container(params string[] children)
            {
                var container = new GameObject("Container").transform;
                foreach (var child in children) new GameObject(child).transform.SetParent(container);
                return container;
            }
            var (left, right, bottom) = (Container("x", "y"), Container("x", "y"), Container("z"));
            customizer.containers = new List<SceneCustomizationContainer.SceneCustomContainer>
            {
                new SceneCustomizationContainer.SceneCustomContainer { transform = left },
                new SceneCustomizationContainer.SceneCustomContainer { transform = right },
                new SceneCustomizationContainer.SceneCustomContainer { transform = bottom, anchor = TextAnchor.LowerRight },
            };
            scene.Container.Inject(bundle);
            bundle.InstallBindings();
            scene.Container.Inject(customizer);
            customizer.InstallBindings();
            // Both the bundle and the customizer install into the scene's container before Start
            // resolves the roots and starts the customizer.
            scene.Start(customizer);

            // Clone names shrink to B, so left reads B,x,B,y.
            string Names(Transform container) => string.Join(",", container.Cast<Transform>().Select(child => child.name.Replace("Badge(Clone)", "B")));
            Assert.Equal(("B,x,B,y", "B,x,B,y", "B,z,B"), (Names(left), Names(right), Names(bottom)));
            // The customizer binds itself as ISceneCustomizationContainer.
            Assert.Same(customizer, scene.Resolve<ISceneCustomizationContainer>());
        }

        [Fact]
        public async Task TheLogoutDialogSignsOutWhenShownAndToldWhenItCant()
        {
            var view = Scene.Add<LoginAccessSimpleDialogView>();
            var controller = Scene.Add<LogoutLoginAccessDialogController>();
            Host.Set(controller, "simpleDialogView", view);
            scene.Start(controller);
            var login = scene.Resolve<ILoginAccessController>();
            // Logging in first gives the dialog a session to end.
            await login.Login();

            // Showing the view signs out at once: LoggedIn is already false on the next line.
            view.SetVisible(true);
            Assert.False(login.LoggedIn);
            // The dialog then hides itself; showing it again while logged out brings up the
            // failure message.
            await Host.Until(() => !view.Visible);
            view.SetVisible(true);
            Assert.Equal(LegacyLocalizationManager.Get("TalreLin.Logout.Failed"), Scene.Message);
        }

        [Fact]
        public async Task TheOutdatedAppDialogOpensTheCatalogOnceATeacherIsThere()
        {
            var view = Scene.Add<LoginAccessSimpleDialogView>();
            var controller = Scene.Add<OutdatedAppDialogController>();
            Host.Set(controller, "simpleDialogView", view);
            // Hidden first, so the Visible check proves DisplayDialog shows it.
            view.SetVisible(false);
            scene.Start(controller);
            controller.DisplayDialog();
            Assert.True(view.Visible);

            // The three Validate calls bracket a cancelled and a confirmed choice; by the end the
            // catalog address configured in Scene has been opened twice and teacher mode is
            // active.
            view.Validate();
            Scene.Answer(false);
            view.Validate();
            Scene.Answer(true);
            await Host.Until(() => Application.OpenedURLs.Count == 1);
            view.Validate();
            Assert.Equal(new[] { "https://apps.example/", "https://apps.example/" }, Application.OpenedURLs);
            Assert.True(scene.Resolve<TeacherMode>().Active);
        }
    }
}
