// Stand-in for Unity's Texture, Texture2D and Sprite (no Unity here): placeholder art with a name, no pixels.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    /// Unity makes sprites with Sprite.Create; the stand-in's player makes them with new Sprite { name = ... }.
    public sealed class Sprite : Object { }
}
