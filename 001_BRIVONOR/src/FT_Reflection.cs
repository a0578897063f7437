/*
 * Draws a mirrored, fading copy of an FT_Text's glyphs on a child object named "Reflection".
 * DoAwake registers UpdateMesh and UpdateColor as the text's mesh and color callbacks and creates
 * the child with its own Mesh. On each rebuild the parent's vertices are walked line by line from
 * the last line up, using each lineWidths z as the end vertex index of that line. Each main glyph
 * quad, with the shadow and outline vertex counts skipped, is turned into a flipped quad below the
 * line's lowest edge. Height is capped at ReflectionSize unless FullHeight is set. UpdateColor
 * then fades each quad from BeginTransparency at the top to zero at the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

/*/
FT_Reflection
attach on ft text object.
/*/
[RequireComponent(typeof(FT_Text))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("FreeType/FT_Reflection")]
public class FT_Reflection : UnityBehaviour {

    /// <summary>
    /// Reflection height before scaling; the real limit is Round(ReflectionSize * CameraScale) *
    /// perspective scale at this z. A value of 0 or less makes DoAwake skip setup, so IsValid stays
    /// false.
    /// </summary>
    public float ReflectionSize = 10.0f;
    public float ReflectionOffset = 0.0f;
    public float BeginTransparency = 1.0f;
    /// <summary>
    /// When true, each glyph is reflected at full height and every line is processed.
    /// </summary>
    public bool FullHeight = false;
    public bool UsePersistentColor = false;
    public Color PersistentColor = Color.white;
    
    private FT_Text mParentFT = null;
    private GameObject mReflectionObject = null;
    private Mesh mReflectionMesh = null;
    private MeshRenderer mMeshRenderer = null;
    //v0.y
    private float mMax_v0_y = 0f;
    /// <summary>
    /// These flags turn the first value seen in a rebuild into the start value of the running max
    /// and min. Both are reset in UpdateMesh.
    /// </summary>
    private bool mMax_v0_y_set = false;
    //v2.y
    private float mMin_v2_y = 0f;
    private bool mMin_v2_y_set = false;

    // Caches
    private List<Vector3> mVertices = new List<Vector3>();
    private List<Vector2> mUVs = new List<Vector2>();
    private List<Color> mColors = new List<Color>();
    private List<int> mFace = new List<int>();

    /// <summary>
    /// Decides vertex alpha in MakeMesh: Outline and Shadow give 0, None gives 1.
    /// </summary>
    public enum OPTION
    {
        None,
        Outline,
        Shadow
    }

    protected override void DoAwake()
    {
        mParentFT = gameObject.GetComponent<FT_Text>();

        if (mParentFT == null)
            return;

        if (ReflectionSize <= 0.0f)
            return;

        // Handlers are registered before the child exists; both callbacks rely on the mesh that
        // CreateReflectionObject makes.
        mParentFT.SetUpdateMeshHandler(UpdateMesh, UpdateColor);
        CreateReflectionObject();
    }

    protected override void DoOnEnable()
    {
        if (mReflectionObject != null)
            mReflectionObject.active = true;
    }

    protected override void DoOnDisable()
    {
        if (mReflectionObject != null)
            mReflectionObject.active = false;
    }
    
    protected override void DoOnDestroy()
    {
        // Mesh and child are destroyed only in play mode.
        if (Application.isPlaying)
        {
            if (mReflectionMesh != null)
            {
                Destroy(mReflectionMesh);
                mReflectionMesh = null;
            }
            if (mReflectionObject != null)
            {
                Destroy(mReflectionObject);
                mReflectionObject = null;
            }
        }
    }
    
    public bool IsValid()
    {
        return (mParentFT != null && mReflectionObject != null);
    }
    
    private void CreateReflectionObject()
    {
        mReflectionObject = new GameObject("Reflection");
        
        // Mesh Filter        
        MeshFilter filter = mReflectionObject.AddComponent<MeshFilter>();
        mReflectionMesh = new Mesh();
        filter.mesh = mReflectionMesh;
        
        // Parenting and zero local rotation make the reflection follow the text's transform.
        mReflectionObject.transform.parent = transform;
        mReflectionObject.transform.position = transform.position;
        mReflectionObject.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Rebuilds vertices, UVs and triangles into the cached lists, then writes them to the
    /// reflection mesh in one assignment each.
    /// </summary>
    private void UpdateMesh(List<Vector3> lineWidths, FT_Text.VertexCount vertexCount)
    {
        if (mMeshRenderer == null)
        {
            mMeshRenderer = mReflectionObject.GetComponent<MeshRenderer>();
            if (mMeshRenderer == null)
                mMeshRenderer = mReflectionObject.AddComponent<MeshRenderer>();
        }
        // Shares the text renderer's material so that the reflection samples the same glyph
        // texture.
        mMeshRenderer.sharedMaterial = renderer.sharedMaterial;
        mReflectionMesh.Clear();
        mVertices.Clear();
        mColors.Clear();

        MeshFilter filter = mParentFT.GetComponent<MeshFilter>();
        if (filter == null) return;
        Mesh ftMesh = filter.mesh;
        if (ftMesh == null) return;
        // With no parent vertices the reflection mesh is left cleared and empty.
        if (ftMesh.vertices == null || ftMesh.vertices.Length <= 0) return;
        
        // Init Cached Containers
        mVertices.Clear();
        mUVs.Clear();
        mColors.Clear();
        mFace.Clear();

        //reset
        mMax_v0_y_set = false;
        mMin_v2_y_set = false;

        int currentLineIndex = 0;
        float lineOffset = 0.0f;
        float prev_max_ft_v0_y = 0.0f;

        // Index 0 of currentLineIndex is the bottom line, the one nearest the mirror edge; lines
        // further up add to lineOffset.
        for (int idx = lineWidths.Count - 1; idx >= 0; --idx)
        {
            // Example: with lineWidths z values 40 and 72, the last line spans vertices 40..72 and
            // the first spans 0..40.
            int beginIndex = (idx == 0) ? 0 : (int)lineWidths[idx - 1].z;
            int endIndex = (int)lineWidths[idx].z;
            prev_max_ft_v0_y = MakeMeshPerLine(currentLineIndex, ref ftMesh, ref lineOffset, beginIndex, endIndex, vertexCount, prev_max_ft_v0_y);

            currentLineIndex++;
            if (FullHeight == false)
            {
                // lineOffset is the distance from the bottom line's lowest edge to the top of the
                // lines done so far. Once it reaches the limit, higher lines would have no visible
                // reflection, so they are skipped.
                if (lineOffset >= ((float)Mathf.Round(ReflectionSize * EZCamera.CameraScale)) * EZCamera.GetPerspectiveScale(transform.position.z))
                    break;            
            }
        }

        mReflectionMesh.vertices = mVertices.ToArray();
        mReflectionMesh.triangles = mFace.ToArray();
        mReflectionMesh.uv = mUVs.ToArray();
        // Alpha 1 here; the later color callback from the text passes its own alpha.
        UpdateColor(mParentFT.m_color, 1.0f);
    }

    /// <summary>
    /// Returns this line's highest glyph top, which the next, higher line uses to measure the gap
    /// between the two.
    /// </summary>
    private float MakeMeshPerLine(int lineIndex, ref Mesh ftMesh, ref float lineOffset, int beginFTvertexIndex, int endFTvertexIndex, FT_Text.VertexCount FTvertexCount, float prev_max_ft_v0_y)
    {
        Vector3[] ftVertices = ftMesh.vertices;
        Vector2[] ftUVs = ftMesh.uv;
        Color[] ftColors = ftMesh.colors;

        bool bUseShadow = mParentFT.m_RuntimeLanguageData.m_useShadow;
        bool bUseOutline = mParentFT.m_RuntimeLanguageData.m_useOutline;

        //we must know min_v2_y value first.
        int check_start = beginFTvertexIndex;
        if (bUseShadow) check_start += FTvertexCount.shadow;
        if (bUseOutline) check_start += FTvertexCount.outline;

        // Seeds the bounds from the line's first main-glyph quad, or 0 when that index is past the
        // array. Vertex 0 of a quad is taken as its top edge and vertex 2 as its bottom edge.
        float max_ft_v0_y = check_start > ftVertices.Length - 4 ? 0f : ftVertices[check_start].y;
        float min_ft_v2_y = check_start > ftVertices.Length - 4 ? 0f : ftVertices[check_start + 2].y;
        for (int idx = beginFTvertexIndex; idx < endFTvertexIndex; idx += 4)
        {
            int current_check = 0;
            if (bUseShadow) current_check += FTvertexCount.shadow;
            if (bUseOutline) current_check += FTvertexCount.outline;

            if (idx + current_check >= endFTvertexIndex) break; //End

            Check_V0_Max(idx + current_check, ref ftVertices, ref max_ft_v0_y);
            Check_V2_Min(idx + current_check, ref ftVertices, ref min_ft_v2_y);
        }

        // Adds the gap between this line's bottom and the lower line's top, so lineOffset now
        // measures from the bottom line up to this line's bottom edge.
        if (lineIndex > 0)
            lineOffset += (min_ft_v2_y - prev_max_ft_v0_y);

        int startFaceIndex = mVertices.Count;
        for (int idx = beginFTvertexIndex; idx < endFTvertexIndex; idx += 4)
        {
            int nidx = 0;
            if (mParentFT.m_RuntimeLanguageData.m_useShadow) nidx += FTvertexCount.shadow;
            if (mParentFT.m_RuntimeLanguageData.m_useOutline) nidx += FTvertexCount.outline;

            if (idx + nidx > ftVertices.Length - 4) break;
            MakeMesh(lineIndex, idx + nidx, min_ft_v2_y, lineOffset, ref ftVertices, ref ftUVs, ref ftColors, ref startFaceIndex, OPTION.None);
        }

        // Adds this line's height for the break test in UpdateMesh and for the next line.
        lineOffset += max_ft_v0_y - min_ft_v2_y;
        return max_ft_v0_y;
    }

    private void Check_V0_Max(int idx, ref Vector3[] ftVertices, ref float max_ft_v0_y)
    {
        if (ftVertices[idx].y > max_ft_v0_y)
            max_ft_v0_y = ftVertices[idx].y;
    }

    private void Check_V2_Min(int idx, ref Vector3[] ftVertices, ref float min_ft_v2_y)
    {
        if (ftVertices[idx + 2].y < min_ft_v2_y)
            min_ft_v2_y = ftVertices[idx + 2].y;
    }

    private void MakeMesh(int lineIndex, int vidx, float min_ft_v2_y, float lineOffset, ref Vector3[] ftVertices, ref Vector2[] ftUVs, ref Color[] ftColor, ref int faceIndex, OPTION usingOption)
    {
        // The bottom line uses offset 0. Each glyph whose bottom sits d above the line's lowest
        // edge gets d more; the doubled offset below mirrors it about that edge.
        float currentLineOffset = (lineIndex == 0) ? 0f : lineOffset;
        if (ftVertices[vidx + 2].y > min_ft_v2_y)
        {
            currentLineOffset += (ftVertices[vidx + 2].y - min_ft_v2_y);
        }

        float oriHeight = (ftVertices[vidx].y - ftVertices[vidx + 2].y);
        // Example: limit 10 and a glyph 30 high gives 10; if the glyph already sits 4 below the
        // start, it gives 6. A result of 0 or less skips the glyph.
        float currentHeight = FullHeight ? oriHeight : Mathf.Clamp(oriHeight, 0f, ((float)Mathf.Round(ReflectionSize * EZCamera.CameraScale)) * EZCamera.GetPerspectiveScale(transform.position.z) - currentLineOffset);

        // The V span is scaled by the same ratio as the height, so a shortened reflection shows
        // the glyph's bottom part instead of a squashed whole glyph.
        float yUVOffset = ((ftUVs[vidx].y - ftUVs[vidx + 2].y) / (oriHeight / currentHeight));

        if (currentHeight <= 0) return;

        // Doubling places the reflection as far below the mirror edge as the glyph sits above it;
        // ReflectionOffset, scaled like ReflectionSize, shifts every quad further down.
        float nTargetOffset = currentLineOffset * 2 + ((float)Mathf.Round(ReflectionOffset * EZCamera.CameraScale) * EZCamera.GetPerspectiveScale(transform.position.z));

        //update max_ft_v0_y. (for partial visable
        {
            // Highest reflection top seen in this rebuild.
            float v0_Value = ftVertices[vidx + 2].y - nTargetOffset;

            if (mMax_v0_y_set == false)
            {
                mMax_v0_y = v0_Value;
                mMax_v0_y_set = true;
            }
            else if (v0_Value > mMax_v0_y)
            {
                mMax_v0_y = v0_Value;
            }
        }

        //update min_ft_v2_y. (for partial visable
        {
            // Lowest reflection bottom seen in this rebuild.
            float v2_Value = ftVertices[vidx + 2].y - nTargetOffset - currentHeight;

            if (mMin_v2_y_set == false)
            {
                mMin_v2_y = v2_Value;
                mMin_v2_y_set = true;
            }
            else if (v2_Value < mMin_v2_y)
            {
                mMin_v2_y = v2_Value;
            }
        }

        //modify the ft's vertices
        mVertices.Add(new Vector3(ftVertices[vidx+2].x, ftVertices[vidx+2].y - nTargetOffset, ftVertices[vidx+2].z));
        mVertices.Add(new Vector3(ftVertices[vidx+3].x, ftVertices[vidx+3].y - nTargetOffset, ftVertices[vidx+3].z));
        // The bottom edge is measured from the glyph's bottom Y instead of its top, so clamping
        // shortens the quad from below.
        mVertices.Add(new Vector3(ftVertices[vidx].x, ftVertices[vidx+2].y - nTargetOffset - currentHeight, ftVertices[vidx].z));
        mVertices.Add(new Vector3(ftVertices[vidx+1].x, ftVertices[vidx+3].y - nTargetOffset - currentHeight, ftVertices[vidx+1].z));

        //create new faces
        mFace.Add(faceIndex);
        // Two triangles, 0-1-2 and 1-3-2. faceIndex starts at mVertices.Count for the line, so
        // indices point into the combined list.
        mFace.Add(faceIndex + 1);
        mFace.Add(faceIndex + 2);
        mFace.Add(faceIndex + 1);
        mFace.Add(faceIndex + 3);
        mFace.Add(faceIndex + 2);

        faceIndex += 4;

        //modify the ft's uv
        mUVs.Add(ftUVs[vidx+2]);
        mUVs.Add(ftUVs[vidx+3]);
        // The top edge takes the glyph's bottom UVs and the bottom edge moves toward its top V,
        // which flips the glyph vertically.
        mUVs.Add(new Vector2(ftUVs[vidx].x, ftUVs[vidx+2].y + yUVOffset));
        mUVs.Add(new Vector2(ftUVs[vidx+1].x, ftUVs[vidx+3].y + yUVOffset));

        Color usingColor = UsePersistentColor ? PersistentColor : mParentFT.m_color;

        Color color1 = usingColor;
        // The single call site passes OPTION.None, so these start opaque until UpdateColor
        // overwrites them.
        color1.a = (usingOption == OPTION.Outline || usingOption == OPTION.Shadow) ? 0.0f : 1.0f;
        Color color2 = usingColor;
        color2.a = (usingOption == OPTION.Outline || usingOption == OPTION.Shadow) ? 0.0f : 1.0f;
        Color color3 = usingColor;
        color3.a = (usingOption == OPTION.Outline || usingOption == OPTION.Shadow) ? 0.0f : 1.0f;
        Color color4 = usingColor;
        color4.a = (usingOption == OPTION.Outline || usingOption == OPTION.Shadow) ? 0.0f : 1.0f;

        mColors.Add(color1);
        mColors.Add(color2);
        mColors.Add(color3);
        mColors.Add(color4);
    }

    private void UpdateColor(Color color, float alpha)
    {
        Color usingColor = UsePersistentColor ? PersistentColor : color;

        // Needs mColors to match mVertices one to one; MakeMesh adds four of each per quad.
        for (int i = 0; i < mVertices.Count; i += 4)
        {
            Color color1 = usingColor;
            Color color2 = usingColor;
            color1.a = BeginTransparency * alpha;
            color2.a = 0.0f;

            mColors[i] = color1;
            mColors[i + 1] = color1;
            mColors[i + 2] = color2;
            mColors[i + 3] = color2;
        }

        mReflectionMesh.colors = mColors.ToArray();
    }

    private void DebugCheck(ref Mesh ftMesh, ref List<Vector3> lineWidths)
    {
    }
}
