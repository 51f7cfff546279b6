using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public class PermaLevel : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            this.name = "PermaLevel";
            // Keeps this object alive across scene loads under a fixed name.
            DontDestroyOnLoad(this);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
