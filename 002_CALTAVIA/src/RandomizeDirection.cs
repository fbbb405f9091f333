/*
 * Mirrors the object horizontally on start in about half of all cases.
 */
using UnityEngine;

public class RandomizeDirection : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (Random.Range(0, 2) == 1)
        {
            // This replaces any existing scale, not only the x sign.
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }

}
