using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using TalreLin.Numbers.Core.Furniture;
using TalreLin.Numbers.Core.Furniture.Accessoire;
using TalreLin.Numbers.Core.Furniture.Cardinette;
using TalreLin.Numbers.Core.Furniture.Receptor;
using TalreLin.Numbers.Core.Menus;
using TalreLin.Numbers.Core.Menus.Interface.Map;
using TalreLin.Numbers.Core.Menus.Interface.Toolbox;
using TalreLin.Numbers.Utils.Save;
using TalreLin.Numbers.Utils.Save.Configurable;
using Zenject;
using IInstantiator = Zenject.IInstantiator;
using Object = UnityEngine.Object;

namespace TalreLin.Numbers.Utils.Save.Factory
{
    /// <summary>
    /// Permet d'associer des Factorys
    /// </summary>
    /// <typeparam name="U">Le type d'Ientifiable associé aux Ifactories</typeparam>
    public class FactoryRegistry<U>
    {
        /// <summary>
        /// Holds at most one factory per registered type. Lookups try an exact match first and then
        /// fall back to base classes.
        /// </summary>
        private readonly Dictionary<System.Type, IFactory<U>> typeFactoryMap = new Dictionary<System.Type, IFactory<U>>();

        /// <summary>
        /// Permet d'associer une factory a un IConfig donné en fonction de son GetType()
        /// </summary>
        /// <param name="_t">La class associée a la factory</param>
        /// <param name="_factory">La factory associée a un IConfig</param>
        public void RegisterFactory(System.Type _t, IFactory<U> _factory)
        {
            // The first registration wins. Registering the same type again is ignored without
            // error, so a factory cannot be replaced.
            if (!typeFactoryMap.ContainsKey(_t))
            {
                typeFactoryMap.Add(_t, _factory);
            }
        }

        /// <summary>
        /// Permet de récupérer / instancier un objet en fonction d'une IConfig et de la Factory préchargée
        /// </summary>
        /// <param name="_config"/>
        /// <returns>Un objet de type "U" (voir class)</returns>
        public U FindOrInstantiate(IConfig _config)
        {
            U unityObject = default;
            System.Type confType = _config.GetType();
            IFactory<U> ifactory = GetFactory(confType);

            if (ifactory != null)
            {
                unityObject = ifactory.FindOrInstantiate(_config);
            }

            return unityObject;
        }

        /// <summary>
        /// Returns default when the result is null or is not a T, instead of throwing on a failed
        /// cast.
        /// </summary>
        public T FindOrInstantiate<T>(IConfig _config) where T : U
        {
            T unityObject = default;
            U uconfigurable = FindOrInstantiate(_config);

            if (uconfigurable != null && uconfigurable is T) {
                unityObject = (T)uconfigurable;

            }

            return unityObject;
        }


        /// <summary>
        /// Permet de récupérer une IFactory en fonction d'un Type
        /// </summary>
        /// <param name="_type"></param>
        /// <returns>Une IFactory</returns>
        IFactory<U> GetFactory(System.Type _type)
        {
            IFactory<U> ifactory = null;
            foreach (System.Type regisType in typeFactoryMap.Keys)
            {
                if (_type == regisType)
                {
                    ifactory = typeFactoryMap[regisType];
                    break;
                }
            }

            if (ifactory == null)
            {
                // IsSubclassOf only walks class inheritance, so a registered interface type never
                // matches here.
                foreach (System.Type regisType in typeFactoryMap.Keys)
                {
                    if (_type == regisType || _type.IsSubclassOf(regisType))
                    {
                        ifactory = typeFactoryMap[regisType];
                        break;
                    }
                }
            }
            return ifactory;
        }
    }
}
