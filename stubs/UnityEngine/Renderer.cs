// Stand-in for Unity's renderers and TextMesh: state holders with nothing drawn. A renderer keeps
// its enabled flag and its own material (one made on first use, as Unity's renderer.material
// does); its bounds are an empty box at the object's position. A TextMesh keeps its text and
// colour.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material material
        {
            get { return _material ?? (_material = new Material { name = name }); }
            set { _material = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        public int sortingOrder { get; set; }

        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }

        public Color color { get; set; } = Color.white;

        public int fontSize { get; set; }

        public float characterSize { get; set; } = 1f;
    }
}
