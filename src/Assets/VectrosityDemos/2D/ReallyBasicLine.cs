using UnityEngine;
using Vectrosity;

// A simple, 1-line way to draw a line, without using any GameObject or VectorLine references.
// See VectorLine.SetLine in the API for information on how to set various aspects of the line as it's being drawn.

public class ReallyBasicLine : MonoBehaviour
{
    void Start ()
    {
        // Runs corner to corner, from pixel (0,0) to the last column and row.
        VectorLine.SetLine(Color.white, new Vector2(0, 0), new Vector2(Screen.width - 1, Screen.height - 1));
    }
}
