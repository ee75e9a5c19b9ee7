// A stand-in for Unity's UI (see UnityEngine.cs): nothing is drawn.
namespace UnityEngine.UI;

public class Image : Behaviour { }

public class Text : Behaviour
{
    public string text = "";
}
