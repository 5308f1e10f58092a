using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

// Like Simple3D, but the line points are read from the bytes of a text asset.

public class Simple3D2 : MonoBehaviour
{
    public TextAsset vectorCube;
    
    void Start ()
    {
        // vectorCube must be assigned and hold point bytes in the layout BytesToVector3List reads.
        List<Vector3> linePoints = VectorLine.BytesToVector3List(vectorCube.bytes);
        VectorLine line = new VectorLine(gameObject.name, linePoints, 2.0f);
        VectorManager.ObjectSetup(gameObject, line, Visibility.Dynamic, Brightness.None);
    }
}
