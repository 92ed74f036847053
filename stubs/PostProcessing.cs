// Stand-in for Unity's post-processing stack: a volume holds the profile it is given; nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : ScriptableObject { }

    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
