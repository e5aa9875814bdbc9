// Stand-in for the Unity engine: renderers, materials and cameras, which draw nothing here; written for this project; not Unity's code.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class MeshRenderer : Component
    {
        private static readonly Material s_default = new Material("Default-Material");

        [SerializeField] private Material _material = s_default;

        public Material material
        {
            get { return _material; }
            set { _material = value; }
        }
    }

    public class Camera : Behaviour
    {
    }
}
