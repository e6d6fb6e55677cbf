using Assets.Scripts.UI.Common;
using SolleTia.Matching;
using UnityEngine;

public partial class PlayerInputController : MonoBehaviour
{
	private Plane playerMovementPlane;
	private Camera _cam;
	private UnityEngine.Camera camera
	{
		get
		{
			// Camera.main is looked up lazily and cached; it is looked up again when the cached
			// camera has been destroyed.
			if (_cam == null)
			{
				_cam = UnityEngine.Camera.main;
			}
			return _cam;
		}
	}
    // whether to consider mouse input as joystick too
    public static bool considerMouse = false;

    // the normalized move direction, derived from user input
    public Vector3 movementDirection { get; private set; }

    // the normalized shoot direction, derived from user input
    public Vector3 firingDirection { get; private set; }

    // whether to fire (mouse button down)
    public bool isFiring { get; private set; }

	//defines the delta test to see if the player should be actually
	//considered moving or not, associated to isMoving
	public bool isMoving
	{
		get
		{
			return movementDirection.magnitude > 0.001f;
		}
	}

	public bool hasMoveInput
	{
		get
		{
			// Raw axes skip smoothing, so a released key counts as no input at once; any non-zero
			// joystick deflection counts.
			return Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0 || Vector2.Distance(UIController.Instance.MovementJoystick.Direction, Vector2.zero) > float.Epsilon;
		}
	}

	public bool hasFireInput
	{
		get
		{
			// The mouse button counts as fire input only while considerMouse is set.
			return (UIController.Instance.FiringJoystick != null && UIController.Instance.FiringJoystick.Pressed) || (considerMouse && Input.GetMouseButton(0));
		}
	}

	public float cursorPlaneHeight = 0.5f;

	private bool _disableMoveInputOnce = false;
	/// <summary>
	/// While set, movement stays zero until all move input is released; UpdateMovement then clears
	/// the flag.
	/// </summary>
	public bool disableMoveInputOnce
	{
		get { return _disableMoveInputOnce; }
		set { _disableMoveInputOnce = value; }
	}

	private bool _disableFireInputOnce = false;
	public bool hasFireInputDisableOnce
	{
		get
		{
			return _disableFireInputOnce;
		}
	}

	/// <summary>
	/// While set, firing stays off until fire input is released; UpdateFiring then clears the flag.
	/// </summary>
	public void DisableFireInputOnce()
	{
		_disableFireInputOnce = true;
	}

    //check https://robots.thoughtbot.com/infinite-runner-3d-character-control

	public static Vector3 PlaneRayIntersection(Plane plane, Ray ray)
	{
		float dist;
		// The hit flag is ignored; the point at whatever distance Raycast reports is returned even
		// without a hit.
		plane.Raycast(ray, out dist);
		return ray.GetPoint(dist);
	}

	public static Vector3 ScreenPointToWorldPointOnPlane(Vector3 screenPoint, Plane plane, Camera camera)
	{
		// Set up a ray corresponding to the screen position
		Ray ray = camera.ScreenPointToRay(screenPoint);

		// Find out where the ray intersects with the plane
		return PlaneRayIntersection(plane, ray);
	}

	private float lastPlayerInputDate;
	private Coroutine checkAFKStateCoroutine;
	public float afkStateCheckInterval = 2f;
	public float afkStateTimeLimit = 60f;
	private bool enableMovement = true;

	private void EnableMovement(bool enable)
	{
		this.enableMovement = enable;
	}

	// Use this for initialization
	void Start()
	{
        enableMovement = true;
		updateMovementSpace();
		isFiring = false;

		// Starts facing forward, so the directions are non-zero before the first input.
		movementDirection = Vector3.forward;
		firingDirection = Vector3.forward;

		// The plane passes cursorPlaneHeight above the player along its up axis.
		playerMovementPlane = new Plane(transform.up, transform.position + transform.up * cursorPlaneHeight);

		if (SolleTia.Matching.PhotonMatchCtrl.isMatchRoom && !GameState.AnyTutorialState())
		{
			// The AFK timer starts only in match rooms outside tutorials.
			lastPlayerInputDate = Time.time;
		}
	}

	/// <summary>
	/// Only the camera's yaw is used, so pitch never tilts movement; call again after the camera
	/// turns.
	/// </summary>
	public void updateMovementSpace(){
		//get the quaternion transf based on camera rotation
		screenMovementSpace = Quaternion.Euler (0f, camera.transform.eulerAngles.y, 0f);
		//get the forward vector in that space to affect the "forward" vector of our movement
		screenMovementForward =  screenMovementSpace * Vector3.forward;
		//get the right direction
		screenMovementRight  = screenMovementSpace * Vector3.right;
	}

	//Only to update the input system for moving, but it doesn't actually controls the player movement
	//PlayerController will use this info to do the motion
	public void UpdateMovement()
	{
		if (_disableMoveInputOnce)
		{
			if (!hasMoveInput)
			{
				_disableMoveInputOnce = false;
				// Clears smoothed axis values, so GetAxis does not ramp from the old press once
				// suppression ends.
				Input.ResetInputAxes();
			}
			movementDirection = Vector3.zero;
			return;
		}

		if (!enableMovement)
		{
			movementDirection = Vector3.zero;
			return;
		}
		Vector2 motionJoystick = UIController.Instance.MovementJoystick.Direction;

		float wasdH = Input.GetAxis("Horizontal");
		float wasdV = Input.GetAxis("Vertical");
		// A non-zero keyboard axis replaces that joystick axis only; the other axis keeps the
		// joystick value.
		if (wasdH != 0)
			motionJoystick.x = wasdH;
		if (wasdV != 0)
			motionJoystick.y = wasdV;

		//get the final result of movement angles on up, down, left, right based on camera
		Vector3 rawMovementDirection = motionJoystick.x * screenMovementRight + motionJoystick.y * screenMovementForward;
		// Flattened before normalizing, so diagonal input still gives unit length; zero input
		// stays zero.
		rawMovementDirection.y = 0;

		//set the movement direction that was the current input diff state to the direction captured
		//also normalize it just in case the controller is some awesome PS4 one that is giving us -1.7, user can't cheat
		//this can be used for AI motion desire (it affects only the desire to move)
		rawMovementDirection.Normalize();
		movementDirection = rawMovementDirection;
	}

	//Only to update the input system for firing, but it doesn't actually controls the firing
	//PlayerController will use this info to do the firing
	public void UpdateFiring()
	{
		if (_disableFireInputOnce)
		{
			if (!hasFireInput)
			{
				_disableFireInputOnce = false;
			}
			firingDirection = Vector3.zero;
			isFiring = false;
			return;
		}
		// get controller input and cache it
		bool isFireInputPressed = false;
		Vector2 firingJoystick = Vector2.zero;
		if (UIController.Instance.FiringJoystick != null)
		{
			isFireInputPressed = UIController.Instance.FiringJoystick.Pressed;
			firingJoystick = UIController.Instance.FiringJoystick.Direction;
			// Normalized, so the firing direction does not depend on how far the stick is pushed.
			firingJoystick.Normalize();
		}

		Vector3 rawFiringDirection = firingJoystick.x * screenMovementRight + firingJoystick.y * screenMovementForward;

		if ((considerMouse && Input.GetMouseButton(0)))
		{
			isFireInputPressed = true;
            // The plane is refreshed on every mouse fire so it follows the player's current
            // position.
            playerMovementPlane.normal = transform.up;
            playerMovementPlane.distance = -transform.position.y + cursorPlaneHeight;
            Vector3 targetPoint = ScreenPointToWorldPointOnPlane(Input.mousePosition, playerMovementPlane, camera);
            Vector3 firingVectorMouse = targetPoint - transform.position;
            rawFiringDirection = firingVectorMouse;
		}

        // The mouse target may lie above or below the player; flattening keeps firing horizontal.
        rawFiringDirection.y = 0;
        rawFiringDirection.Normalize();
        firingDirection = rawFiringDirection;
        isFiring = isFireInputPressed;
    }

    void Update()
    {
        // Any movement or firing resets the AFK timer.
        if (isMoving || isFiring) { lastPlayerInputDate = Time.time; }
    }

    private void OnDestroy()
	{
		if (checkAFKStateCoroutine != null)
		{
			StopCoroutine (checkAFKStateCoroutine);
			checkAFKStateCoroutine = null;
		}
	}



}
