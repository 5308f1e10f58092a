/*
 * Builds the same unit wireframe cube as Simple3D in Start, registers it with VectorManager, then
 * switches the manager to its 3D drawing mode.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

// Like Simple3D, but with a thicker line, false passed as the last parameter of VectorManager.ObjectSetup,
// and VectorManager.useDraw3D turned on.

public class Simple3D3 : MonoBehaviour
{
    void Start ()
    {
        // These are the same twelve edges as Simple3D, listed as the same point pairs.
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

        VectorLine line = new VectorLine(gameObject.name, linePoints, 3.0f);

        VectorManager.ObjectSetup(gameObject, line, Visibility.Dynamic, Brightness.None, false);
        // useDraw3D is a static field on VectorManager, so this assignment changes the drawing
        // mode for every line the manager handles, not just this cube. It also stays set after
        // this object is gone.
        VectorManager.useDraw3D = true;
    }
}
