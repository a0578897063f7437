/*
 * Draws a mirrored, fading strip under a SpriteRoot using a child GameObject with its own mesh and
 * the sprite's material. Awake finds the sprite, subscribes to its mesh, UV and color change
 * callbacks, and creates the child; Start and those callbacks rebuild the reflection. UpdateMesh
 * sets vertices and triangles, then calls UpdateUVs, which calls UpdateColor, so the later steps
 * always see the new vertex count. A plain sprite gets one quad. A patch-9 sprite gets 8 or 12
 * vertices, depending on whether the reflection fits inside the bottom border.
 */
using UnityEngine;

#region EZReflection

[RequireComponent(typeof(SpriteRoot))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("EZ GUI/Addon/EZReflection")]
public class EZReflection : UnityBehaviour {

	#region Members
	/// <summary>
	/// Reflection height in sprite units before camera and perspective scaling; zero or less at
	/// Awake disables the reflection entirely.
	/// </summary>
	public float ReflectionSize = 10f; ///< The size of the reflection.
	public float ReflectionOffset = 0f; ///< How far away from the sprite should the reflection appear.
	/// <summary>
	/// Alpha factor at the edge touching the sprite; the far edge always fades to zero alpha.
	/// </summary>
	public float BeginTransparency = 1f; ///< Where the reflection should start out.
	/// <summary>
	/// When set on an animated sprite, frames shorter than the tallest one push the reflection
	/// further down so it stays at one spot.
	/// </summary>
	public bool FixedPosition = false; ///< A fixed offset of the reflection.
	public bool FullHeight = false; ///< Reflect from top to bottom.

	SpriteRoot mParentSprite = null; ///< The sprite that this is applied to.
	GameObject mReflectionObject = null; ///< The object that draws the reflection.
	Mesh mReflectionMesh = null; ///< The mesh of the reflection.
	/// <summary>
	/// World height of the tallest animation frame, filled only when FixedPosition is set and the
	/// sprite is an AutoSpriteBase; zero turns off the FixedPosition adjustment.
	/// </summary>
	float mMaxHeight = 0f;
	#endregion

	#region Unitybehaviour Functions

	protected override void DoAwake()
	{
		mParentSprite = gameObject.GetComponent<SpriteRoot>();
		if (mParentSprite == null) { return; }
		
		// Nothing to see here? 
		if (ReflectionSize <= 0) 
        { 
            // No child object is created here, so IsValid stays false and every later rebuild is
            // skipped.
            return; 
        }
		
		// register events
		mParentSprite.AddSpriteUpdateMeshDelegate( OnSpriteResized );
		mParentSprite.AddSprtieUpdateUVsDelegate( OnUpdateUVs );
		mParentSprite.AddSpriteUpdateColorDelegate( OnUpdateColor );
		
		// Delegates are already registered, but they do nothing until this creates the child,
		// because IsValid checks for it.
		CreateReflectionObject();
	}
	
	protected override void DoStart() 
	{
		// Builds the first mesh once the sprite has had its own Awake.
		if ( !IsValid() ) return;
		// update the mesh
		UpdateMesh();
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
		// Cleanup runs only in play mode; it destroys the mesh and the child object.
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

	/// Get the reflection GameObject.
	public GameObject GetReflectionObject ()
	{
		return mReflectionObject; 
	}
		
	/// Enable or diable the reflection.
	public void ReflectionEnable ( bool bEnable ) 
	{
		if ( mReflectionObject != null )
			mReflectionObject.active = bEnable; 
	}
	
	/// Check if this reflection object is valid.
	public bool IsValid()
	{
		// Both the sprite and the child are required; this is false when Awake found no SpriteRoot
		// or ReflectionSize was zero or less.
		return mParentSprite != null && mReflectionObject != null;
	}

	#endregion

	#region Private Functions
	
	/// Creates a GameObject to drawthe reflection.
	void CreateReflectionObject () 
	{
		// Initialize the sprite
		mReflectionObject = new GameObject( "Reflection" );

		MeshFilter filter = mReflectionObject.AddComponent<MeshFilter>();
		mReflectionMesh = new Mesh();
		filter.mesh = mReflectionMesh;

		MeshRenderer render = mReflectionObject.AddComponent<MeshRenderer>();
		// Sharing the sprite's material lets the copied UVs sample the same texture.
		render.sharedMaterial = renderer.sharedMaterial;
		
		// Parenting at the sprite's position with zero local rotation keeps the copied sprite
		// vertices lined up and lets the reflection follow the sprite.
		mReflectionObject.transform.parent = transform;
		mReflectionObject.transform.position = transform.position;
		mReflectionObject.transform.localEulerAngles = Vector3.zero;

		if ( FixedPosition )
		{
			// Only an AutoSpriteBase has animations to measure; other sprites leave mMaxHeight at
			// zero.
			if (  mParentSprite as AutoSpriteBase )
			{
				float WorldUnitsPerScreenPixel = mParentSprite.WorldUnitsPerScreenPixel;
				Vector2 pixelsPerUV = mParentSprite.pixelsPerUV;
				AutoSpriteBase _sprite = (AutoSpriteBase)mParentSprite;
				SPRITE_FRAME frame;

				int animCount = _sprite.animations.Length;
				for (int i = 0; i < animCount; ++i)
				{	
					UVAnimation anim = _sprite.animations[i];
					int frameCount = anim.GetFrameCount();
					for ( int j = 0 ; j < frameCount ; j++)
					{
						frame = anim.GetFrame(j);

						// Converts the frame's UV height to pixels, then to world units; for
						// example, 0.25 UV × 256 pixels per UV × 0.5 gives 32.
						float height = WorldUnitsPerScreenPixel * frame.uvs.height * pixelsPerUV.y;
						if ( height > mMaxHeight )
							mMaxHeight = height;
					}
				}	
			}
		}
	}

	void OnSpriteResized() 
	{		
		if ( !IsValid() ) return;
		UpdateMesh();
	}

	/// Called when the UV changed, update our UVs.
	void OnUpdateUVs() 
	{		
		if ( !IsValid() ) return;		
		UpdateMesh();
	}

	/// Called when the color of mesh changed, update our colors.
	void OnUpdateColor() 
	{		
		if ( !IsValid() ) return;		
		UpdateColor();
	}

	/// Update the mesh of the reflection
	void UpdateMesh() {

		// If the sprite has no mesh yet, the reflection keeps its previous geometry.
		if (mParentSprite == null || mParentSprite.spriteMesh == null 
				|| ((SpriteMesh)mParentSprite.spriteMesh).mesh == null) 
            return;

		bool bPatch9 = mParentSprite.usePatch9 != Patch9.None;
		Vector3[] vertices = mParentSprite.GetVertices();

		// The size is rounded to whole scaled units before perspective scaling; for example, size
		// 10 at CameraScale 1.5 gives 15, times the depth factor.
		float vertical = Mathf.Round(ReflectionSize * EZCamera.CameraScale) * EZCamera.GetPerspectiveScale(transform.position.z);  
		// FullHeight uses the whole sprite height; otherwise the height is clamped to between zero
		// and the sprite height.
		float height = FullHeight ? mParentSprite.height : Mathf.Clamp(vertical, 0, mParentSprite.height);
		float offset = Mathf.Round(ReflectionOffset * EZCamera.CameraScale) * EZCamera.GetPerspectiveScale(transform.position.z);

		if ( FixedPosition && mMaxHeight > 0 )
		{		
			if (mParentSprite.height < mMaxHeight)
			{
				// Centers the reflection against the tallest frame; for example, max 80 and
				// current 60 add 10 to the offset.
				float distance = (mMaxHeight - mParentSprite.height) * 0.5f;
				offset = offset + distance;
			}
		}

		Vector3[] newVertices = new Vector3[0];
		int[] newTriangles = new int[0];

		if ( bPatch9 )
		{	
			// The reflection fits inside the bottom border, so only one band of three column quads
			// is needed.
			if ( mParentSprite.rectPatch9.bottom >= height )
			{
				// Caps the height at the bottom border's height, measured between sprite vertices
				// 1 and 5.
				height = Mathf.Clamp( height, 0, Mathf.Abs(vertices[1].y - vertices[5].y));

				//   3___________2
				//   |           |
				//   |           |      |  height
				//   |           |      v
				//   |___7___6___|
				//   |___4___5___|
				//   |           |
				//   |           |
				//   |___________|
				//   0           1       
				int i = 0;
			
				// The outer corners come from sprite vertices 1 and 2, the inner column lines from
				// 9 and 10; each is shifted down by the offset, or by offset plus height.
				newVertices = new Vector3[8];	
				newVertices[0] = vertices[1];	newVertices[0].y -= offset;
				newVertices[1] = vertices[1];	newVertices[1].y -= offset + height;
				newVertices[2] = vertices[2];	newVertices[2].y -= offset + height;
				newVertices[3] = vertices[2];	newVertices[3].y -= offset;
				newVertices[4] = vertices[9];	newVertices[4].y -= offset;
				newVertices[5] = vertices[9];	newVertices[5].y -= offset + height;
				newVertices[6] = vertices[10];	newVertices[6].y -= offset + height;
				newVertices[7] = vertices[10];	newVertices[7].y -= offset;

			
				newTriangles = new int[18];
				i = 0;
				// The left, middle and right quads are each made of two triangles over the eight
				// vertices.
				newTriangles[i] = 0; newTriangles[i + 1] = 4; newTriangles[i + 2] = 1; newTriangles[i + 3] = 4; newTriangles[i + 4] = 5; newTriangles[i + 5]= 1;
				i = 6;
				newTriangles[i] = 4; newTriangles[i + 1] = 7; newTriangles[i + 2] = 5; newTriangles[i + 3] = 7; newTriangles[i + 4] = 6; newTriangles[i + 5]= 5;
				i = 12;
				newTriangles[i] = 7; newTriangles[i + 1] = 3; newTriangles[i + 2] = 6; newTriangles[i + 3] = 3; newTriangles[i + 4] = 2; newTriangles[i + 5]= 6;
			}
			else
			{
				// The reflection is taller than the bottom border, so the near band spans the
				// border and a far band continues into the middle slice.
				float bottomHeight = Mathf.Clamp( mParentSprite.rectPatch9.bottom, 0, Mathf.Abs(vertices[1].y - vertices[5].y));
				// The remaining height below the border is capped at the distance between sprite
				// vertices 5 and 0.
				height = Mathf.Clamp( height - bottomHeight, 0, Mathf.Abs(vertices[5].y - vertices[0].y));
			

				//   3___9_____10_2
				//   |            |
				//   |            |
				//   |            |
				//   |___7___8____|
				//   |____4__5____|
				//   |____b____b__|
				//   |____1__2____|
				//   |            |
				//   |            |
				//   |____________|
				//   0            1   

				int i = 0;

				newVertices = new Vector3[12];
				newVertices[0] = vertices[1];	newVertices[0].y -= offset;
				newVertices[1] = vertices[1];	newVertices[1].y -= offset + bottomHeight + height;
				newVertices[2] = vertices[2];	newVertices[2].y -= offset + bottomHeight + height;
				newVertices[3] = vertices[2];	newVertices[3].y -= offset;
				newVertices[4] = vertices[1];	newVertices[4].y -= offset + bottomHeight;
				newVertices[5] = vertices[2];	newVertices[5].y -= offset + bottomHeight;

				newVertices[6] = vertices[9];	 newVertices[6].y -= offset;
				newVertices[7] = vertices[9];	 newVertices[7].y -= offset + bottomHeight  + height;
				newVertices[8]  = vertices[10];	 newVertices[8].y -= offset + bottomHeight + height;
				newVertices[9]  = vertices[10];  newVertices[9].y -= offset;
				newVertices[10] = vertices[9];	 newVertices[10].y -= offset + bottomHeight;
				newVertices[11] = vertices[10];	 newVertices[11].y -= offset + bottomHeight;

				// Six quads: three columns in the border band, then three in the far band.
				newTriangles = new int[36];
				i = 0;
				newTriangles[i] = 0; newTriangles[i + 1] = 6; newTriangles[i + 2] = 4; newTriangles[i + 3] = 6; newTriangles[i + 4] = 10; newTriangles[i + 5]= 4;
				i = 6;
				newTriangles[i] = 6; newTriangles[i + 1] = 9; newTriangles[i + 2] = 10; newTriangles[i + 3] = 9; newTriangles[i + 4] = 11; newTriangles[i + 5]= 10;
				i = 12;
				newTriangles[i] = 9; newTriangles[i + 1] = 3; newTriangles[i + 2] = 11; newTriangles[i + 3] = 3; newTriangles[i + 4] = 5; newTriangles[i + 5]= 11;
				i = 18;
				newTriangles[i] = 4; newTriangles[i + 1] = 10; newTriangles[i + 2] = 1; newTriangles[i + 3] = 10; newTriangles[i + 4] = 7; newTriangles[i + 5]= 1;
				i = 24;
				newTriangles[i] = 10; newTriangles[i + 1] = 11; newTriangles[i + 2] = 7; newTriangles[i + 3] = 11; newTriangles[i + 4] = 8; newTriangles[i + 5]= 7;
				i = 30;
				newTriangles[i] = 11; newTriangles[i + 1] = 5; newTriangles[i + 2] = 8; newTriangles[i + 3] = 5; newTriangles[i + 4] = 2; newTriangles[i + 5]= 8;
			}
		}
		else
		{
			// A plain sprite uses a single quad hanging below its bottom edge, which runs through
			// sprite vertices 1 and 2.
			height = Mathf.Clamp(height, 0, Mathf.Abs(vertices[1].y - vertices[0].y));

			newVertices = new Vector3[4];
			newVertices[0] = vertices[1];	newVertices[0].y -= offset;
			newVertices[1] = vertices[1];	newVertices[1].y -= height + offset;
			newVertices[2] = vertices[2];	newVertices[2].y -= height + offset;
			newVertices[3] = vertices[2];	newVertices[3].y -= offset;
		
			newTriangles = new int[6];
			newTriangles[0] = 0; newTriangles[1] = 3; newTriangles[2] = 1; newTriangles[3] = 3; newTriangles[4] = 2; newTriangles[5]= 1;
		}

		mReflectionMesh.vertices = newVertices;
		mReflectionMesh.triangles = newTriangles;

		// UVs and then colors must be rebuilt to match the new vertex count.
		UpdateUVs();
	}
	
	/// Update the UVs of the reflection.
	void UpdateUVs () {

		// The height is worked out the same way as in UpdateMesh, so the UV span matches the
		// geometry.
		float vertical = Mathf.Round(ReflectionSize * EZCamera.CameraScale) * EZCamera.GetPerspectiveScale(transform.position.z);  
		float height = FullHeight ? mParentSprite.height : Mathf.Clamp(vertical, 0, mParentSprite.height);
		bool bPatch9 = mParentSprite.usePatch9 != Patch9.None;
		Mesh mesh = ((SpriteMesh)mParentSprite.spriteMesh).mesh;
		Vector2[] uv = mesh.uv;

		if ( bPatch9 )
		{
			if ( mParentSprite.rectPatch9.bottom >= height )
			{
				// If the reflection height is bigger than the bottom of the sprite, then discard bottom.
				float uvBottom = (uv[5].y - uv[1].y) / (mParentSprite.rectPatch9.bottom / height);

				Vector2[] newUV = new Vector2[8];
			
				newUV[0] = uv[1];
				// The texture coordinates climb from the sprite's bottom edge while the vertices
				// go down, which mirrors the image.
				newUV[1] = uv[5];		newUV[1].y = newUV[0].y + uvBottom;		
				newUV[2] = uv[6];		newUV[2].y = newUV[0].y + uvBottom;
				newUV[3] = uv[2];
				newUV[4] = uv[9];
				newUV[5] = uv[13];		newUV[5].y = newUV[0].y + uvBottom;		
				newUV[6] = uv[14];		newUV[6].y = newUV[0].y + uvBottom;
				newUV[7] = uv[10];
				
				mReflectionMesh.uv = newUV;
			}
			else
			{
				// Height of the stretched middle slice; for example, height 100 with top and
				// bottom borders of 20 gives 60.
				float sliceHeight = mParentSprite.height - ( mParentSprite.rectPatch9.top + mParentSprite.rectPatch9.bottom) ;
				// Takes the fraction of the middle UV span that the part past the border covers;
				// with slice 60, height 50 and border 20, that is 30/60, or half.
				float uvBottom = (uv[4].y - uv[5].y) / (sliceHeight / (height - mParentSprite.rectPatch9.bottom));

				Vector2[] newUV = new Vector2[12];
			
				newUV[0] = uv[1];
				newUV[6] = uv[9];
				newUV[9] = uv[10];
				newUV[3] = uv[2];
				
				newUV[4] = uv[5];
				newUV[10] = uv[13];
				newUV[11] = uv[14];
				newUV[5] = uv[6];
				
				newUV[1] = uv[4];		newUV[1].y = newUV[4].y + uvBottom;
				newUV[7] = uv[12];		newUV[7].y = newUV[10].y + uvBottom;
				newUV[8] = uv[15];		newUV[8].y = newUV[11].y + uvBottom;
				newUV[2] = uv[7];		newUV[2].y = newUV[5].y + uvBottom;

				mReflectionMesh.uv = newUV;
			}
		}
		else
		{	
			// For example, sprite height 100 and reflection 25 with UV y from 0 to 1 sample the
			// bottom quarter of the texture.
			float uvBottom = (uv[0].y - uv[1].y) / (mParentSprite.height / height);

			Vector2[] newUV = new Vector2[4];
			
			newUV[0] = uv[1];
			newUV[1] = uv[0];		newUV[1].y = newUV[0].y + uvBottom;
			newUV[2] = uv[3];		newUV[2].y = newUV[0].y + uvBottom;
			newUV[3] = uv[2];
			
			mReflectionMesh.uv = newUV;
		}

		UpdateColor();
	}

	/// Update the Colors of the reflection.
	void UpdateColor () {

		// UpdateColor can be called through the color callback before any mesh has been built;
		// with no vertices there is nothing to tint.
		if ( mReflectionMesh.vertices.Length <= 0) return;

		float vertical = Mathf.Round(ReflectionSize * EZCamera.CameraScale) * EZCamera.GetPerspectiveScale(transform.position.z);   
		float height = FullHeight ? mParentSprite.height : Mathf.Clamp(vertical, 0, mParentSprite.height);
		bool bPatch9 = mParentSprite.usePatch9 != Patch9.None;
		Mesh mesh = ((SpriteMesh)mParentSprite.spriteMesh).mesh;
		Color[] color = mesh.colors;

		if ( bPatch9 )
		{
			if ( mParentSprite.rectPatch9.bottom >= height )
			{
				Color[] newColor = new Color[8];

				// The sprite's first vertex colors serve as base tints; only alpha is changed
				// below.
				for ( int i = 0 ; i < 8 ; ++i)
				{
					newColor[i] = color[i];
				}
							
				// The edge touching the sprite keeps its alpha scaled by BeginTransparency, and
				// the far edge is fully transparent.
				newColor[0].a *= BeginTransparency;
				newColor[1].a = 0;
				newColor[2].a = 0;
				newColor[3].a *= BeginTransparency;
				newColor[4].a *= BeginTransparency;
				newColor[5].a = 0;
				newColor[6].a = 0;
				newColor[7].a *= BeginTransparency;

				mReflectionMesh.colors = newColor;
			}
			else
			{
				Color[] newColor = new Color[12];

				for ( int i = 0 ; i < 12 ; ++i)
				{
					newColor[i] = color[i];
				}
			
				newColor[0].a *= BeginTransparency;
				newColor[6].a *= BeginTransparency;
				newColor[9].a *= BeginTransparency;
				newColor[3].a *= BeginTransparency;
				
				// Continues the linear fade at the border line; for example, BeginTransparency 1,
				// border 20 and height 50 give 0.6.
				float colorBottom = BeginTransparency - ( ( mParentSprite.rectPatch9.bottom * BeginTransparency ) / height );

				newColor[4].a *= colorBottom;
				newColor[10].a *= colorBottom;
				newColor[11].a *= colorBottom;
				newColor[5].a *= colorBottom;
				
				newColor[1].a = 0;
				newColor[7].a = 0;
				newColor[8].a = 0;
				newColor[2].a = 0;
	
				mReflectionMesh.colors = newColor;
			}
		}
		else
		{	
			// The plain quad reuses the sprite's color array: it scales the near edge's alpha and
			// clears the far edge's.
			Color[] newColor = color;
			newColor[0].a *= BeginTransparency;
			newColor[1].a = 0;
			newColor[2].a = 0;
			newColor[3].a *= BeginTransparency;

			mReflectionMesh.colors = newColor;
		}
	}
	#endregion
}
#endregion
