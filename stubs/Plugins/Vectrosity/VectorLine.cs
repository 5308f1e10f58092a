// Stand-in for Vectrosity 5's VectorLine, VectorObject2D and VectorManager (asset not available here): lines keep their points, nothing is drawn.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete }
    public enum Visibility { Dynamic }
    public enum Brightness { None }

    public class VectorLine
    {
        public string name;
        public List<Vector2> points2;
        public List<Vector3> points3;
        public float lineWidth;
        public LineType lineType;
        public Texture texture;
        public float textureScale;
        public Color color = Color.white;
        public Transform drawTransform;
        /// <summary>
        /// drawnPoints and drawCount have no Vectrosity counterpart: each Draw refills drawnPoints
        /// with the 2D points (z = 0), then the 3D ones, and counts the call.
        /// </summary>
        public List<Vector3> drawnPoints = new List<Vector3>();
        public int drawCount;
        public readonly GameObject gameObject;
        Transform _canvasLine;

        public Transform canvasLine
        {
            get { return _canvasLine; }
            set { _canvasLine = value; if (value != null) gameObject.transform.SetParent(value); }
        }

        VectorLine(string name, float width, LineType lineType, Texture texture)
        {
            this.name = name;
            lineWidth = width;
            this.lineType = lineType;
            this.texture = texture;
            gameObject = new GameObject(name);
            gameObject.AddComponent<VectorObject2D>().vectorLine = this;
        }

        public VectorLine(string name, List<Vector2> points, float width) : this(name, width, LineType.Discrete, null) { points2 = points; }
        public VectorLine(string name, List<Vector2> points, float width, LineType lineType) : this(name, width, lineType, null) { points2 = points; }
        public VectorLine(string name, List<Vector2> points, Texture texture, float width) : this(name, width, LineType.Discrete, texture) { points2 = points; }
        public VectorLine(string name, List<Vector3> points, float width) : this(name, width, LineType.Discrete, null) { points3 = points; }

        public void Draw()
        {
            drawnPoints.Clear();
            if (points2 != null) foreach (Vector2 p in points2) drawnPoints.Add(p);
            if (points3 != null) drawnPoints.AddRange(points3);
            drawCount++;
        }

        public static VectorLine SetLine(Color color, params Vector2[] points)
        {
            var line = new VectorLine("Line", new List<Vector2>(points), 1f);
            line.color = color;
            line.Draw();
            return line;
        }

        // Consecutive little-endian float triples.
        public static List<Vector3> BytesToVector3List(byte[] lineBytes)
        {
            var list = new List<Vector3>(lineBytes.Length / 12);
            var span = new ReadOnlySpan<byte>(lineBytes);
            for (int i = 0; i < lineBytes.Length; i += 12)
                list.Add(new Vector3(BinaryPrimitives.ReadSingleLittleEndian(span.Slice(i)), BinaryPrimitives.ReadSingleLittleEndian(span.Slice(i + 4)), BinaryPrimitives.ReadSingleLittleEndian(span.Slice(i + 8))));
            return list;
        }
    }

    // As in Vectrosity, the line's GameObject carries the VectorObject2D that holds it.
    public class VectorObject2D : MonoBehaviour
    {
        public VectorLine vectorLine;
    }

    public static class VectorManager
    {
        public static bool useDraw3D;

        public static void ObjectSetup(GameObject go, VectorLine line, Visibility visibility, Brightness brightness)
        {
            ObjectSetup(go, line, visibility, brightness, true);
        }

        /// <summary>
        /// Visibility, brightness and makeBounds are ignored here, while Vectrosity uses them to
        /// manage when the line is shown; this only points drawTransform at the object and draws
        /// once.
        /// </summary>
        public static void ObjectSetup(GameObject go, VectorLine line, Visibility visibility, Brightness brightness, bool makeBounds)
        {
            line.drawTransform = go.transform;
            line.Draw();
        }
    }
}
