// Stand-in for UnityEngine's Renderer, MeshRenderer and SpriteRenderer (Unity engine): plain, they keep their materials,
// colour and sprite and draw nothing.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public Material sharedMaterial;
        Material instanced;

        // As in Unity, reading material gives this renderer its own copy of the shared material the first time.
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial != instanced)
                {
                    instanced = new Material(sharedMaterial);
                    instanced.name = sharedMaterial.name + " (Instance)";
                    sharedMaterial = instanced;
                }
                return sharedMaterial;
            }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SpriteRenderer : Renderer
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }
}
