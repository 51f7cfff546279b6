/*
 * Renders the assigned camera once into a temporary texture, copies the pixels into a new
 * Texture2D, keeps that texture in m_Txt and returns it.
 */
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public class CamScreenShooter : MonoBehaviour
    {
        RenderTexture PrepareRenderTexture()
        {
            int   _size = 512;
            float w     = (float)Screen.width / (float)Screen.height;
            // Height is fixed at 512 and width follows the screen aspect: 1920x1080 gives
            // (int)(512*1.777…) = 910. Depth 0 means no depth buffer.
            RenderTexture _renderTex = new RenderTexture((int)(_size * w), _size, 0);
            _renderTex.wrapMode = TextureWrapMode.Clamp;
            return _renderTex;
        }

        [SerializeField] Camera m_Cam;

        public Texture2D m_Txt;

        public Texture2D TakeScreenShot()
        {
            RenderTexture _renderTex   = PrepareRenderTexture();

            m_Cam.targetTexture = _renderTex;

            RenderTexture		_activeRenderTex = RenderTexture.active;
            // ReadPixels reads from RenderTexture.active, so the target must be active before the
            // render and the read. The previous active texture is restored afterwards.
            RenderTexture.active = m_Cam.targetTexture;

            m_Cam.Render();

            Texture2D _img = new Texture2D(m_Cam.targetTexture.width, m_Cam.targetTexture.height, TextureFormat.RGB24, false);
            _img.ReadPixels(new Rect(0f, 0f, m_Cam.targetTexture.width, m_Cam.targetTexture.height), 0, 0);
            _img.Apply();

            RenderTexture.active = _activeRenderTex;
            m_Cam.targetTexture = null;
            Destroy(_renderTex);

            m_Txt = _img;

            return _img;

        }
    }
}
