using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public class ParticleEmissionScale : MonoBehaviour
    {
        public ParticleSystem m_PSystem;
        // Start is called before the first frame update
        void Start()
        {
            // Applied once at Start: a scale of 2 x 3 gives six times the rate. Later scale
            // changes and z scale are ignored.
            m_PSystem.emissionRate *= this.transform.lossyScale.x * this.transform.lossyScale.y;
            
        }

    }
}
