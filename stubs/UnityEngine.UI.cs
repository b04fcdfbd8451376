// Заглушка UI движка Unity (UnityEngine.UI): картинка и текст, без отрисовки.
using UnityEngine;

namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Material material = new Material(null);
        public Texture texture;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
