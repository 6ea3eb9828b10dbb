/*
 * Moves the main camera in one of two ways: lerping toward a target's pose (Fixe), or following
 * the player with input-driven offsets (Follow). Update accumulates the horizontal and falling
 * offsets, and FixedUpdate applies the movement. In Follow mode, movement on each axis is held
 * back while the camera's view rectangle would overlap a box tagged CameraRestriction. Change and
 * Reset, called by components such as CameraTransition, switch the mode, target, offset and pitch.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour {
	public enum CamType {Fixe, Follow};

	[Range(0f,1f)]
	[SerializeField] private float xSpeed;
	[Range(0f,1f)]
	[SerializeField] private float ySpeed;

	/// <summary>
	/// Indexed by (int)data.weightStep, so it needs one entry per weight step, as
	/// character.maxAcceleration does.
	/// </summary>
	[SerializeField] private float[] fixeCameraMaxHeight;

	[SerializeField] private float maxXoffSet;
	[SerializeField] private float xOffsetSpeed;

	[SerializeField] private float maxYoffSet;
	[SerializeField] private float yOffsetSpeed;

	[SerializeField] private CamType camType;
	[SerializeField] private float rotationSpeed;

	[SerializeField] private Transform target;
	[SerializeField] private Vector3 baseOffSet;
	[SerializeField] private float baseRotation;

	private Transform mTransform;

	private Rect currentCameraSize;
	private Rect nextCameraSize;

	private GameObject[] restrictions;

	private BoxCollider[] restrictionsBox;
	private Transform[] restrictionsTransform;

	private Vector3 _rot = Vector3.zero;
	private Vector3 startOffset;
	private float currentXOffset;
	private float currentYOffset;

	private Character character;
	private CharacterController characterController;
	private CharacterData data;

	private float lastGroundedY;

	private bool fromDeath;

	private Transform startTarget;

	public bool cameraMoving = true;

	private Vector3 targetPosition = Vector3.zero;

	void Awake(){
		startTarget = target;

		startOffset = baseOffSet;
		mTransform = transform;
		_rot = new Vector3(baseRotation, 0, 0);

		// Restriction boxes are gathered once here, so objects tagged later are not checked; the
		// three arrays stay parallel by index and each object needs a BoxCollider.
		restrictions = GameObject.FindGameObjectsWithTag("CameraRestriction");

		restrictionsBox = new BoxCollider[restrictions.Length];
		for(int i = 0; i < restrictions.Length; ++i) {
			restrictionsBox[i] = restrictions[i].GetComponent<BoxCollider>();
		}

		restrictionsTransform = new Transform[restrictions.Length];
		for(int i = 0; i < restrictions.Length; ++i) {
			restrictionsTransform[i] = restrictions[i].GetComponent<Transform>();
		}
	}

	void Start(){
		data = FindObjectOfType<CharacterData>();

		character = data.characterMovement;

		characterController = character.gameObject.GetComponent<CharacterController>();


	}

	void Update(){

		if (data.runnerMode){
			return;
		}

		if (character.canMove){
			// Horizontal input slides the X offset, clamped to ±maxXoffSet; input 1, xOffsetSpeed
			// 2 and deltaTime 0.02 add 0.04 per frame.
			currentXOffset = Mathf.Clamp(currentXOffset + Input.GetAxis("Horizontal") * xOffsetSpeed * Time.deltaTime, -maxXoffSet, maxXoffSet);
		}

		// While vertical velocity is at most maxAcceleration·deltaTime (including any fall), the Y
		// offset drifts down toward -maxYoffSet; Follow resets it to 0 when grounded.
		if (characterController.velocity.y <= character.maxAcceleration[(int)data.weightStep] * Time.deltaTime) {
			currentYOffset = Mathf.Clamp(currentYOffset - yOffsetSpeed * Time.deltaTime, -maxYoffSet,0);
		}
	}

	void FixedUpdate (){

		if (!cameraMoving){
			return;
		}

		if (camType == CamType.Fixe){
			Fixed();
		} else {
			Follow();
		}

	}

	void Fixed(){

		// The lerp factors are applied per FixedUpdate rather than scaled by time, and Z uses
		// ySpeed here.
		Vector3 moveTo =  new Vector3(Mathf.Lerp(mTransform.position.x, target.position.x, xSpeed), Mathf.Lerp(mTransform.position.y , target.position.y, ySpeed), Mathf.Lerp(mTransform.position.z, target.position.z, ySpeed));

		mTransform.position = moveTo;

		mTransform.rotation = Quaternion.Slerp(mTransform.rotation, target.rotation, 0.1f);
	}

	void Follow(){

		if (characterController.isGrounded){
			lastGroundedY = target.position.y;
			currentYOffset = 0;
		} 

		targetPosition =  target.position + baseOffSet + Vector3.right * currentXOffset + Vector3.up * currentYOffset;

		// While the target is above its last grounded height but under that height plus the
		// per-weight limit, the camera height is pinned to ground plus baseOffSet.y. With ground
		// 0, limit 2 and offset y 3, a target at 1.5 aims the camera at 3, while one at 2.5
		// follows normally.
		if (target.position.y < lastGroundedY + fixeCameraMaxHeight[(int)data.weightStep]){
			if (target.position.y > lastGroundedY){
				targetPosition.y = lastGroundedY + baseOffSet.y;
			}
		}

		Vector3 currentPosition = mTransform.position;
		Vector3 newPosition = new Vector3(Mathf.Lerp(currentPosition.x, targetPosition.x, xSpeed), Mathf.Lerp(currentPosition.y , targetPosition.y, ySpeed), Mathf.Lerp(currentPosition.z, targetPosition.z, xSpeed));

		nextCameraSize = GetCamSize(newPosition);
		Vector3 moveTo = newPosition;

		currentCameraSize = GetCamSize(mTransform.position);

		// After Reset, fromDeath skips restrictions until the camera is within 1 unit of its
		// unrestricted position.
		moveTo.x = CamIsInRestrictions(true) && !fromDeath ? currentPosition.x : newPosition.x;
		
		moveTo.y = CamIsInRestrictions(false) && !fromDeath? currentPosition.y : newPosition.y;

		mTransform.position = moveTo;

		if (Vector3.Distance(mTransform.position, newPosition) < 1){
			fromDeath = false;
		}

		mTransform.rotation = Quaternion.RotateTowards(mTransform.rotation, Quaternion.Euler(_rot), rotationSpeed);

	}


	bool CamIsInRestrictions(bool x){

		bool result = false;

		// The X test pairs the candidate x with the current y, and the Y test pairs the current x
		// with the candidate y. This lets the camera keep sliding on one axis while blocked on the
		// other.
		Rect a = new Rect(x ? nextCameraSize.x : currentCameraSize.x, x ? currentCameraSize.y :  nextCameraSize.y, nextCameraSize.width, nextCameraSize.height);
		Rect b;

		for(int i = 0; i < restrictions.Length; ++i) {
			
			BoxCollider cube = restrictionsBox[i];
			Transform parent = restrictionsTransform[i];

			// Rect x and y are treated as centres here (PointIsInside uses ± half extents), built
			// from the collider centre offset plus the transform position, without rotation or
			// scale.
			b = new Rect(parent.position.x + cube.center.x, parent.position.y + cube.center.y, cube.size.x, cube.size.y);

			result = RectIsInside(a , b);

			if (result){
				return result;
			}

		}

		return result;
	}

	/// <summary>
	/// Counts as overlapping when any corner of the camera rectangle lies strictly inside the box.
	/// </summary>
	bool RectIsInside(Rect me, Rect other){

		bool result = true;

		result =  PointIsInside(me.position + new Vector2(-me.width/2 , -me.height / 2), other) || 
				  PointIsInside(me.position + new Vector2(+me.width/2 , -me.height / 2), other) ||
				  PointIsInside(me.position + new Vector2(-me.width/2 ,  me.height / 2), other) ||
				  PointIsInside(me.position + new Vector2(+me.width/2 ,  me.height / 2), other);

		return result;
	}

	bool PointIsInside(Vector2 me , Rect other){
		return  me.x > other.x - other.width/2 && me.x < other.x + other.width/2
			    &&
				me.y > other.y - other.height/2 && me.y < other.y + other.height/2;
	}


	/// <summary>
	/// Estimates the area visible on the z = 0 plane from pos, using the camera pitch and vertical
	/// field of view. At z = -10, pitch 0 and FOV 60, the height is 2·10·tan30 ≈ 11.55 and the
	/// width is that times the aspect ratio.
	/// </summary>
	Rect GetCamSize(Vector3 pos){
		float angle = mTransform.rotation.eulerAngles.x * Mathf.Deg2Rad;
		float tanAngle = Mathf.Tan(angle);
		float opposite = -pos.z;

		float yOffset = tanAngle * opposite;
		float depth = opposite / Mathf.Cos(angle);
		
		float height = 2.0f * depth * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float width = height * camera.aspect;
		
		return new Rect(pos.x, pos.y - yOffset, width, height);
		
	}

	/// <summary>
	/// Offset and pitch change only for Follow; a null newTarget keeps the current target.
	/// </summary>
	public void Change(CamType type, Vector3 offset, float rotationX, Transform newTarget){

		camType = type;

		if (type == CamType.Follow){
		    baseOffSet  = offset;
		    _rot = new Vector3(rotationX, 0 , 0);
		}

		if (newTarget != null){
			target = newTarget;
		}
		

	}

	/// <summary>
	/// Returns to Follow with the starting offset, following newTartget and ignoring restrictions
	/// until caught up.
	/// </summary>
	public void Reset(Transform newTartget){
		target = startTarget;

		camType = CamType.Follow;

		target = newTartget;
		fromDeath = true;

		baseOffSet = startOffset;
	}

}
