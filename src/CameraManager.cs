/*
 * Drives a Cinemachine virtual camera between main-menu and in-game framing, and switches its
 * vertical damping between a normal and a "rage" value. The public setters only store target
 * values and write the screen centre; FixedUpdate then eases the live damping and orthographic
 * size toward those targets every physics step. Changing mode also snaps the camera onto the
 * player projection and briefly enables a separate reset camera. Awake must run before any setter,
 * because every setter writes through the framing transposer it caches.
 */
using Cinemachine;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public float NormDampValue = 0.5f;
    public float RageDampValue = 1f;
    public float DampChangeSpeed = 1f;
    public FloatInterval DampHitOffsetInterval;
    public float GameOrthographicSize = 9f;
    public float MainMenuOrthographicSize =  9f;
    public float CameraChangeSizeTime = 0.1f;
    public Vector2 Ratios = new Vector2(1f, 1f);
    public Vector2 GameCameraCenter;
    public Vector2 MainMenuCameraCenter;

    public Vector2 HalfSize;

    public CinemachineVirtualCamera _ResetCamera;

    private CinemachineVirtualCamera _camera;
    private CinemachineFramingTransposer _cameraTransposer;
    private float _cameraOrthographicSize;

    private float _dampValue;

    private float screenCoef = 1f;

    private PlayerProjection _playerProjection;
    


    /// <summary>
    /// Caches the virtual camera and its framing transposer, so this object needs a
    /// CinemachineVirtualCamera with a Framing Transposer body. It also finds the single
    /// PlayerProjection in the scene that ResetCamera later jumps to.
    /// </summary>
    private void Awake()
    {
        _camera = GetComponent<CinemachineVirtualCamera>();
        _cameraTransposer = _camera.GetCinemachineComponent<CinemachineFramingTransposer>();
        _dampValue = NormDampValue;
        _cameraTransposer.m_YDamping = _dampValue;
        _playerProjection = FindObjectOfType<PlayerProjection>();
    }

    // Start is called before the first frame update
    void Start()
    {
    
    }

    /// <summary>
    /// Only the target size is stored here; the visible size changes gradually in FixedUpdate.
    /// Damping goes back to the normal value, so a rage state left over from play does not carry
    /// into the menu.
    /// </summary>
    public void SetCameraMainMenu()
    {
        _cameraOrthographicSize = MainMenuOrthographicSize;
        _cameraTransposer.m_ScreenX = MainMenuCameraCenter.x;
        _cameraTransposer.m_ScreenY = MainMenuCameraCenter.y;

        _dampValue = NormDampValue;

        _cameraTransposer.m_YDamping = _dampValue;

        ResetCamera();
    }

    /// <summary>
    /// Same steps as SetCameraMainMenu, but with the game size and the game screen centre.
    /// </summary>
    public void SetCameraGame()
    {
        _cameraOrthographicSize = GameOrthographicSize;
        _cameraTransposer.m_ScreenX = GameCameraCenter.x;
        _cameraTransposer.m_ScreenY = GameCameraCenter.y;
        _dampValue = NormDampValue;
        _cameraTransposer.m_YDamping = _dampValue;
        ResetCamera();
    }

    /// <summary>
    /// Sets the damping target and also writes it at once, so the change does not wait for the
    /// FixedUpdate blend.
    /// </summary>
    public void SetRageDampValue()
    {
        _dampValue = RageDampValue;
        _cameraTransposer.m_YDamping = _dampValue;
    }

    public void SetNormDampValue()
    {
        _dampValue = NormDampValue;
        _cameraTransposer.m_YDamping = _dampValue;
    }

    /// <summary>
    /// Moves this camera's own transform onto the player projection, so it does not pan across from
    /// where it was.
    /// </summary>
    private void ResetCamera()
    {
        _ResetCamera.enabled = true;
        _camera.gameObject.transform.position = _playerProjection.transform.position;
        // The reset camera stays enabled for one second. Invoke finds FinishResetCamera by name,
        // so renaming that method breaks this without a compile error.
        Invoke("FinishResetCamera", 1f);
    }

    /// <summary>
    /// Called only through Invoke. It turns the reset camera off and this virtual camera on.
    /// </summary>
    private void FinishResetCamera()
    {
        _ResetCamera.enabled = false;
        _camera.enabled = true;
    }

    /// <summary>
    /// Mathf.Lerp clamps t to 0..1. With DampChangeSpeed = 1 the damping reaches its target in one
    /// step. The size moves by CameraChangeSizeTime of the remaining gap each step: from 5 toward 9
    /// with 0.1 it goes 5.4, then 5.76, and so on.
    /// </summary>
    private void FixedUpdate()
    {
        _cameraTransposer.m_YDamping = Mathf.Lerp(_cameraTransposer.m_YDamping, _dampValue, DampChangeSpeed);
        _camera.m_Lens.OrthographicSize = Mathf.Lerp(_camera.m_Lens.OrthographicSize, _cameraOrthographicSize, CameraChangeSizeTime);
    }

    private void Update()
    {
        
    }
  
}
