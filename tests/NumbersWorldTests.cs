/*
 * Exercises the furniture and level code against prefabs that the Prefab helper registers in
 * Resources. It covers the GameObject extension helpers, saving the placed world to a level file
 * and rebuilding it after a scene load, the design factory that builds or finds an object for each
 * config type, and the tool box state factory. Each test begins with Host.Reset.
 */
using System.Linq;
using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.Core.Furniture.Accessoire;
using TalreLin.Numbers.Core.Furniture.Cardinette;
using TalreLin.Numbers.Core.Furniture.Receptor;
using TalreLin.Numbers.Core.Menus.Interface.Toolbox;
using TalreLin.Numbers.Core.TetriBlock.BT_Generic;
using TalreLin.Numbers.ExportData;
using TalreLin.Numbers.Utils;
using TalreLin.Numbers.Utils.Save;
using TalreLin.Numbers.Utils.Save.Factory;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Tests
{
    public class NumbersWorldTests
    {
        public NumbersWorldTests() => Host.Reset();

        /// <summary>A prefab asset: a GameObject with a T, registered under a Resources path.</summary>
        static T Prefab<T>(string path) where T : Component
        {
            // The GameObject is named after the last path segment, so an instance carries the
            // prefab's name.
            var component = Host.Add<T>(path.Split('/').Last());
            Resources.Add(path, component.gameObject);
            return component;
        }

        class Injected : MonoBehaviour
        {
            /// <summary>
            /// Exposes what Zenject injects, so a test can check which container built the object.
            /// </summary>
            [Inject] public DiContainer container;
        }

        [Fact]
        public void GameObjectHelpers()
        {
            var root = Host.Add<Props>("Root");
            root.gameObject.AddComponent<Accessoire>();
            var first = Host.Add<Renderer>("First", root.transform);
            first.bounds = new Bounds(new Vector3(1, 0, 0), new Vector3(2, 2, 2));
            Host.Add<Renderer>("Second", first.transform).bounds = new Bounds(new Vector3(-4, 0, 0), new Vector3(2, 2, 2));
            Host.Add<Collider>("Hit", root.transform).bounds = new Bounds(new Vector3(0, 3, 0), new Vector3(1, 1, 1));

            var rendered = root.gameObject.BoundsRender();
            // The expected box is the union of both renderers: First spans x 0 to 2 and its child
            // Second spans x -5 to -3. The collider at y 3 is not included.
            Assert.Equal(new Vector3(-5, -1, -1), rendered.min);
            Assert.Equal(new Vector3(2, 1, 1), rendered.max);
            // Passing false is expected to give a box of zero size.
            Assert.Equal(Vector3.zero, root.gameObject.BoundsRender(false).size);
            Assert.Equal(new Vector3(0, 3, 0), root.gameObject.BoundsCollider().center);

            Assert.True(root.gameObject.IsTypeOf<Accessoire>());
            Assert.False(root.gameObject.IsTypeOf<ToolBox>());
            var config = new PropsConfig();
            root.Configure(config);
            Assert.Same(root, root.gameObject.GetConfigurable());
            // The two configurables expected are the Props and Accessoire components on the root.
            Assert.Equal(2, root.gameObject.GetConfigurables().Count);
            Assert.Same(config, root.gameObject.GetConfig());
            // The child holds no configurable, so it has no config.
            Assert.Null(first.gameObject.GetConfig());

            root.gameObject.ClearAllChild();
            Assert.Equal(0, root.transform.childCount);
            // ClearAllChild destroys the children, so the reference to First converts to false.
            Assert.False(first);
        }

        [Fact]
        public void LevelSavedFromTheWorldLoadsBackIntoIt()
        {
            var block = Prefab<BT_TetriBlock_Item>("Prefab/Block/10/Block3");
            Prefab<Accessoire>("Accessoires/Lamp");
            var chair = Prefab<MovableProps>("Prefab/Item/Chair");
            // m_Movable is a child of the chair, and the level round trip is checked on its
            // position rather than the chair's.
            chair.m_Movable = Host.Add<Transform>("Seat", chair.transform).gameObject;

            var placed = Object.Instantiate(block);
            (placed.m_TenPow, placed.m_Value) = (1, 3);
            placed.transform.position = new Vector3(1, 2, 0);
            Object.Instantiate(Resources.Load<Accessoire>("Accessoires/Lamp")).transform.position = new Vector3(3, 0, 0);
            Object.Instantiate(chair).m_Movable.transform.position = new Vector3(0, 4, 0);

            // GetWorld and Sauvegarder save the placed objects under "level1". m_Level is then
            // replaced and another scene loaded, so the checks after this rely on the file alone.
            Level_File.GetWorld();
            Level_File.Sauvegarder("level1");
            Level_File.m_Level = new File_Level();
            SceneManager.LoadScene("Level");
            var loaded = Level_File.Charger("level1");
            // Elements come back in the order they were placed, each tagged by kind, and the lamp
            // keeps its prefab name.
            Assert.Equal(new[] { "Tetriblock", "Accessoire", "Item" }, loaded.m_LElement.Select(e => e.m_Type));
            Assert.Equal("Lamp", loaded.m_LElement.OfType<Data_Accessoire>().Single().m_PrefabName);

            // SetWorld puts the loaded elements back into the scene at their saved positions.
            Level_File.SetWorld();
            var rebuilt = Object.FindObjectOfType<BT_TetriBlock_Item>();
            Assert.Equal(new Vector3(1, 2, 0), rebuilt.transform.position);
            Assert.Equal(new Vector3(3, 0, 0), Object.FindObjectOfType<Accessoire>().transform.position);
            Assert.Equal(new Vector3(0, 4, 0), Object.FindObjectOfType<MovableProps>().m_Movable.transform.position);
        }

        class GardenPropsConfig : PropsConfig { }

        [Fact]
        public void TheDesignRegistryBuildsEachConfigsObject()
        {
            var container = new DiContainer();
            var receptors = new ReceptorContainers();
            // The factory gets the container that injects the objects it builds and the receptor
            // list that it fills.
            var design = new FactoryRDesign(receptors, container);
            // The Injected component on the prefab shows whether instances are built through the
            // container.
            Prefab<Props>("Prefab/Tree").gameObject.AddComponent<Injected>();
            Prefab<AccessoireBase>("AccessoiresNooms/Ten");
            Prefab<AccessoireBase>("Accessoires/Ten");
            Prefab<Accessoire>("AccessoiresNooms/Lamp");
            Prefab<ReceptorBase>("Receptor/ReceptorRod");
            Prefab<ReceptorBase>("Receptor/ReceptorBall");
            Prefab<CardiScript>("Prefab/Cardinette");
            Prefab<ToolBox>("Prefab/Tools");
            Prefab<BT_TetriBlock_Item>("Prefab/Block/100/Block2");

            var tree = design.FindOrInstantiate<Props>(new PropsConfig { PrefabName = "Tree", UniqueInstance = true });
            Assert.Same(container, tree.GetComponent<Injected>().container);
            // With UniqueInstance, a second request finds the existing tree; a GardenPropsConfig
            // without that flag gets a new object.
            Assert.Same(tree, design.FindOrInstantiate(new PropsConfig { PrefabName = "Tree", UniqueInstance = true }));
            Assert.NotSame(tree, design.FindOrInstantiate(new GardenPropsConfig { PrefabName = "Tree" }));

            var nums = (AccessoireBase) design.FindOrInstantiate(new AccessoireNumsConfig { PrefabName = "Ten" });
            // This instance is expected to be named without the "(Clone)" suffix, unlike the
            // receptor below.
            Assert.Equal("Ten", nums.name);
            Assert.NotNull(design.FindOrInstantiate(new AccessoireBaseConfig { PrefabName = "Ten" }));
            Assert.NotNull(design.FindOrInstantiate<Accessoire>(new AccessoireConfig { PrefabName = "Lamp" }));

            var rod = design.FindOrInstantiate(new ReceptorConfig { RType = ReceptorBase.ReceptorType.ROD });
            var ball = design.FindOrInstantiate(new ReceptorConfig { RType = ReceptorBase.ReceptorType.BALL });
            // Each receptor built is appended to the ReceptorContainers in creation order.
            Assert.Equal(new[] { rod, ball }, receptors.Receptors);
            Assert.Equal("ReceptorBall(Clone)", ((ReceptorBase) ball).name);

            var cardinette = design.FindOrInstantiate(new CardinetteConfig());
            // A second cardinette config returns the same object.
            Assert.Same(cardinette, design.FindOrInstantiate(new CardinetteConfig()));

            var block = design.FindOrInstantiate<BT_TetriBlock_Item>(new NumConfig { Value = 2, TenPower = 2, Position = new Vector3(1, 1, 0) });
            // TenPower and Value land on m_TenPow and m_Value and the position is applied; the
            // only block prefab registered is Block2 under Prefab/Block/100.
            Assert.Equal((2, 2, new Vector3(1, 1, 0)), (block.m_TenPow, block.m_Value, block.transform.position));

            var tools = new ToolBoxConfig { PrefabName = "Tools", ToolBoxName = "main" };
            // The built tool box is registered with ToolBoxMgr under its ToolBoxName.
            Assert.Same(design.FindOrInstantiate(tools), ToolBoxMgr.GetToolBox("main"));
            // A map config, for which no prefab is registered here, is expected to yield null.
            Assert.Null(design.FindOrInstantiate(new TalreLin.Numbers.Core.Menus.Interface.Map.MainMapConfig()));
        }

        [Theory]
        [InlineData(true, new[] { "ruler", "pen", "glue" })]
        [InlineData(false, new[] { "pen", "glue" })]
        public void ToolBoxStateMergesOrReplacesTheTools(bool merge, string[] expected)
        {
            var toolBox = Host.Add<ToolBox>("Tools");
            // The collection initializers add to the LTool and LBouchonState lists that the config
            // already holds.
            toolBox.Configure(new ToolBoxConfig { LTool = { "ruler", "pen" } });
            ToolBoxMgr.RegisterToolBox("state", toolBox);
            var state = new ToolBoxConfig { ToolBoxName = "state", MergeTool = merge, LTool = { "pen", "glue" }, LBouchonState = { true } };

            // The state factory finds the box registered as "state". With MergeTool set, only new
            // tools are appended ("pen" is not repeated); otherwise the list is replaced.
            new FactoryToolBoxState().FindOrInstantiate(state);
            var config = (ToolBoxConfig) toolBox.GetConfig();
            Assert.Equal(expected, config.LTool);
            // The LBouchonState list is taken over by reference, not copied.
            Assert.Same(state.LBouchonState, config.LBouchonState);
        }
    }
}
