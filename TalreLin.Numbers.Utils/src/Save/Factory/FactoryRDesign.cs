/*
 * Fills a FactoryRegistry with the mapping from each config type to the factory that builds or
 * finds its scene object. Loading code can then pass any registered config to FindOrInstantiate
 * and get a configured IConfigurable back. The constructor receives the Zenject instantiator,
 * which it passes to the factories that create prefabs, and the ReceptorContainers, which only the
 * receptor factory uses.
 */
using TalreLin.Numbers.Core.Furniture.Accessoire;
using TalreLin.Numbers.Core.Furniture.Cardinette;
using TalreLin.Numbers.Core.Furniture.Receptor;
using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.Core.Menus.Interface.Map;
using TalreLin.Numbers.Core.Menus.Interface.Toolbox;
using TalreLin.Numbers.Core.Menus;
using TalreLin.Numbers.Core.PreSchool;
using TalreLin.Numbers.Core.Tuto;
using TalreLin.Numbers.Core;
using TalreLin.Numbers.Utils.Save.Configurable;
using TalreLin.Numbers.Utils.Save.Factory;
using Zenject;
namespace TalreLin.Numbers.Utils.Save.Factory
{
    /// <summary>
    /// Specialized implementation of <see cref="FactoryRegistry{U}"/>.<br/>
    /// Register every factories that might be used during SetWorld step.
    /// </summary>
    /// <remarks>
    /// @see <see cref="Level_File.SetWorld"/>
    /// </remarks>
    public class FactoryRDesign : FactoryRegistry<IConfigurable>
    {
        public FactoryRDesign(ReceptorContainers containers, IInstantiator instantiator)
        {
            RegisterFactory(typeof(MovablePropsConfig), new FactoryMovable(instantiator));
            RegisterFactory(typeof(NumConfig), NumFactory.Instance);
            RegisterFactory(typeof(CardinetteConfig), new FactoryCardinette(instantiator));
            RegisterFactory(typeof(ToolBoxConfig), new FactoryToolBox(instantiator));
            RegisterFactory(typeof(PropsConfig), new FactoryProps(instantiator));
            // Every receptor built through this entry gets registered in this containers object.
            RegisterFactory(typeof(ReceptorConfig), new FactoryReceptors(containers, instantiator));

            RegisterFactory(typeof(AccessoireConfig), new FactoryAccessories(instantiator));
            // Lookup tries an exact type match before base types, so this entry wins for
            // AccessoireNumsConfig even if it derives from another registered config type.
            RegisterFactory(typeof(AccessoireNumsConfig), new FactoryAccessoriesBase("AccessoiresNooms", instantiator));
            RegisterFactory(typeof(AccessoireBaseConfig), new FactoryAccessoriesBase(instantiator));


            // Both configs go to plain Object.Instantiate from "Prefab/", without injection.
            RegisterFactory(typeof(FlecheAnimConfig), new FactoryPrefab());
            RegisterFactory(typeof(TutoSliceConfig), new FactoryPrefab());
            
            RegisterFactory(typeof(PreSchoolConfig), new FactoryLvlPS());
            RegisterFactory(typeof(ProgressionDisplayerConfig), new FactoryProgressionDisplayer());

            RegisterFactory(typeof(MainMapConfig), new FactoryFindAndConfigure<BT_MapMain>());

        }
    }
}
