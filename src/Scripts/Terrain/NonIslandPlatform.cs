/*
 * Holds the step an object belongs to; -1 until SubIslandManager assigns it.
 */
using UnityEngine;

public class NonIslandPlatform : MonoBehaviour {
    public int step = -1;
}
