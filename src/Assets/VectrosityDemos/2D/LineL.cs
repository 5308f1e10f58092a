using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

// Draws a line across the screen, from the left edge to the right edge,
// with each end at a random height.

public class LineL : MonoBehaviour
{
    void Start ()
    {
        List<Vector2> points = new List<Vector2>();
        // Int Random.Range excludes its maximum, so each y stays within 0 to Screen.height - 1,
        // the last pixel row.
        points.Add(new Vector2(0, Random.Range(0, Screen.height)));
        points.Add(new Vector2(Screen.width - 1, Random.Range(0, Screen.height)));

        VectorLine line = new VectorLine("Line", points, 2.0f);
        line.Draw();
    }
}
