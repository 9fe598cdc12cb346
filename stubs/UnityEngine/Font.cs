// Stand-in for Unity's Font: art with no content here, a blank placeholder with a name (what
// Resources.Load gives for a font).
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
