/*
 * Holds shared line settings and wireframe shape data that other scripts reach through a static
 * reference. Awake stores the instance in use and fills shapePoints with two point lists: the cube
 * at index 0 and the sphere at index 1. Both are laid out as point pairs, one pair per separate
 * segment, like the cube demos. lineTexture and lineWidth are only held here for readers, and
 * nothing in this class draws. Readers need Awake to have run first, which Unity ensures for Start
 * and later callbacks of objects loaded with the same scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

/// <summary>
/// With more than one instance in a scene, use ends up pointing at whichever ran Awake last. Each
/// instance keeps its own shapePoints, lineTexture and lineWidth, so readers see only that one
/// instance's values.
/// </summary>
public class XrayLineData : MonoBehaviour {
	/// <summary>
	/// This static access point is null until some instance's Awake runs. A reader that touches
	/// XrayLineData.use.shapePoints earlier gets a NullReferenceException, for example from another
	/// script's Awake, whose order relative to this one isn't fixed unless the script execution
	/// order is set.
	/// </summary>
	public static XrayLineData use;
	//Line texture
	public Texture lineTexture;
	//All of the shape points
	[HideInInspector]
	public List<List<Vector3>> shapePoints;
	//Line width
	public float lineWidth = 1f;
	/// <summary>
	/// Assigns shapePoints a new outer list, so whatever it held before is replaced, and the index
	/// order (cube first, sphere second) comes from the order of the two Add calls. The cube's 24
	/// points pair into its 12 edges on the -0.5 to 0.5 box. The sphere's vertices sit on rings at
	/// heights 0.5, 0.433, 0.25, 0, -0.25, -0.433 and -0.5, with points 45 degrees apart around
	/// each ring. Every vertex is about 0.5 from the origin: for (-0.25, 0.433, 0), 0.0625 + 0.1875
	/// = 0.25 = 0.5²; for (0.177, 0.433, 0.177), 0.0313 + 0.1875 + 0.0313 ≈ 0.25. Both shapes
	/// therefore fit the same unit box.
	/// </summary>
	void Awake() {
		// use is set before the lists are built, but nothing between here and the end of Awake
		// hands control elsewhere, so readers outside this method see either null or the fully
		// built data. The lists go out by reference through shapePoints, so a reader that edits
		// one, for example by adding points, changes it for every later reader too.
		use = this;
		// Shape points (there's a cube and a sphere)
		shapePoints = new List<List<Vector3>>();
		
		// Cube
		shapePoints.Add (
            new List<Vector3> {
                new Vector3(-0.5f, -0.5f,  0.5f), new Vector3( 0.5f, -0.5f,  0.5f),   // One side
                new Vector3(-0.5f,  0.5f,  0.5f), new Vector3(-0.5f, -0.5f,  0.5f),
                new Vector3( 0.5f, -0.5f,  0.5f), new Vector3( 0.5f,  0.5f,  0.5f),
                new Vector3( 0.5f,  0.5f,  0.5f), new Vector3(-0.5f,  0.5f,  0.5f),
                new Vector3(-0.5f,  0.5f, -0.5f), new Vector3(-0.5f,  0.5f,  0.5f), 	// Other side
                new Vector3( 0.5f,  0.5f,  0.5f), new Vector3( 0.5f,  0.5f, -0.5f),
                new Vector3( 0.5f,  0.5f, -0.5f), new Vector3(-0.5f,  0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(-0.5f,  0.5f, -0.5f), // Connectors
                new Vector3( 0.5f,  0.5f, -0.5f), new Vector3( 0.5f, -0.5f, -0.5f),
                new Vector3( 0.5f, -0.5f, -0.5f), new Vector3(-0.5f, -0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f,  0.5f), new Vector3(-0.5f, -0.5f, -0.5f),
                new Vector3( 0.5f, -0.5f, -0.5f), new Vector3( 0.5f, -0.5f,  0.5f)
            });
		
		// Sphere
		shapePoints.Add (
            new List<Vector3> {
                new Vector3(-.25f,  .433f,  0.0f), new Vector3(0.0f, .5f, 0.0f),
                new Vector3( 0.0f, .5f, 0.0f), new Vector3(-.177f, .433f, -.177f),
                new Vector3(-.177f,  .433f, -.177f), new Vector3(-.25f,  .433f,  0.0f),
                new Vector3(0.0f, .5f, 0.0f), new Vector3(0.0f, .433f, -.25f),
                new Vector3(0.0f, .433f, -.25f), new Vector3(-.177f, .433f, -.177f),
                new Vector3(-.306f, .25f, -.306f), new Vector3(-.177f, .433f, -.177f),
                new Vector3(0.0f, .433f, -.25f), new Vector3(0.0f, .25f, -.433f),
                new Vector3(0.0f, .25f, -.433f), new Vector3(-.306f, .25f, -.306f),
                new Vector3(-.354f, 0.0f, -.354f), new Vector3(-.306f, .25f, -.306f),
                new Vector3(0.0f, .25f, -.433f), new Vector3(0.0f, 0.0f, -.5f),
                new Vector3(0.0f, 0.0f, -.5f), new Vector3(-.354f, 0.0f, -.354f),
                new Vector3(-.306f, -.25f, -.306f), new Vector3(-.354f, 0.0f, -.354f),
                new Vector3(0.0f, 0.0f, -.5f), new Vector3(0.0f, -.25f, -.433f),
                new Vector3(0.0f, -.25f, -.433f), new Vector3(-.306f, -.25f, -.306f),
                new Vector3(-.177f, -.433f, -.177f), new Vector3(-.306f, -.25f, -.306f),
                new Vector3(0.0f, -.25f, -.433f), new Vector3(0.0f, -.433f, -.25f),
                new Vector3(0.0f, -.433f, -.25f), new Vector3(-.177f, -.433f, -.177f),
                new Vector3(0.0f, -.433f, -.25f), new Vector3(0.0f, -.5f,  0.0f),
                new Vector3(0.0f, -.5f,  0.0f), new Vector3(-.177f, -.433f, -.177f),
                new Vector3(0.0f, -.433f, -.25f), new Vector3(0.177f, -.433f, -.177f),
                new Vector3(0.177f, -.433f, -.177f), new Vector3(0.0f, -.5f,  0.0f),
                new Vector3(0.177f, -.433f, -.177f), new Vector3( 0.25f, -.433f,  0.0f),
                new Vector3( 0.25f, -.433f,  0.0f), new Vector3(0.0f, -.5f,  0.0f),
                new Vector3( 0.433f, -.25f,  0.0f), new Vector3( 0.25f, -.433f,  0.0f),
                new Vector3( 0.433f, -.25f,  0.0f), new Vector3( 0.306f, -.25f, 0.306f),
                new Vector3( 0.354f,  0.0f, 0.354f), new Vector3( 0.306f, -.25f, 0.306f),
                new Vector3( 0.354f,  0.0f, 0.354f), new Vector3( 0.0f,  0.0f,  0.5f),
                new Vector3( 0.0f, .25f, 0.433f), new Vector3( 0.0f,  0.0f,  0.5f),
                new Vector3( 0.0f, .25f, 0.433f), new Vector3(-.306f, .25f, 0.306f),
                new Vector3(-.177f, .433f, 0.177f), new Vector3(-.306f, .25f, 0.306f),
                new Vector3(-.177f, .433f, 0.177f), new Vector3( -.25f, .433f,  0.0f),
                new Vector3(-.177f, .433f, 0.177f), new Vector3(0.0f, .5f, 0.0f),
                new Vector3( 0.25f, -.433f,  0.0f), new Vector3(0.177f, -.433f, 0.177f),
                new Vector3(0.177f, -.433f, 0.177f), new Vector3(0.0f, -.5f,  0.0f),
                new Vector3(0.306f, -.25f, 0.306f), new Vector3(0.177f, -.433f, 0.177f),
                new Vector3(0.306f, -.25f, 0.306f), new Vector3(0.0f, -.25f, 0.433f),
                new Vector3( 0.0f,  0.0f,  0.5f), new Vector3(0.0f, -.25f, 0.433f),
                new Vector3( 0.0f,  0.0f,  0.5f), new Vector3(-.354f,  0.0f, 0.354f),
                new Vector3(-.306f, .25f, 0.306f), new Vector3(-.354f,  0.0f, 0.354f),
                new Vector3(-.306f, .25f, 0.306f), new Vector3(-.433f, .25f,  0.0f),
                new Vector3(-.25f, .433f,  0.0f), new Vector3(-.433f, .25f,  0.0f),
                new Vector3(0.177f, -.433f, 0.177f), new Vector3(0.0f, -.433f, 0.25f),
                new Vector3(0.0f, -.433f, 0.25f), new Vector3(0.0f, -.5f,  0.0f),
                new Vector3(0.0f, -.25f, 0.433f), new Vector3(0.0f, -.433f, 0.25f),
                new Vector3(0.0f, -.25f, 0.433f), new Vector3(-.306f, -.25f, 0.306f),
                new Vector3(-.354f,  0.0f, 0.354f), new Vector3(-.306f, -.25f, 0.306f),
                new Vector3(-.354f,  0.0f, 0.354f), new Vector3(-.5f,  0.0f,  0.0f),
                new Vector3(-.433f, .25f,  0.0f), new Vector3(-.5f,  0.0f,  0.0f),
                new Vector3(-.433f, .25f,  0.0f), new Vector3(-.306f, .25f, -.306f),
                new Vector3( 0.0f, -.433f, 0.25f), new Vector3(-.177f, -.433f, 0.177f),
                new Vector3(-.177f, -.433f, 0.177f), new Vector3(0.0f, -.5f,  0.0f),
                new Vector3(-.306f, -.25f, 0.306f), new Vector3(-.177f, -.433f, 0.177f),
                new Vector3(-.306f, -.25f, 0.306f), new Vector3(-.433f, -.25f,  0.0f),
                new Vector3(-.5f,  0.0f,  0.0f), new Vector3(-.433f, -.25f,  0.0f),
                new Vector3(-.5f,  0.0f,  0.0f), new Vector3(-.354f,  0.0f, -.354f),
                new Vector3(-.177f, -.433f, 0.177f), new Vector3( -.25f, -.433f,  0.0f),
                new Vector3( -.25f, -.433f,  0.0f), new Vector3(0.0f, -.5f,  0.0f),
                new Vector3(-.433f, -.25f,  0.0f), new Vector3( -.25f, -.433f,  0.0f),
                new Vector3(-.433f, -.25f,  0.0f), new Vector3(-.306f, -.25f, -.306f),
                new Vector3( 0.0f, .25f, 0.433f), new Vector3( 0.0f, .433f, 0.25f),
                new Vector3( 0.0f, .433f, 0.25f), new Vector3(-.177f, .433f, 0.177f),
                new Vector3( 0.0f, .25f, 0.433f), new Vector3(0.306f, .25f, 0.306f),
                new Vector3(0.306f, .25f, 0.306f), new Vector3(0.177f, .433f, 0.177f),
                new Vector3(0.177f, .433f, 0.177f), new Vector3(0.0f, .433f, 0.25f),
                new Vector3(0.306f, .25f, 0.306f), new Vector3(0.433f, .25f,  0.0f),
                new Vector3(0.433f, .25f,  0.0f), new Vector3( 0.25f, .433f,  0.0f),
                new Vector3( 0.25f, .433f,  0.0f), new Vector3(0.177f, .433f, 0.177f),
                new Vector3(0.433f, .25f,  0.0f), new Vector3(0.306f, .25f, -.306f),
                new Vector3(0.306f, .25f, -.306f), new Vector3(0.177f, .433f, -.177f),
                new Vector3(0.177f, .433f, -.177f), new Vector3( 0.25f, .433f,  0.0f),
                new Vector3(0.306f, .25f, -.306f), new Vector3(0.0f, .25f, -.433f),
                new Vector3(0.0f, .433f, -.25f), new Vector3(0.177f, .433f, -.177f),
                new Vector3(0.0f, .433f, 0.25f), new Vector3(0.0f, .5f, 0.0f),
                new Vector3(0.177f, .433f, 0.177f), new Vector3(0.0f, .5f, 0.0f),
                new Vector3( 0.25f, .433f,  0.0f), new Vector3(0.0f, .5f, 0.0f),
                new Vector3( 0.354f,  0.0f, 0.354f), new Vector3(0.306f, .25f, 0.306f),
                new Vector3( 0.354f,  0.0f, 0.354f), new Vector3( 0.5f,  0.0f,  0.0f),
                new Vector3( 0.5f,  0.0f,  0.0f), new Vector3(0.433f, .25f,  0.0f),
                new Vector3( 0.5f,  0.0f,  0.0f), new Vector3(0.354f,  0.0f, -.354f),
                new Vector3(0.354f,  0.0f, -.354f), new Vector3(0.306f, .25f, -.306f),
                new Vector3(0.354f,  0.0f, -.354f), new Vector3(0.0f,  0.0f, -.5f),
                new Vector3( 0.433f, -.25f,  0.0f), new Vector3( 0.5f,  0.0f,  0.0f),
                new Vector3( 0.433f, -.25f,  0.0f), new Vector3(0.306f, -.25f, -.306f),
                new Vector3(0.306f, -.25f, -.306f), new Vector3(0.354f,  0.0f, -.354f),
                new Vector3(0.306f, -.25f, -.306f), new Vector3(0.0f, -.25f, -.433f),
                new Vector3(0.177f, .433f, -.177f), new Vector3(0.0f, .5f, 0.0f),
                new Vector3(0.177f, -.433f, -.177f), new Vector3(0.306f, -.25f, -.306f),
                new Vector3( -.25f, -.433f,  0.0f), new Vector3(-.177f, -.433f, -.177f)
            });
	}
}
