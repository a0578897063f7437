/// <summary>
/// EZ Camera.
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("EZ GUI/Utility/EZ Camera")]
[System.Serializable]
public class EZCamera : UnityBehaviour
{
    /// <summary>
    /// Orders by descending summed local Z, and on equal Z by descending shared-material instance
    /// ID, so objects at one depth that share a material sit next to each other and Sort gives them
    /// one cloned material.
    /// </summary>
    public class ZComparer: Comparer<GameObject>{
        public ZComparer() {}

        public override int Compare(GameObject x, GameObject y) {
            int compared = GetWorldZ(y.transform).CompareTo(GetWorldZ(x.transform));
            if (compared == 0) {
                return y.renderer.sharedMaterial.GetInstanceID().CompareTo(x.renderer.sharedMaterial.GetInstanceID());
            } else {
                // If DistanceX is not equal to DistanceY, we need to return the result.
                return compared;
            }
        }
    }
    /// <summary>
    /// Ratio from the 640x960 design layout to the real screen, set in Init and read by Rescale and
    /// EZAnchor; it stays 1 until Init runs.
    /// </summary>
    public static float m_CameraScale = 1.0f;
    public static float CameraScale {
        get{
            return m_CameraScale;
        }
    }
    public GameObject m_GUI_Root;
    public bool m_UsePerspective=false;
    public bool m_SeperateIPadAspect=false;
    public static bool UseHalfTexture = false;
    public static ScreenOrientation currentDeviceOrientation = ScreenOrientation.Portrait;
    public static bool IsShiftHalfAPixel {
        get{
            switch(Application.platform){
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.OSXDashboardPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                return false;
            default:
                return true;
            }
        }
    }
    public Vector2 BaseSize = new Vector2(640f, 960f);
    public Vector2 IPadBaseSize = new Vector2(768f, 1024f);
    public static Vector2 StaticBaseSize = new Vector2(640f, 960f);
    private bool m_initialized=false;
    static public bool IsInitialize = false;
    protected override void DoStart ()	 {	
        Init();
    }
    /// <summary>
    /// Runs once per instance and sets the shared statics (scale, VGap, StaticBaseSize,
    /// IsInitialize) before touching the GUI tree, so code reading them after this call sees the
    /// final values.
    /// </summary>
    public void Init(){
        if(m_initialized){
            return;
        }
        Debug.Log("Camera Init:"+Screen.width+"/"+Screen.height + " Ortho:"+(!m_UsePerspective));
        Debug.Log("- PerspectiveScale: "+Screen.width*0.5f*Camera.main.projectionMatrix.m00);

        StaticBaseSize = BaseSize;
        IsInitialize = true;

        m_initialized = true;

        Camera.main.isOrthoGraphic = !m_UsePerspective;

        if(currentDeviceOrientation == ScreenOrientation.LandscapeLeft){
            float a = Mathf.Max(Screen.width, Screen.height);
            float b = Mathf.Min(Screen.width, Screen.height);
            // In landscape the vertical field of view is 30 degrees times short side over long
            // side; a 1136x640 screen gives about 16.9.
            Camera.main.fieldOfView = 30f*(b/a);
        }

        bool iPad = false;
        // The comparison is an exact float equality, so only an aspect equal to
        // IPadBaseSize.x/IPadBaseSize.y takes the iPad path.
        if(m_SeperateIPadAspect && Camera.main.aspect == IPadBaseSize.x/IPadBaseSize.y){
            iPad = true;
            Debug.Log("camera for ipad");
        }

        int width = Screen.width;
        int height = Screen.height;

        // Fits the 640x960 design, turned sideways in landscape, inside the screen by taking the
        // smaller ratio; a 750x1334 portrait screen gives min(1.39, 1.17) = 1.17.
        if(width < height){
            m_CameraScale = Mathf.Min(height/960.0f, width/640.0f);
        }else{
            m_CameraScale = Mathf.Min(height/640.0f, width/960.0f);
        }

        // Half the screen height as orthographic size makes one world unit equal one screen pixel,
        // which the pixel rounding in Rescale and EZAnchor relies on.
        Camera.main.orthographicSize = Screen.height*0.5f;

        if(iPad){
            // Half of the screen height left unused by the scaled base layout, which EZAnchor adds
            // to vertically aligned objects.
            EZAnchor.VGap = Mathf.Round((Screen.height - BaseSize.y*m_CameraScale)*0.5f);
        }

        if(m_GUI_Root!=null){
            m_GUI_Root.active = true;
            // Perspective mode rescales every object, then gathers only objects with a renderer
            // and material for Sort; orthographic mode only rescales.
            if(m_UsePerspective){
                List<GameObject> objs = new List<GameObject>();
                GetAllGUIObject(m_GUI_Root, ref objs, false);
                Rescale(ref objs);
                Debug.Log("rescale : "+m_CameraScale);
                objs = new List<GameObject>();
                GetAllGUIObject(m_GUI_Root, ref objs, true);
                Sort(objs);
            }else{
                Rescale(m_GUI_Root);
                Debug.Log("rescale : "+m_CameraScale);
            }
        }
    }
    public static void Sort(){
        if(Camera.main.isOrthoGraphic){
            return;
        }

        List<GameObject> objs = new List<GameObject>();
        GetAllGUIObject(Camera.main.GetComponent<EZCamera>().m_GUI_Root, ref objs, true);
        Sort(objs);
    }
    /// <summary>
    /// Starts a new render queue value, from 3001, at each change of Z or material along the
    /// ordered list, and gives each run one clone of its material; the queue is written only when
    /// the original was at 3000 or above. A and B at Z 10 with M, C at Z 10 with N, and D at Z 5
    /// with M get 3001, 3001, 3002, 3003.
    /// </summary>
    private static void Sort(List<GameObject> objs){
        objs.Sort(m_ZComparer);
        float preZ = 0;
        int renderQueue=3000;
        int preInstanceID = -1;
        Material preMat = null;
        int materialCount = 0;
        for(int i=0; i<objs.Count; i++){
            GameObject obj = objs [i];
            if(obj.transform.position.z != preZ){
                renderQueue ++;
                preZ = obj.transform.position.z;
                preInstanceID = obj.renderer.sharedMaterial.GetInstanceID();
                preMat = CloneMaterial(obj.renderer.sharedMaterial);
                if(obj.renderer.sharedMaterial.renderQueue >= 3000) {
                    preMat.renderQueue = renderQueue;
                }
                obj.renderer.material = preMat;
                materialCount ++ ;
            }else if(obj.renderer.sharedMaterial.GetInstanceID() != preInstanceID){
                renderQueue ++;
                preInstanceID = obj.renderer.sharedMaterial.GetInstanceID();
                preMat = CloneMaterial(obj.renderer.sharedMaterial);
                if(obj.renderer.sharedMaterial.renderQueue >= 3000) {
                    preMat.renderQueue = renderQueue;
                }
                obj.renderer.material = preMat;
                materialCount ++ ;
            }else{
                obj.renderer.material = preMat;
            }
        }
    }

    public static void Rescale(GameObject obj){
        if(m_CameraScale==1f && Camera.main.isOrthoGraphic){
            return;
        }

        List<GameObject> objs = new List<GameObject>();
        GetAllGUIObject(obj, ref objs, false);

        Rescale(ref objs);
    }

    public static void Rescale(ref List<GameObject> objs){

        if(m_CameraScale==1f && Camera.main.isOrthoGraphic){
            return;
        }

        Vector2 offset = Vector2.zero;
        if(IsShiftHalfAPixel){
            offset.x = -0.5f;
            offset.y = 0.5f;
        }

        for(int i=0; i<objs.Count; i++){
            GameObject obj = objs [i];
            float perspectiveScale = GetPerspectiveScale(obj.transform.position.z);
            // rescale obj position
            Vector3 pos = obj.transform.localPosition;
            // Positions are rounded to whole scaled pixels and then multiplied by the depth
            // factor, so x 100 at scale 1.17 becomes 117 pixels at the object's Z.
            pos.x = Mathf.Round(pos.x*m_CameraScale) * perspectiveScale;
            pos.y = Mathf.Round(pos.y*m_CameraScale) * perspectiveScale;

            obj.transform.localPosition = pos;
            //rescale custom object
            EZCustomObject eZCusstomObj = obj.GetComponent<EZCustomObject>();
            if(eZCusstomObj!=null){
                eZCusstomObj.UpdateScale(m_CameraScale, perspectiveScale);
            }

            // rescale pixelize length
            SpriteRoot sprite = obj.GetComponent<SpriteRoot>();
            if(sprite != null){
                sprite.width = Mathf.Round(sprite.width * m_CameraScale);
                sprite.height = Mathf.Round(sprite.height * m_CameraScale);

                // Border sizes are multiplied by the camera scale only in the Resize modes; the
                // other modes keep their pixel borders apart from the depth factor.
                if(sprite.usePatch9!=Patch9.None){
                    float f = 1.0f; 
                    if(sprite.usePatch9==Patch9.DefaultResize || sprite.usePatch9==Patch9.SeperateUVResize){
                        f = m_CameraScale; 
                    }
                    // Under perspective Default becomes SeperateUV, and DefaultResize becomes
                    // SeperateUVResize in any mode; the UV borders are copied before the pixel
                    // borders are scaled below, so texture sampling keeps the unscaled borders.
                    // With UseHalfTexture, borders of sprites without SimpleSprite are halved
                    // before the copy.
                    if(!UnityEngine.Camera.main.isOrthoGraphic && sprite.usePatch9==Patch9.Default){
                        sprite.usePatch9 = Patch9.SeperateUV;
                        if(UseHalfTexture && sprite.GetComponent<SimpleSprite>()==null) {
                            sprite.rectPatch9.left/=2;
                            sprite.rectPatch9.right/=2;
                            sprite.rectPatch9.top/=2;
                            sprite.rectPatch9.bottom/=2;
                        }
                        sprite.uvRectPatch9 = new Rect9(sprite.rectPatch9);
                    }
                    if(sprite.usePatch9==Patch9.DefaultResize){
                        sprite.usePatch9 = Patch9.SeperateUVResize;
                        if(UseHalfTexture && sprite.GetComponent<SimpleSprite>()==null) {
                            sprite.rectPatch9.left/=2;
                            sprite.rectPatch9.right/=2;
                            sprite.rectPatch9.top/=2;
                            sprite.rectPatch9.bottom/=2;
                        }
                        sprite.uvRectPatch9 = new Rect9(sprite.rectPatch9);
                    }
                    sprite.rectPatch9.left = Mathf.Round(sprite.rectPatch9.left*f)*perspectiveScale;
                    sprite.rectPatch9.right = Mathf.Round(sprite.rectPatch9.right*f)*perspectiveScale;
                    sprite.rectPatch9.top = Mathf.Round(sprite.rectPatch9.top*f)*perspectiveScale;
                    sprite.rectPatch9.bottom = Mathf.Round(sprite.rectPatch9.bottom*f)*perspectiveScale;
                }
                // For anchors whose index mod 3 is 1, and below whose index divided by 3 is 1, an
                // odd size leaves half a pixel; width 101 gives 50.5, so the offset gains 0.5 and
                // the edges land on whole pixels.
                if((int)sprite.anchor%3==1){
                    sprite.offset.x += Mathf.Repeat(sprite.width*0.5f, 1f)*perspectiveScale;
                }
                if((int)sprite.anchor/3==1){
                    sprite.offset.y -= Mathf.Repeat(sprite.height*0.5f, 1f)*perspectiveScale;
                }
                // The offset is scaled and the UVs are updated while width and height are still in
                // pixels; the depth factor is applied to the size only afterwards.
                sprite.offset.x *=  m_CameraScale;
                sprite.offset.y *=  m_CameraScale;
                sprite.UpdateUVs();
                sprite.width *= perspectiveScale;
                sprite.height *= perspectiveScale;
            }

            // rescale custom collider
            BoxCollider boxCollider =  obj.GetComponent<BoxCollider>();
            if(boxCollider!=null){
                Vector3 size = boxCollider.size;
                size.x = Mathf.Round(size.x * CameraScale) * perspectiveScale;
                size.y = Mathf.Round(size.y * CameraScale) * perspectiveScale;
                boxCollider.size = size;
            }
        }
    }
    /// <summary>
    /// Visits depth-first, parent before children; with rendererOnly, an object lacking a renderer
    /// or shared material is left out, but its children are still visited.
    /// </summary>
    public static void GetAllGUIObject(GameObject obj,ref List<GameObject> objs, bool rendererOnly){
        if(!rendererOnly || (obj.renderer!=null && obj.renderer.sharedMaterial!=null)) {
            objs.Add(obj);
        }
        int n = obj.transform.childCount;
        for(int i=0; i<n; i++){
            GetAllGUIObject(obj.transform.GetChild(i).gameObject, ref objs, rendererOnly);
        }
    }
    /// <summary>
    /// One screen pixel's size at distance z: half the screen width times projectionMatrix.m00 is
    /// how many pixels one unit covers at distance 1, and z divided by that gives the size. Returns
    /// 0 without a main camera and 1 in orthographic mode.
    /// </summary>
    static public float GetPerspectiveScale(float z){
        if(Camera.main == null){
            return 0;
        }
        if(Camera.main.isOrthoGraphic){
            return 1;
        }
        return z/(Screen.width*0.5f*Camera.main.projectionMatrix.m00);
    }

    /// <summary>
    /// Sums localPosition.z up the parent chain, ignoring parent rotation and scale, so it matches
    /// world Z only when those are identity.
    /// </summary>
    public static float GetWorldZ(Transform transform){
        if(transform==null){
            return 0;
        }
        return transform.localPosition.z + GetWorldZ(transform.parent);
    }
    static public float GetPerspectiveScale(Transform transform){
        if(Camera.main == null){
            return 0;
        }
        if(Camera.main.isOrthoGraphic){
            return 1;
        }
        return GetWorldZ(transform)/(Screen.width*0.5f*Camera.main.projectionMatrix.m00);
    }
    /// <summary>
    /// Keeps the source's render queue on the new material, so Sort can change the clone's queue
    /// without altering the shared original.
    /// </summary>
    static public Material CloneMaterial(Material mat){
        Material m = new Material(mat);
        m.renderQueue = mat.renderQueue;
        m.CopyPropertiesFromMaterial(mat);
        return m;
    }
    static ZComparer m_ZComparer = new ZComparer();
}
