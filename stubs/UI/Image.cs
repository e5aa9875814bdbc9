// Stand-in for the Unity engine: a UI image, which draws nothing here; written for this project; not Unity's code.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
    }
}
