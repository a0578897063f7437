/*
 * Builds a flat rectangle mesh centred on the object's origin and colours its corner vertices so
 * two colours blend in a chosen direction, or shows a texture instead. DoAwake creates the mesh
 * and copies Size into mSize. UpdateScale turns Size into pixel dimensions using the camera and
 * perspective scales, and DoStart calls it unless something called it earlier. Every size or
 * direction change goes through UpdatePlaneMesh, which rebuilds vertices, UVs and triangles and
 * then reapplies either the texture or the gradient colours. The colour pass therefore always runs
 * on a freshly sized vertex array.
 */
using UnityEngine;

/// <summary>
/// PB_GradientPlane.cs
/// </summary>
[AddComponentMenu ("PlatformBase/GradientPlane")]
[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class PB_GradientPlane : EZCustomObject
{	
	/// <summary>
	/// Direction.
	/// </summary>
	public enum Direction
	{
		None = 0,
		Left_Right,
		Right_Left,
		Top_Bottom,
		Bottom_Top,
		Center_Outside,
		Outside_Center,
		Diagonal_LT,
		Diagonal_LB,
		Diagonal_RT,
		Diagonal_RB,
	}
	
    /// <summary>
    /// UpdateSize builds with this value, and every UpdatePlaneMesh call overwrites it, so it holds
    /// the direction last built into the mesh; UpdateGradient(Color, Color) switches on it.
    /// </summary>
    public Direction Gradient_Direction = Direction.Left_Right;
	/// <summary>
	/// Unscaled size; an axis of zero or less makes UpdateScale fall back to the full screen width
	/// or height for that axis.
	/// </summary>
	public Vector2 Size;
	public Color BeginColor;
	public Color EndColor;
	
	
	public bool UseTexture = false;
	public Texture2D m_DefaultTexture = null;
	
	Mesh mMesh = null;
	
	bool mIsStart = false;	//업데이트 사이즈가 Start전에 호출 되면 Start에서 UpdateScale사이즈를 호출하지 않기 때문에 이를 방지하기 위해 사용.
	
	Vector2 mSize = Vector2.zero;
	
	/// <summary>
	/// Gets the size.
	/// </summary>
	/// <returns>
	/// The size.
	/// </returns>
	override public Vector2 GetSize() { return mSize; }
	
	/// <summary>
	/// Cells per side: 1 gives a single quad of 4 vertices, 2 gives a 3x3 vertex grid with a centre
	/// vertex. UpdatePlaneMesh sets it and UpdateGradient reuses it to walk the same vertex layout.
	/// </summary>
	private int HV_SIZE = 1;

	/// <summary>
	/// Dos the awake.
	/// </summary>
	protected override void DoAwake()
	{
		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		if (mf == null)
		{
			mf = gameObject.AddComponent<MeshFilter>();
		}
		
		// Each component owns its own Mesh instance, which DoOnDestroy releases in play mode.
		mMesh = new Mesh();
		mf.mesh = mMesh;
		
		MeshRenderer mc = gameObject.GetComponent<MeshRenderer>();
		if (mc == null)
		{
			mc = gameObject.AddComponent<MeshRenderer>();
		}
            
		mSize = Size;
	}
	
	/// <summary>
	/// Dos the start.
	/// </summary>
	protected override void DoStart()
	{
		if (!mIsStart)
			UpdateScale(EZCamera.CameraScale, EZCamera.GetPerspectiveScale(transform.position.z));
	}
	
	/// <summary>
	/// Dos the on destroy.
	/// </summary>
	protected override void DoOnDestroy()
	{
		if (Application.isPlaying && mMesh != null)
		{
			Object.Destroy(mMesh);
			mMesh = null;
		}
	}

    /// <summary>
    /// Update the scale.
    /// </summary>

    public override void UpdateScale(float cameraScale, float perspectiveScale)
    {
        mIsStart = true;

        // By default the plane covers the whole screen, scaled for depth; each positive Size axis
        // overrides its default.
        int width = Mathf.RoundToInt(Screen.width * perspectiveScale);
        int height = Mathf.RoundToInt(Screen.height * perspectiveScale);

        // Example: Size (100, 0), cameraScale 1.5 and perspectiveScale 1 give width
        // round(round(150) * 1) = 150, while height stays at Screen.height.
        if (Size.x > 0f) width = Mathf.RoundToInt(Mathf.Round(Size.x * cameraScale) * perspectiveScale);
        if (Size.y > 0f) height = Mathf.RoundToInt(Mathf.Round(Size.y * cameraScale) * perspectiveScale);

        UpdateSize(width, height);
    }

    // 생성시에 설정한 크기로 자동 리 사이징 된다.
    public void UpdateSize(int width, int height) {
        UpdatePlaneMesh(width, height, Gradient_Direction);
    }

    // 생성시에 설정한 색상을 그래디언트 디렉션에 맞게 수정한다.
    public void UpdateGradient(Direction gradientDirection)
    {
        // Rebuilds at the current size; mSize holds floats, which are truncated to int here.
        UpdatePlaneMesh((int)mSize.x, (int)mSize.y, gradientDirection);
    }

    public void UpdatePlaneMesh(int width, int height, Direction gradientDirection)
    {
        mSize.x = width;
        mSize.y = height;
        // Centre gradients need a middle vertex to carry a colour, so they get a 2x2 cell grid;
        // with a texture no colours are applied, so one quad is enough.
        if (!UseTexture && (gradientDirection == Direction.Center_Outside ||
            gradientDirection == Direction.Outside_Center))
            HV_SIZE = 2;
        else
            HV_SIZE = 1;

        // Cleared before the new arrays are assigned, because the vertex count can change between
        // 4 and 9 and the old triangle indices must not refer past a shorter vertex array.
        mMesh.Clear();
        Gradient_Direction = gradientDirection;

        int hTS = HV_SIZE;
        int vTS = HV_SIZE;
        // Always true here, so every vertex lies in the XY plane and the XZ branch below is never
        // taken.
        bool isVertical = true;

        int vertexCountH = hTS + 1;
        int vertexCountV = vTS + 1;
        // Six indices per cell, for two triangles.
        int triangleCount = (hTS * vTS) * 6;

        int num = (vertexCountH * vertexCountV);
        Vector3[] vertices = new Vector3[num];
        Vector2[] uvs = new Vector2[num];
        Color[] colors = new Color[num];
        int[] triangles = new int[triangleCount];

        var color = Color.white;
        var vertex_index = 0;

        var uvHSize = 1.0f / hTS;
        var uvVSize = 1.0f / vTS;

        // Float division: with 2 cells an odd width splits into two equal halves, so the plane
        // keeps the requested size.
        var stepWidth = width / (float)hTS;
        var stepHeight = height / (float)vTS;
        var startW = width / 2f;
        var startH = height / 2f;
        // Offsetting by half the size centres the plane on the transform: a 200x100 plane spans x
        // -100..100 and y -50..50.
        float left = -startW;
        float bottom = -startH;
        // Vertices are laid out row by row from the bottom-left, so column c of row r sits at
        // index r * vertexCountH + c; UpdateGradient relies on this order. UVs run from 0 to 1
        // across the same grid.
        for (float tvc = 0f; tvc < vertexCountV; ++tvc)
        {
            for (float thc = 0f; thc < vertexCountH; ++thc)
            {
                if (isVertical)
                    vertices[vertex_index] = new Vector3(thc * stepWidth + left, tvc * stepHeight + bottom, 0f);
                else
                    vertices[vertex_index] = new Vector3(thc * stepWidth + left, 0f, tvc * stepHeight + bottom);
                // A placeholder only; the real colours are written afterwards by UpdateGradient.
                colors[vertex_index] = color;
                uvs[vertex_index] = new Vector2(thc * uvHSize, tvc * uvVSize);
                ++vertex_index;
            }
        }

        // Both halves are 0 for one cell and 1 for the 2x2 grid.
        int halfH = HV_SIZE / 2;
        int halfV = HV_SIZE / 2;

        vertex_index = 0;
        for (int vc = 0; vc < vTS; ++vc)
        {
            for (int hc = 0; hc < hTS; ++hc)
            {
                // In the 2x2 grid the bottom-left and top-right cells are split along the
                // bottom-left to top-right diagonal and the other two cells along the opposite
                // one. All four diagonals then meet at centre vertex 4, so a centre colour spreads
                // evenly. With one cell the first branch is always taken.
                if (((vc < halfH) && (hc < halfV)) || ((vc >= halfH) && (hc >= halfV)))
                {
                    triangles[vertex_index] = (vc * vertexCountH) + hc;
                    triangles[vertex_index + 1] = ((vc + 1) * vertexCountH) + hc;
                    triangles[vertex_index + 2] = ((vc + 1) * vertexCountH) + hc + 1;

                    triangles[vertex_index + 3] = (vc * vertexCountH) + hc;
                    triangles[vertex_index + 4] = ((vc + 1) * vertexCountH) + hc + 1;
                    triangles[vertex_index + 5] = (vc * vertexCountH) + hc + 1;
                }
                else
                {
                    triangles[vertex_index] = (vc * vertexCountH) + hc;
                    triangles[vertex_index + 1] = ((vc + 1) * vertexCountH) + hc;
                    triangles[vertex_index + 2] = (vc * vertexCountH) + hc + 1;

                    triangles[vertex_index + 3] = ((vc + 1) * vertexCountH) + hc;
                    triangles[vertex_index + 4] = ((vc + 1) * vertexCountH) + hc + 1;
                    triangles[vertex_index + 5] = (vc * vertexCountH) + hc + 1;
                }
				
                // From here vertex_index walks the triangle array, six indices per cell.
                vertex_index += 6;
            }
        }

        mMesh.vertices = vertices;
        mMesh.uv = uvs;
        mMesh.colors = colors;
        mMesh.triangles = triangles;
        

        // Colours or the texture must be reapplied after every rebuild, because the new colour
        // array has just reset every vertex to white.
        if (UseTexture)
            UpdateTexture(mCurrentTexture);
        else
            UpdateGradient(BeginColor, EndColor);
    }

    private Texture2D mCurrentTexture = null;
    public void UpdateTexture(Texture2D texture)
    {
        if (UseTexture)
        {
            // Stored so that a later UpdatePlaneMesh can reapply it; null falls back to
            // m_DefaultTexture. Nothing happens when UseTexture is false.
            mCurrentTexture = texture;
            if (texture == null)
                renderer.material.mainTexture = m_DefaultTexture;
            else
                renderer.material.mainTexture = texture;
        }
    }

    public void UpdateGradient(Color beginColor, Color endColor)
    {
        BeginColor = beginColor;
        EndColor = endColor;

        // Vertices per side, 2 or 3, matching the grid UpdatePlaneMesh built.
        int hTS = HV_SIZE + 1;
        int vTS = HV_SIZE + 1;
        // The mesh's colours are copied out, edited in the loop and written back at the end.
        Color[] colors = mMesh.colors;
        // Integer division picks the middle vertex: 9 / 2 = 4, the centre of the 3x3 grid.
        int endIdx = (int)Mathf.Round(colors.Length / 2);
        // Midpoint colour for vertices lying between the two ends, such as the middle column of a
        // 3x3 grid or the two off-axis corners of a diagonal.
        var bNe = Color.Lerp(beginColor, endColor, 0.5f);
        int col_index = 0;
        for (int vc = 0; vc < vTS; ++vc)
        {
            for (int hc = 0; hc < hTS; ++hc)
            {
                switch (Gradient_Direction)
                {
                    case Direction.None:
                        colors[col_index] = beginColor;
                        break;
                    case Direction.Left_Right:
                    case Direction.Right_Left:
                        if (hc == 0)
                            colors[col_index] = (Gradient_Direction == Direction.Left_Right) ? beginColor : endColor;
                        else if (hc == hTS - 1)
                            colors[col_index] = (Gradient_Direction == Direction.Left_Right) ? endColor : beginColor;
                        else
                            colors[col_index] = bNe;
						
                        break;
                    case Direction.Top_Bottom:
                    case Direction.Bottom_Top:
                        // Row 0 is the bottom row, so Bottom_Top puts beginColor at the bottom and
                        // Top_Bottom puts it at the top.
                        if (vc == 0)
                            colors[col_index] = (Gradient_Direction == Direction.Bottom_Top) ? beginColor : endColor;
                        else if (vc == vTS - 1)
                            colors[col_index] = (Gradient_Direction == Direction.Bottom_Top) ? endColor : beginColor;
                        else
                            colors[col_index] = bNe;
                        break;
                    case Direction.Center_Outside:
                    case Direction.Outside_Center:
                        if (col_index == endIdx)
                            colors[col_index] = (Gradient_Direction == Direction.Center_Outside) ? beginColor : endColor;
                        else
                            colors[col_index] = (Gradient_Direction == Direction.Center_Outside) ? endColor : beginColor;
                        break;
                    // Column 0 of the last row is the top-left vertex, and the last column of row
                    // 0 is the bottom-right one. The two remaining corners take the midpoint, so
                    // the blend runs along that diagonal.
                    case Direction.Diagonal_LT:
                        if (hc == 0 && vc == vTS - 1)
                            colors[col_index] = beginColor;
                        else if (hc == hTS - 1 && vc == 0)
                            colors[col_index] = endColor;
                        else
                            colors[col_index] = bNe;
                        break;
                    // Blends from the bottom-left vertex to the top-right one.
                    case Direction.Diagonal_LB:
                        if (hc == 0 && vc == 0)
                            colors[col_index] = beginColor;
                        else if (hc == hTS - 1 && vc == vTS - 1)
                            colors[col_index] = endColor;
                        else
                            colors[col_index] = bNe;
                        break;
                    // Blends from the top-right vertex to the bottom-left one.
                    case Direction.Diagonal_RT:
                        if (hc == hTS - 1 && vc == vTS - 1)
                            colors[col_index] = beginColor;
                        else if (hc == 0 && vc == 0)
                            colors[col_index] = endColor;
                        else
                            colors[col_index] = bNe;
                        break;
                    // Blends from the bottom-right vertex to the top-left one.
                    case Direction.Diagonal_RB:
                        if (hc == hTS - 1 && vc == 0)
                            colors[col_index] = beginColor;
                        else if (hc == 0 && vc == vTS - 1)
                            colors[col_index] = endColor;
                        else
                            colors[col_index] = bNe;
                        break;
                }
                col_index += 1;
            }
        }
        mMesh.colors = colors;
    }
}
