/*
 * Handles in-game camera input. A game-layer touch flag, raised by NGUI presses or by
 * TouchGameLayer, lets Update run tactical drag, where a touch pans the camera across the ground
 * plane, and the plus and minus keys step zoom within the camera settings. Static entry points go
 * through the instance stored in Awake, so they need that Awake to have run. Tower buttons from
 * GUIButtonMng set and clear the selected tower id.
 */
using Assets.Scripts.UI.Common;
using Core;
using Core.Shared;
using Core.Shared.GameLogic.Aspects.Visual;
using UnityEngine;

public partial class TouchCtrl : MonoBehaviour
{
 // Unity Level Datas.
 public float doubleTapDelay = 0.1f;
 public bool moveByDouble = false;
 
 float lastTapTime = -1;
 Camera _cam;
 TouchCtrlSub lastSub;
 public static bool hasTouch = false;
 protected static TouchCtrl This = null;

 Vector3 camPosOnGround;
 Vector3 camPosWhenDragStarted;

 int towerSelected = -1;
 bool hasGameLayerTouch;
 bool hadGameLayerTouch;

 private void Awake()
 {
  This = this;
  _cam = Camera.main;
 }

 /// <summary>
 /// Button id 11 is ignored on both press and release, so it never changes the selection.
 /// </summary>
 public void OnBtnPressed(int id)
 {
  if (id == 11)
  {
   return;
  }

  towerSelected = id;
 }

 public void OnBtnReleased(int id, bool inside)
 {
  if (id == 11)
  {
   return;
  }

  towerSelected = -1;
 }

 private void Start()
 {
  GUIButtonMng.onButtonPressed += OnBtnPressed;
  GUIButtonMng.onButtonReleased += OnBtnReleased;

  Input.simulateMouseWithTouches = true;
 }

 void OnPress(bool isDown)//on press event sended from NGUI for any gameobject with UIEventListener if he has PressDown event
 {
  NGUITouchedGameLayer(isDown);
 }

 /// <summary>
 /// The Raycast result is ignored; a ray parallel to the plane gets distance zero and returns its
 /// own origin.
 /// </summary>
 static public Vector3 PlaneRayIntersection(Plane plane, Ray ray)
 {
  float dist;
  plane.Raycast(ray, out dist);
  return ray.GetPoint(dist);
 }

 public static void StartTacticCamera()
 {
  This.StartTactics();
 }

 public static void EndTacticCamera()
 {
  This.EndTactics();
 }

 /// <summary>
 /// Records the camera position and the ground point under the pointer as the drag anchor that
 /// UpdateTacticMode pans against.
 /// </summary>
 void StartTactics()
 {
  if (!CameraVisualAspect.TacticModeAvailable)
    return;

  CameraVisualAspect.IsInTacticsMode = true;

  this.camPosWhenDragStarted = _cam.transform.position;
  var plane = new Plane(Vector3.up, Vector3.zero);
  this.camPosOnGround = PlaneRayIntersection(plane, _cam.ScreenPointToRay(Input.mousePosition));
 }

 void EndTactics()
 {
  if (!CameraVisualAspect.PlayerModeAvaileable)
    return;

  CameraVisualAspect.IsInTacticsMode = false;
 }

 void NGUITouchedGameLayer(bool isDown)
 {
  hasGameLayerTouch = isDown;
 }

 public static void TouchGameLayer(bool isDown)
 {
  This.hasGameLayerTouch = isDown;

  if (isDown)
  {
   This.CheckCameraInputDown();
  }
 }

 void CheckCameraInputDown()
 {
  //for tactical camera, for mouse action by default

  if (DidCameraInputDown())
  {
   StartTactics();
  }
 }

 void UpdateTacticMode()
 {
  //for tactical camera, for mouse action by default
  CheckCameraInputDown();

  if (hasGameLayerTouch && CameraVisualAspect.IsInTacticsMode)
  {
   if (DidCameraInput())
   {
    // Casting from the drag-start position keeps the ground point under the finger comparable to
    // the anchor. The camera is offset by how far that point moved, so with anchor (10,0,5) and
    // current (12,0,5) it moves 2 units in -x. The transform is then restored, leaving the real
    // move to CameraVisualAspect.
    var plane = new Plane(Vector3.up, Vector3.zero);

    // First: use the current camera to ray with current mouse postion.
    var oldcampos = _cam.transform.position;
    _cam.transform.position = camPosWhenDragStarted;
    var currentPos = PlayerInputController.PlaneRayIntersection(plane, _cam.ScreenPointToRay(GetCameraInputPosition()));
    _cam.transform.position = camPosWhenDragStarted - (currentPos - camPosOnGround);
    
    if (CameraVisualAspect.Instance != null)
    {
       CameraVisualAspect.Instance.MoveCameraTo(_cam.transform.position);
    }
    _cam.transform.position = oldcampos;
   }
  }
 }

 void Update()
 {
  if (hasGameLayerTouch)
  {
   UpdateTacticMode();
  }

  if (UIController.Instance == null)
  {
   return;
  }

  // Each press steps orthographic size and field of view by one together, each clamped to its own
  // limit, so whichever projection is active zooms.
  if (Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Plus))
  {
   _cam.orthographicSize++;
   if (_cam.orthographicSize > CameraVisualAspect.Instance.CameraSettings.MaxSize)
   {
    _cam.orthographicSize = CameraVisualAspect.Instance.CameraSettings.MaxSize;
   }
   _cam.fieldOfView += 1;
   if (_cam.fieldOfView > CameraVisualAspect.Instance.CameraSettings.MaxFov)
   {
    _cam.fieldOfView = CameraVisualAspect.Instance.CameraSettings.MaxFov;
   }
  }

  if (Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Minus))
  {
   _cam.orthographicSize--;
   if (_cam.orthographicSize < CameraVisualAspect.Instance.CameraSettings.MinSize)
   {
    _cam.orthographicSize = CameraVisualAspect.Instance.CameraSettings.MinSize;
   }
   _cam.fieldOfView -= 1;
   if (_cam.fieldOfView < CameraVisualAspect.Instance.CameraSettings.MinFov)
   {
    _cam.fieldOfView = CameraVisualAspect.Instance.CameraSettings.MinFov;
   }
  }
  PlayerInputController.considerMouse = false;
 }

 /// <summary>
 /// With doubleTapDelay 0.1, presses at 1.00 and 1.08 make a double tap. A second press after the
 /// delay, or holding past it, gives a single tap, and releasing then waiting past the delay
 /// discards the pending tap.
 /// </summary>
 void UpdateCharInput()
 {
  var ray = _cam.ScreenPointToRay(Input.mousePosition);
  var hit = new RaycastHit();
  if (Physics.Raycast(ray, out hit))
  {
   hasTouch = true;
   lastTouchWorldPos = hit.point;
  }
  else
  {
   hasTouch = false;
  }

  if (Input.GetMouseButtonDown(0))
  {
   if (lastTapTime < 0f)
   {
    lastTapTime = Time.time;
   }
   else
   {
    float delta = Time.time - lastTapTime;
    if (delta <= doubleTapDelay)
    {
     OnDoubleTouch();
    }
    else
    {
     OnSingleTouch();
    }
    lastTapTime = -1f;
   }
  }

  if (Input.GetMouseButton(0) && lastTapTime >= 0f)
  {
   float delta = Time.time - lastTapTime;
   if (delta > doubleTapDelay)
   {
    OnSingleTouch();
    lastTapTime = -1f;
   }
  }
  else if (lastTapTime >= 0)
  {
   float delta = Time.time - lastTapTime;
   if (delta > doubleTapDelay)
   {
    lastTapTime = -1f;
   }
  }

  if (Input.GetMouseButtonUp(0))
  {
   if (lastSub != null)
   {
    lastSub.OnTouchEnd();
    lastSub = null;
   }
  }
 }

 void OnSingleTouch()
 {
 }

 void OnDoubleTouch()
 {
 }

 /// <summary>
 /// Only the first touch counts, so mouse clicks neither start nor drive tactical drag.
 /// </summary>
 public bool DidCameraInputDown()
 {
  return (Input.touchCount > 0) &&
         (Input.GetTouch(0).phase == TouchPhase.Began);
 }

 public bool DidCameraInput()
 {
  return (Input.touchCount > 0);
 }

 public Vector2 GetCameraInputPosition()
 {
  return Input.GetTouch(0).position;
 }
}
