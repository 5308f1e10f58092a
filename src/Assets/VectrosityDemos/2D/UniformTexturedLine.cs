using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

// Draws a textured line across the screen, using the given line width and texture scale.

public class UniformTexturedLine : MonoBehaviour
{
    public Texture lineTexture;
    public float lineWidth = 8.0f;
    public float textureScale = 1.0f;
    
    void Start ()
    {
        List<Vector2> points = new List<Vector2>();
        // Integer division keeps the left end below half height: 0 to 539 when Screen.height is
        // 1080.
        points.Add(new Vector2(0, Random.Range(0, Screen.height / 2)));
        points.Add(new Vector2(Screen.width - 1, Random.Range(0, Screen.height)));

        VectorLine line = new VectorLine("Line", points, lineTexture, lineWidth);
        // Set before Draw so that first draw already uses it.
        line.textureScale = textureScale;
        line.Draw();
    }
}
