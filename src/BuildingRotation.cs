/*
 * Turns RotatePivot about its y axis from drag input, but only while ControladorGeral reports the
 * player alive, not won and not in the rate menu, and PauseMenuManager has MenuSelected equal to
 * 3. In the editor, OnMouseDown and OnMouseUp switch _isRotating and mouse movement drives the
 * turn. On a device, the first touch does the same job through its Began and Ended phases. Both
 * references are found by tag in Start, so those tagged objects must exist when the scene starts.
 */
using UnityEngine;

public class BuildingRotation : MonoBehaviour
{
    [SerializeField]
    public int _sensitivity = 18;

    private Vector3 _rotation = Vector3.zero;

    private bool CanMove;
    public Transform RotatePivot;
    Vector3 deltaY;
    ControladorGeral ControladorG;

    private Vector3 _mouseReference;
    private Vector3 _mouseOffset;
    private bool _isRotating;
    PauseMenuManager PauseM;

    // Start is called before the first frame update
    void Start()
    {
        PauseM = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<PauseMenuManager>();
        ControladorG = GameObject.FindGameObjectWithTag("ControladorGeral").GetComponent<ControladorGeral>();
    }

    // Update is called once per frame
    void Update()
    {
       
        if (ControladorG.PlayerIsAlive && !ControladorG.HasWon && PauseM.MenuSelected == 3 && !ControladorG.IsInRateMenu) 
        {
            if (Application.isEditor && _isRotating)
            {
                _mouseOffset = Input.mousePosition - _mouseReference;

                // Horizontal and vertical drags are added together, so moving right or up turns
                // the same way. For example, dx 2 and dy 1 at sensitivity 18 give y = -54; scaled
                // by a 0.02 fixed step, that is about -1.08 degrees this frame.
                _rotation.y = -(_mouseOffset.x + _mouseOffset.y) * _sensitivity;

                RotatePivot.Rotate(_rotation * Time.fixedDeltaTime);

                _mouseReference = Input.mousePosition;

                // Returning here keeps editor drags from also running the touch branch in the same
                // frame.
                return;
            }

            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                // Moved and Stationary phases leave _isRotating unchanged, so a held touch keeps
                // rotating until it ends.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        _isRotating = true;
                        _mouseReference2 = touch.position;
                        break;
                    case TouchPhase.Ended:
                        _isRotating = false;
                        break;
                }

                if (_isRotating)
                {
                    // The Vector2 difference converts to a Vector3 with z set to 0.
                    _mouseOffset = touch.position - _mouseReference2;

                    _rotation.y = -(_mouseOffset.x + _mouseOffset.y) * _sensitivity;

                    RotatePivot.Rotate(_rotation * Time.fixedDeltaTime);

                    _mouseReference2 = touch.position;
                }
            }
        }
        
    }

    /// <summary>
    /// Touches report Vector2 positions, so the touch path keeps its own reference apart from the
    /// editor's Vector3 one.
    /// </summary>
    Vector2 _mouseReference2;
    /// <summary>
    /// Unity calls this only when the pointer presses on this object's collider.
    /// </summary>
    void OnMouseDown()
    {
        if (Application.isEditor)
        {
            _isRotating = true;

            _mouseReference = Input.mousePosition;
        }
    }

    void OnMouseUp()
    {
        if (Application.isEditor)
        {
            _isRotating = false;
        }
    }
}
