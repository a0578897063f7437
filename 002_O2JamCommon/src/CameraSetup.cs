using UnityEngine;

/// <summary>
/// Sets up the main camera for phone or tablet layouts, unless a PB_Display2D display is already
/// initialised, in which case its GUI camera is switched off.
/// </summary>
public class CameraSetup : UnityBehaviour
{
    public Camera GUICamera;

    public Vector2 BaseSize = new Vector2(640, 960);
    public Vector2 IPadBaseSize = new Vector2(1024, 768);

    /// <summary>
    /// 카메라 투영 방식이  Perspective 방식 인가 여부를 정한다
    /// true : Perspective, false : Ortho
    /// </summary>
    public bool m_UsePerspective = false;

    /// <summary>
    /// iPad용 Aspect 기반 별도 구성 리소스를 사용하는 여부를 정한다
    /// Retina 리소스와 iPad 리소스를 별도로 구성할 경우 true 로 설정 해준다
    /// </summary>
    public bool m_SeperateIPadAspect = false;


    protected override void DoAwake()
    {
        if (PB_Display2D.DisplayInit)
        {
            Debug.Log("== Detecting PB_Display2D - this camera has been disabled!");
            GUICamera.gameObject.SetActiveRecursively(false);
            return;
        }

        // Offsets the camera by half a unit in x and y before projection is configured.
        transform.position = new Vector3(0.5f, -0.5f, 0f); // iOS 반문제 해결하기 위해
        SetupCamera();
    }

    protected override void DoStart()
    {
        if (PB_Display2D.DisplayInit) return; // 사용하지 않습니다.
    }

    /// <summary>
    /// 카메라를 세팅합니다.
    /// </summary>
    private void SetupCamera()
    {
        Debug.Log("SetupCamera : " + Screen.width + '/' + Screen.height + " isOrtho:" + !m_UsePerspective);

        // Orthographic when m_UsePerspective is false, perspective otherwise.
        Camera.main.isOrthoGraphic = !m_UsePerspective;

        bool bIPadGUI = false;
        // The exact float comparison only matches when the aspect equals 1024/768 (about 1.333),
        // so any other ratio falls back to the retina layout.
        if (m_SeperateIPadAspect == true && Camera.main.aspect == IPadBaseSize.x / IPadBaseSize.y)
        {
            bIPadGUI = true;

            Debug.Log("CameraSetup : camera for ipad");
        }
        else
        {
            Debug.Log("CameraSetup : camera for retina");
        }


        // ortho일 때 카메라 셋업 처리
        if (m_UsePerspective == false)
        {
            // Half the screen height makes one world unit equal one pixel, e.g. 960 pixels high
            // gives a size of 480.
            Camera.main.orthographicSize = Screen.height * 0.5f;
        }
        // Perspective 일 때 카메라 셋업 처리
        else
        {
            // Camera사이즈 일반화 처리.
            float cameraScale = Camera.main.projectionMatrix.m00 * 2f;

            // m00 of the projection matrix is scaled by two and applied to x and y only, so z
            // stays unchanged.
            Vector3 localPos = Camera.main.transform.localPosition;
            localPos.x *= cameraScale;
            localPos.y *= cameraScale;
            Camera.main.transform.localPosition = localPos;
        }

        if (bIPadGUI)
        {
            // Centres the BaseSize layout vertically: the leftover height is split in half and
            // rounded to whole pixels.
            EZAnchor.VGap = Mathf.Round((Screen.height - BaseSize.y * EZCamera.CameraScale) * 0.5f);
        }
    }
}
