// Stand-in for the TimedTrailRenderer script (a ball's trail): its switches only, nothing is drawn.
using UnityEngine;

public class TimedTrailRenderer : MonoBehaviour
{
    public bool emit = true;
    public Color[] colors;

    public void Clear() { }
}
