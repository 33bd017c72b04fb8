// Stand-in for the minimap package's components: a marker on the map and the map that follows the
// player. Only the members that src/ calls.
using UnityEngine;

public class MapMarker : MonoBehaviour
{
    public bool isActive = true;

    public void hide()
    {
        Engine.say(name + " marker hidden");
    }
}

public class MapCanvasController : MonoBehaviour
{
    public Transform playerTransform;
}
