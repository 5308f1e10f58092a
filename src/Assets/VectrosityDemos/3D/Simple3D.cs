/*
 * Sets up a unit wireframe cube in the object's local space and hands it to VectorManager, which
 * keeps the line matched to the object's transform from then on. Nothing runs after Start.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

// Draws a wireframe cube that follows this game object.
// The line is named after the game object.

public class Simple3D : MonoBehaviour
{
    void Start ()
    {
        // The 24 points are read in pairs, and each pair is one separate segment, giving the
        // cube's 12 edges. Coordinates run from -0.5 to 0.5, so the cube is centered on the
        // object's origin and one unit wide.
        List<Vector3> linePoints = new List<Vector3>{
            new Vector3(-0.5f, -0.5f,  0.5f), new Vector3( 0.5f, -0.5f,  0.5f),     // One side
            new Vector3(-0.5f,  0.5f,  0.5f), new Vector3(-0.5f, -0.5f,  0.5f),
            new Vector3( 0.5f, -0.5f,  0.5f), new Vector3( 0.5f,  0.5f,  0.5f),
            new Vector3( 0.5f,  0.5f,  0.5f), new Vector3(-0.5f,  0.5f,  0.5f),
            new Vector3(-0.5f,  0.5f, -0.5f), new Vector3(-0.5f,  0.5f,  0.5f), 	// Other side
            new Vector3( 0.5f,  0.5f,  0.5f), new Vector3( 0.5f,  0.5f, -0.5f),
            new Vector3( 0.5f,  0.5f, -0.5f), new Vector3(-0.5f,  0.5f, -0.5f),
            new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(-0.5f,  0.5f, -0.5f), 	// Connectors
            new Vector3( 0.5f,  0.5f, -0.5f), new Vector3( 0.5f, -0.5f, -0.5f),
            new Vector3( 0.5f, -0.5f, -0.5f), new Vector3(-0.5f, -0.5f, -0.5f),
            new Vector3(-0.5f, -0.5f,  0.5f), new Vector3(-0.5f, -0.5f, -0.5f),
            new Vector3( 0.5f, -0.5f, -0.5f), new Vector3( 0.5f, -0.5f,  0.5f)
        };
        
        VectorLine line = new VectorLine(gameObject.name, linePoints, 2.0f);

        VectorManager.ObjectSetup(gameObject, line, Visibility.Dynamic, Brightness.None);
    }
}
