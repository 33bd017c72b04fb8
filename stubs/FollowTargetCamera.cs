// Stand-in for the follow-camera script: only the target that src/ sets.
using UnityEngine;

public class FollowTargetCamera : MonoBehaviour
{
    public Transform Target;
}
