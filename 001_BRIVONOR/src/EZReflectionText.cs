using UnityEngine;

#region EZReflectionText

/// <summary>
/// Mirrors only the last line of text, one faded quad per character, below its glyphs.
/// </summary>
[RequireComponent(typeof(SpriteText))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("EZ GUI/Addon/EZReflectionText")]
public class EZReflectionText : UnityBehaviour {

	#region Members

	public float ReflectionSize = 10f; ///< The size of the reflection.
	public float ReflectionOffset = 0f; ///< How far away from the sprite should the reflection appear.
	public float BeginTransparency = 1f;  ///< Where the reflection should start out.
	public bool FullHeight = false; ///< Reflect from top to bottom.

	SpriteText mParentSprite = null; ///< The SpriteText that this is applied to.
	GameObject mReflectionObject = null; ///< The object that draws the reflection.
	Mesh mReflectionMesh = null;  ///< The mesh of the reflection.

	#endregion

	#region Unitybehaviour Functions

	/// <summary>
	/// This is set up in DoStart and not in Awake. OnSpriteResized is never registered here, so the
	/// reflection is built only once.
	/// </summary>
	protected override void DoStart ()
	{
		mParentSprite = gameObject.GetComponent<SpriteText>();
		if ( mParentSprite == null ) { return; }

		// Nothing to see here? 
		if ( ReflectionSize <= 0 ) { return; }

		CreateReflectionObject();
	}
	
	protected override void DoOnEnable()
	{
		if ( mReflectionObject != null )
			mReflectionObject.active = true;
	}
	
	protected override void DoOnDisable()
	{
		if ( mReflectionObject != null )
			mReflectionObject.active = false;
	}

	protected override void DoOnDestroy()
	{
		if (Application.isPlaying)
		{
			if ( mReflectionMesh != null )
			{
				Destroy( mReflectionMesh );
				mReflectionMesh = null;	
			}	
			
			if ( mReflectionObject != null )
			{
				Destroy( mReflectionObject );
				mReflectionObject = null;
			}
		}
	}
	#endregion

    #region Public Functions

    /// Check if reflection is valid.
	public bool IsValid()
	{
		return mParentSprite != null && mReflectionObject != null;
	}

	#endregion

	#region Private Functions
	
	/// Creates a new object to draw the reflection.
	void CreateReflectionObject () 
	{
		// Initialize the sprite
		mReflectionObject = new GameObject( "Reflection" );
				
		MeshFilter filter = mReflectionObject.AddComponent<MeshFilter>();
		mReflectionMesh = new Mesh();
		filter.mesh = mReflectionMesh;

		MeshRenderer render = mReflectionObject.AddComponent<MeshRenderer>();
		render.sharedMaterial = renderer.sharedMaterial;
		
		mReflectionObject.transform.parent = transform;
		mReflectionObject.transform.localPosition = Vector3.zero;	

		UpdateMesh();

	}

	/// Called when the sprite is resized, update the reflection mesh.
	void OnSpriteResized( float newWidth, float newHeight, SpriteRoot sprite ) 
	{		
		if ( !IsValid() ) return;

		UpdateMesh();
	}
	
	/// Update the reflection mesh.
	void UpdateMesh () 
	{
		mReflectionMesh.Clear();

		// Each character is taken to own 4 vertices in the text mesh. The glyphs of the last line
		// start after all earlier characters plus one slot for each newline.
		string[] letters = mParentSprite.DisplayString.Split(new char[]{'\n'});
		string lastLine = letters[letters.Length - 1];
		int countLastLine = letters.Length;
		int countRestMesh = 0;

		for ( int i = 0 ; i < letters.Length - 1; i++ )
			countRestMesh += letters[i].Length; 

		// For example, "ab\ncd" gives 2 earlier characters plus 1 newline slot, so copying starts
		// at vertex 12.
		int copyMeshSize = (countRestMesh + countLastLine - 1) * 4;

		Mesh originMesh = (mParentSprite as MonoBehaviour).GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = originMesh.vertices;
		Color[] color = originMesh.colors;
		Vector2[] uv = originMesh.uv;

		int letterCount = lastLine.Length;

		Vector3[] newVertices = new Vector3[letterCount * 4];
		int[] newTriangles = new int[letterCount * 6];
		Color[] newColor = new Color[letterCount * 4];
		Vector2[] newUV = new Vector2[letterCount * 4];

		for ( int i = 0 ; i < letterCount; i++ )
		{	
			newTriangles[i * 6] = i * 4;		
			newTriangles[i * 6 + 1] = i * 4 + 3;	
			newTriangles[i * 6 + 2] = i * 4 + 1;	
			newTriangles[i * 6 + 3] = i * 4 + 3;	
			newTriangles[i * 6 + 4] = i * 4 + 2; 	
			newTriangles[i * 6 + 5] = i * 4 + 1;

			Vector2 A_origin = vertices[copyMeshSize + 0];	
			Vector2 B_origin = vertices[copyMeshSize + 1];	
			Vector2 D_origin = vertices[copyMeshSize + 2];	

			float origin_height = A_origin.y - B_origin.y;
			// Unlike the sprite version, ReflectionSize and ReflectionOffset are used here as raw
			// world units, with no camera or perspective scaling.
			float verticalSize = Mathf.Clamp( ReflectionSize, 0, origin_height );

			if ( FullHeight ) 
			{
				verticalSize =  origin_height;
			}

			newVertices[i * 4]		= B_origin;
			newVertices[i * 4].y   -= ReflectionOffset;
			
			newVertices[i * 4 + 1]	= B_origin;
			newVertices[i * 4 + 1].y= (newVertices[i * 4].y - verticalSize);
			
			newVertices[i * 4 + 2]	= D_origin;
			newVertices[i * 4 + 2].y= (newVertices[i * 4].y - verticalSize);
			
			newVertices[i * 4 + 3] = D_origin;
			newVertices[i * 4 + 3].y -= ReflectionOffset;
			
			// The UV ratio uses this character's own UVs. The per-glyph UVs are
			// copied from that character's own quad.
			float uvBottom = (uv[copyMeshSize + 0].y - uv[copyMeshSize + 1].y) / (origin_height / verticalSize);

			newUV[i * 4] 		= uv[copyMeshSize + 1];
			newUV[i * 4 + 1]	= uv[copyMeshSize + 0];
			newUV[i * 4 + 1].y  = newUV[i * 4].y + uvBottom;
			newUV[i * 4 + 2]	= uv[copyMeshSize + 3];
			newUV[i * 4 + 2].y  = newUV[i * 4].y + uvBottom;
			newUV[i * 4 + 3]	= uv[copyMeshSize + 2];
			
			newColor[i * 4]		 = color[copyMeshSize + 1];
			// Alpha is replaced outright with BeginTransparency, not multiplied, so the text's own
			// alpha is ignored.
			newColor[i * 4].a    = BeginTransparency;

			newColor[i * 4 + 1]  = color[copyMeshSize + 0];
			newColor[i * 4 + 1].a = 0;

			newColor[i * 4 + 2]  = color[copyMeshSize + 3];
			newColor[i * 4 + 2].a = 0;

			newColor[i * 4 + 3]  = color[copyMeshSize + 2];
			newColor[i * 4 + 3].a = BeginTransparency;

			copyMeshSize += 4;
		}	

		// set the result to our new mesh
		mReflectionMesh.vertices = newVertices;
		mReflectionMesh.triangles = newTriangles;
		mReflectionMesh.colors = newColor;
		mReflectionMesh.uv = newUV;
	}
	#endregion
}
#endregion
