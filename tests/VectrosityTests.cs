/*
 * Tests the Vectrosity demo components. Each demo is created on a fresh scene and run for one
 * frame so it builds its VectorLine, whose points, width, colour and texture are then checked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vectrosity;
using Xunit;

// Vectrosity demo scripts; each line holds the points it was given.
public class VectrosityTests
{
    static VectorLine LineOf(string name)
    {
        // Several demos name their line Line and earlier ones stay in the scene, so the last match
        // is the newest.
        return Object.FindObjectsOfType<VectorObject2D>().Select(o => o.vectorLine).Last(l => l.name == name);
    }

    [Fact]
    public void TwoDDemosDrawAcrossTheScreen()
    {
        Engine.Fresh();
        Engine.New<LineL>("L");
        EngineLoop.Frame();
        var l = LineOf("Line");
        Assert.Equal(2, l.drawnPoints.Count);
        // The line spans x from 0 to Screen.width - 1 at a height inside the screen.
        Assert.Equal(new[] { 0f, Screen.width - 1f }, l.points2.Select(p => p.x));
        Assert.All(l.points2, p => Assert.InRange(p.y, 0, Screen.height));
        Assert.Equal(2f, l.lineWidth);
        Engine.New<ReallyBasicLine>("Diag");
        EngineLoop.Frame();
        l = LineOf("Line");
        Assert.Equal(new List<Vector2> { Vector2.zero, new Vector2(Screen.width - 1, Screen.height - 1) }, l.points2);
        Assert.Equal(Color.white, l.color);
        var tex = Engine.New<UniformTexturedLine>("Tex");
        tex.lineTexture = new Texture2D(4, 4);
        tex.textureScale = 2f;
        EngineLoop.Frame();
        l = LineOf("Line");
        Assert.Same(tex.lineTexture, l.texture);
        Assert.Equal(new[] { 8f, 2f, 1f }, new[] { l.lineWidth, l.textureScale, l.drawCount });
        Assert.InRange(l.points2[0].y, 0, Screen.height / 2);
    }

    [Fact]
    public void ThreeDDemosMakeAWireCubeOnTheirObject()
    {
        Engine.Fresh();
        var a = Engine.New<Simple3D>("CubeA");
        EngineLoop.Frame();
        var la = LineOf("CubeA");
        // The 12 cube edges drawn as separate segments give 24 points.
        Assert.Equal(24, la.drawnPoints.Count);
        Assert.Same(a.transform, la.drawTransform);
        var c = Engine.New<Simple3D3>("CubeC");
        EngineLoop.Frame();
        Assert.Equal(la.points3, LineOf("CubeC").points3);
        Assert.Equal(3f, LineOf("CubeC").lineWidth);
        Assert.True(VectorManager.useDraw3D);
        var bytes = new List<byte>();
        // The first four cube points are written as raw float triples, 4 × 3 × 4 = 48 bytes, to
        // Resources/VecCube.bytes, which Simple3D2 reads back as its cube.
        foreach (var p in la.points3.Take(4)) foreach (float f in new[] { p.x, p.y, p.z }) bytes.AddRange(System.BitConverter.GetBytes(f));
        var b = Engine.New<Simple3D2>("CubeB");
        string file = System.IO.Path.Combine(Application.dataPath, "Resources", "VecCube.bytes");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
        System.IO.File.WriteAllBytes(file, bytes.ToArray());
        b.vectorCube = Resources.Load<TextAsset>("VecCube");
        EngineLoop.Frame();
        Assert.Equal(la.points3.Take(4), LineOf("CubeB").points3);
    }
}
