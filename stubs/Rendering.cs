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

        [field: SerializeField] public Material material { get; set; } = s_default;
    }

    public class Camera : Behaviour
    {
    }
}
