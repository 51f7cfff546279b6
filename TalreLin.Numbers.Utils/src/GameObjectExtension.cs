/*
 * Extension helpers on GameObject that destroy children, find components implementing
 * IConfigurable, and merge renderer or collider bounds over a hierarchy. The config getters return
 * items in GetComponents order, and the single-item forms return the first item or null. The
 * bounds methods seed a box from the root, then walk the children depth-first through a private
 * recursive helper that encapsulates each box it finds.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TalreLin.Numbers.Utils.Save.Configurable;

namespace TalreLin.Numbers.Utils
{
    public static class GameObjectExtension
    {
        public static void ClearAllChild(this GameObject _go)
        {
            // Children are collected before any is destroyed, so the transform's child list does
            // not change while it is being enumerated.
            List<GameObject> lGoDel = new List<GameObject>();
            foreach (Transform child in _go.transform)
            {
                lGoDel.Add(child.gameObject);
            }

            for(int i = 0;i < lGoDel.Count;i++)
            {
                // DestroyImmediate removes each child at once rather than at the end of the frame.
                MonoBehaviour.DestroyImmediate(lGoDel[i]);
            }
        }

        public static bool IsTypeOf<T>(this GameObject _go) where T : MonoBehaviour
        {
            return (_go.GetComponent<T>() != null);
        }

        public static List<IConfig> GetConfigs(this GameObject _go)
        {
            List<IConfig> lCfg = new List<IConfig>();
            List<MonoBehaviour> lDummyBhv = _go.GetComponents<MonoBehaviour>().ToList();
            for (int i=0;i< lDummyBhv.Count;i++)
            {
                // Only behaviours implementing IConfigurable contribute, each giving one GetConfig
                // result.
                if(lDummyBhv[i] is IConfigurable)
                    lCfg.Add((lDummyBhv[i] as IConfigurable).GetConfig());
            }

            return lCfg;
        }

        public static IConfig GetConfig(this GameObject _go)
        {
            List<IConfig> lCfg = GetConfigs(_go);
            if(lCfg.Count>0)
                return lCfg[0];
            return null;
        }

        public static List<IConfigurable> GetConfigurables(this GameObject _go)
        {
            List<IConfigurable> lCfgrb = new List<IConfigurable>();
            List<MonoBehaviour> lDummyBhv = _go.GetComponents<MonoBehaviour>().ToList();
            for (int i = 0; i < lDummyBhv.Count; i++)
            {
                if (lDummyBhv[i] is IConfigurable)
                    lCfgrb.Add((lDummyBhv[i] as IConfigurable));
            }

            return lCfgrb;
        }

        public static IConfigurable GetConfigurable(this GameObject _go)
        {
            List<IConfigurable> lCfgrb = GetConfigurables(_go);
            if (lCfgrb.Count > 0)
                return lCfgrb[0];
            return null;
        }

        ///Calculs des bounds of Render
        public static Bounds BoundsRender(this GameObject _go, bool _recurs = true)
        {
            // The box starts with zero size at the root position. It is returned unchanged if no
            // renderer is found anywhere, or if _recurs is false and the root has none.
            Bounds bds = new Bounds(_go.transform.position, Vector3.zero);

            Renderer rnd = _go.GetComponent<Renderer>();

            if (rnd != null)
            {
                bds = rnd.bounds;
            }

            if (_recurs)
            {
                // The helper visits _go itself first, and encapsulating the root's own bounds
                // again leaves the box unchanged.
                BoundsRender_LL(ref bds, _go, _recurs);
            }

            return bds;
        }
        static void BoundsRender_LL(ref Bounds _bd, GameObject _go, bool _recurs = true)
        {
            Renderer rnd = _go.GetComponent<Renderer>();
            if (rnd != null)
            {
                // A zero-size box means nothing has been found yet, so the first renderer replaces
                // it instead of being encapsulated. This keeps the root position out of the
                // result: a root at (0,0,0) with one child renderer spanning x 4..6 yields x 4..6,
                // not 0..6.
                if (_bd.size == Vector3.zero)
                {
                    _bd.size = rnd.bounds.size;
                    _bd.center = rnd.bounds.center;
                }
                else
                {
                    _bd.Encapsulate(rnd.bounds);
                }
            }

            if (_recurs)
            {
                foreach (Transform child in _go.transform)
                {

                    BoundsRender_LL(ref _bd, child.gameObject, _recurs);
                }
            }
        }

        ///Calculs des bounds of Collider
        public static Bounds BoundsCollider(this GameObject _go, bool _recurs = true)
        {
            // Same flow as BoundsRender, using Collider bounds instead of Renderer bounds.
            Bounds bds = new Bounds(_go.transform.position, Vector3.zero);

            Collider rnd = _go.GetComponent<Collider>();

            if (rnd != null)
            {
                bds = rnd.bounds;
            }

            if (_recurs)
            {
                BoundsCollider_LL(ref bds, _go, _recurs);
            }

            return bds;
        }
        static void BoundsCollider_LL(ref Bounds _bd, GameObject _go, bool _recurs = true)
        {
            Collider rnd = _go.GetComponent<Collider>();
            if (rnd != null)
            {
                if (_bd.size == Vector3.zero)
                {
                    _bd.size = rnd.bounds.size;
                    _bd.center = rnd.bounds.center;
                }
                else
                {
                    _bd.Encapsulate(rnd.bounds);
                }
            }

            if (_recurs)
            {
                foreach (Transform child in _go.transform)
                {

                    BoundsCollider_LL(ref _bd, child.gameObject, _recurs);
                }
            }
        }
    }
}
