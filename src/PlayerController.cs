using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlayerController : MonoBehaviour {

	public bool isInTestMode;
	public SoundManager soundManager;
	public int lifesCount = 1;
	public float currentSpeed = 3f;
	private float minSpeed = 3f;
	private float accelerationZ = 1f;
	public float brakeDeccelerationZ = -3f;
	private float fenceDeccelerationZ = -1f;
	private float deceleration = -0.5f; 
	public float maxSpeed = 32f;
	public ParticleSystem explosionEffect;
	TrailRenderer leftSkid;
	TrailRenderer rightSkid;

	public enum State {ACCELERATING, BRAKING, NORMAL, PAUSED, DESTROYED};
	private State state;
	private Quaternion leanLeftPosition = Quaternion.Euler(new Vector3(-0.1f, 2, -5));
	private Quaternion leanRightPosition = Quaternion.Euler(new Vector3(0.0f, 0, 5));
	private Quaternion leanOnBrake = Quaternion.Euler(new Vector3(2, 0, 0));
	private Quaternion leanOnAcceleration = Quaternion.Euler(new Vector3(-2, 0, 0));
	private bool steeringByTiltingPhone = true;

	public GameController gameController;
	private Transform leftPoint;
	private Transform rightPoint;
	public Transform lights;

	public float roadLeftX;
	public float roadRightX;

	public float currentDistance;
	public float currentBonus;

	public CameraTrack cameraTrack;
	private Vector3 initPosition;
	private float xAxis = 0;
	private float minAccelerometerX;
	private float maxAccelerometerX;
	private float xSmoothSpeed;
	private bool touchingFence;
	private bool isBraking;
	private float xRotation = 0.0f;
	private float yRotation = 0.0f;
	private float zRotation = 0.0f;
	private Quaternion initialRotation;
	private int vertical;
	public int[] gearRatio;





	void Awake() {
		initPosition = this.transform.position;
		initialRotation = transform.rotation;
		minAccelerometerX = -0.3f;
		maxAccelerometerX = 0.3f;
		xSmoothSpeed = 5.0f;
		state = State.NORMAL; //We shouldn't carry over state from last cycle in new cycle, looks like there was some strange bugs when doing that...
		leftPoint = transform.FindChild("left");
		rightPoint = transform.FindChild("right");
		lights = transform.FindChild("lights");
		leftSkid = this.transform.FindChild("skid_left").GetComponent<TrailRenderer>();
		rightSkid = this.transform.FindChild("skid_right").GetComponent<TrailRenderer>();
		touchingFence = false;
		isBraking = false;
		cameraTrack = FindObjectOfType<CameraTrack>();
		steeringByTiltingPhone = PrefsHelper.GetSteeringType() == PrefsHelper.SteeringType.TILT;
	}

	void Start() {
		leftSkid.enabled = false;
		rightSkid.enabled = false;
	}

	void LateUpdate () {
		
		float xAxis = steeringByTiltingPhone ? Input.acceleration.x : 0.0f;
		xAxis *= 0.2f;
		// Tilt is scaled by 0.2, clamped to ±0.3 and eased in; e.g. tilt 1.0 becomes 0.2, and at
		// 60 fps each frame moves about 8% of the way there.
		this.xAxis = Mathf.Lerp(this.xAxis, Mathf.Clamp(xAxis, minAccelerometerX, maxAccelerometerX), xSmoothSpeed * Time.deltaTime);
	}
	
	// Update is called once per frame; this happens every graphic frame
	void Update () {

		// After destruction the camera, already unparented, keeps moving forward at the last speed
		// while the car stays put.
		if (state == State.DESTROYED) {
			this.audio.Stop();
			cameraTrack.currentSpeed = this.currentSpeed;
			cameraTrack.transform.Translate(0,currentSpeed * Time.deltaTime,0);

			return;
		}

		if (state == State.PAUSED) {
			return;
		}

		UpdatePosition();
		CheckCloseOvertake();
		UpdateWheels();
		UpdateEngineSound();

		UpdateLights();
		


		//Logic for moving the player forward in the Y axis (farther into the path)
		//should be independent of anything else
		this.transform.Translate(0,currentSpeed * Time.deltaTime,0);

	}

	//This takes place every physics frame; use this for statistical stuff that
	//should depend on physics time rather than graphics time
	void FixedUpdate() {
		currentDistance += (currentSpeed * Time.deltaTime)*.001f;
	}

	private void HandleTouchInput() {
		if (Input.touchCount > 0) {
			Touch curTouch = Input.touches[0];

			// A touch exactly on the middle pixel counts as neither brake nor gas.
			if (curTouch.position.x < Screen.width / 2) {
				state = State.BRAKING;
			} else if (curTouch.position.x > Screen.width / 2) {
				state = State.ACCELERATING;
			} else {
				state = State.NORMAL;
			}
		} else {
			state = State.NORMAL;
		}

	}

	private void UpdatePosition() {
		Vector2 position = this.transform.position;
		if (steeringByTiltingPhone)
			HandleTouchInput();
		else
			detectTouchInput();

		//AAAAAAAAND for testing purposes, we'll allow for input from the arrow keys

		if (isInTestMode) { //If this flag is set, we'll allow for keyboard input)
			// Keyboard input runs after touch handling, so in test mode it overrides the touch
			// state.
			detectKeyInput();

		}

		


		// xAxis is added to x once per frame, so the sideways step depends on frame rate, not on
		// time.
		position.x += xAxis;

		if (state == State.ACCELERATING) 
		{
			vertical = 1;
			speedUp();
		} else if (state == State.BRAKING ) 
		{
			vertical = -1;
			slowDown();
		} else 
		{
			vertical = 0;
			speedNormalize();
		}
		
		// Clamp to the road edges; the fence sound plays only on the first frame of contact, not
		// every frame while sliding.
		if (position.x <= roadLeftX) {
			position.x = roadLeftX;
			if (!touchingFence){
				soundManager.playFenceHit();
			}
			touchingFence = true;
		} else if (position.x >= roadRightX) {
			position.x = roadRightX;
			if(! touchingFence) {
				soundManager.playFenceHit();
			}
			touchingFence = true;
		} else {
			touchingFence = false;
		}

		// The fence slowdown adds to the normal, brake or gas change already applied this frame.
		if (touchingFence) {
			fenceSlowDown();
		}

		this.transform.position = position;
	}


	private void UpdateLights() {
		//This manages the lights (in case player brakes)
		if (state == State.BRAKING) {
			if (!lights.gameObject.activeSelf)
			{
				lights.gameObject.SetActive(true);
			}
		} else {
			if (lights.gameObject.activeSelf) {
				lights.gameObject.SetActive(false);
			}
		}
	}

	private void UpdateWheels() {
		// Skid marks and sound need both braking and a speed above 6; the sound plays only when
		// the trails turn on.
		if (this.currentSpeed > 6.0f && state == State.BRAKING) {
			if (!leftSkid.enabled) {
				soundManager.playTireSkid();
			}
			leftSkid.enabled = true;
			rightSkid.enabled = true;
		} else {
			leftSkid.enabled = false;
			rightSkid.enabled = false;
		}
	}

	private void CheckCloseOvertake() {
		// A side ray of length 1 counts a close overtake only within 0.1; the flag stops the same
		// enemy scoring twice.
		RaycastHit2D newHit = Physics2D.Raycast(leftPoint.position, new Vector2(-1, 0), 1);
		if (newHit.collider != null){
			if(newHit.distance < 0.1f) {
				EnemyController myController = newHit.transform.gameObject.GetComponent<EnemyController>();

				// Returning here also skips the right-side check for this frame.
				if (myController.isCloseOvertaken)
					return;

				myController.isCloseOvertaken = true;

				gameController.CloseOvertakeDone(currentSpeed);
			}
		}

		newHit = Physics2D.Raycast(rightPoint.position, new Vector2(1, 0), 1);
		if (newHit.collider != null) {
			if(newHit.distance < 0.1f) {
				EnemyController myController = newHit.transform.gameObject.GetComponent<EnemyController>();

				if (myController.isCloseOvertaken)
					return;
				myController.isCloseOvertaken = true;
				gameController.CloseOvertakeDone(currentSpeed);
			}
		}

	}

	private void detectKeyInput() {
		if (Input.GetKey(KeyCode.UpArrow)) 
		{
			state = State.ACCELERATING;
		} 
		else if (Input.GetKey(KeyCode.DownArrow)) 
		{
			state = State.BRAKING;
		} 
		else 
		{
			state = State.NORMAL;
		}

		if (Input.GetKey(KeyCode.RightArrow)) 
		{
			xAxis += 0.01f;
		}

		if (Input.GetKey(KeyCode.LeftArrow)) 
		{
			xAxis += -0.01f;
		}
	}

	private void detectTouchInput() {
		if(gameController.gasPressed) 
		{
			state = State.ACCELERATING;
		} 
		else if(gameController.brakePressed) 
		{
			state = State.BRAKING;
		} 
		else 
		{
			state = State.NORMAL;
		}

		if (gameController.rightCtrlDown) 
		{
			xAxis += 0.01f;
		}
		
		if (gameController.leftCtrlDown) 
		{
			xAxis += -0.01f;
		}
	}

	//"Normalize speed" means return to the medium speed if the the player doesn't accelerate or decelerate
	private void speedNormalize() {


		// Below minSpeed + 1 (4) coasting keeps the speed; above it the car slows by 0.5 per
		// second, never under minSpeed.
		if(currentSpeed < (minSpeed + 1))
			return;

		currentSpeed = Mathf.Clamp (currentSpeed + deceleration * Time.deltaTime, minSpeed, maxSpeed);
		isBraking = false;

	}

	//Speed up with respect to time
	private void speedUp() {
		currentSpeed = Mathf.Clamp (currentSpeed + accelerationZ * Time.deltaTime, minSpeed, maxSpeed);
		isBraking = false;
	}

	//Slow down with respect to time
	private void slowDown() {
		currentSpeed = Mathf.Clamp (currentSpeed + brakeDeccelerationZ * Time.deltaTime, minSpeed, maxSpeed);
		isBraking = true;
	}

	//Slow down because of fence slightly (remember, we can't change last frame's speed because that led to fence sliding)
	private void fenceSlowDown() {
		currentSpeed = Mathf.Clamp (currentSpeed + fenceDeccelerationZ * Time.deltaTime, minSpeed, maxSpeed);
	}

	void OnTriggerEnter2D(Collider2D other) { //This event handler is called for whatever collides with your car.
		if (other.tag == "enemy") { //If the object you've collided with is an automobile, process the ill-fated event.
			EnemyController controller = other.transform.GetComponent<EnemyController>();

			soundManager.playCrash ();
			// Thieves are always destroyed for a bonus; other cars cost a life while any remain,
			// and with none left the player is destroyed.
			if (controller.isThief) {
				ParticleSystem ps = InstantiateExplosion(explosionEffect, controller.transform.position);
				ps.Play();
				controller.Destroy();
				gameController.ThiefBusted ();

			} else if (lifesCount > 0) {

				ParticleSystem ps = InstantiateExplosion(explosionEffect, controller.transform.position);
				ps.Play();
				controller.Destroy ();
				lifesCount--;
				gameController.LifeLostMessage ();
				// After a lost life the speed drops back to the minimum.
				currentSpeed = minSpeed;
			} else {


				this.cameraTrack.transform.parent = null;
				this.state = State.DESTROYED;
				ParticleSystem ps = InstantiateExplosion(explosionEffect, this.transform.position);
				ps.Play();
				gameController.OnPlayerDestroyed ();
			}
		}
	} //end OnTriggerEnter2D

	private void UpdateEngineSound() {

		int i;
		// i becomes the first gear whose limit is above the current speed, else the last gear.
		for (i = 0; i < gearRatio.Length - 1; i++) {
			if(gearRatio[i] > currentSpeed ) {
				break;
			}
		}

		float previousGear;
		float currentGear;
		if (i == 0) { 
			previousGear = 0; 
			currentGear = gearRatio[i];
		} else { 
			previousGear = gearRatio[i-1];
			currentGear = gearRatio[i];
		}

		// Pitch runs from 1 to 2 inside each gear band; e.g. bands {10,20} at speed 15 give
		// (15-10)/(20-10)+1 = 1.5. At or above the last limit the top band goes on, with pitch
		// 2 and over.
		float pitch = ((currentSpeed - previousGear) / (currentGear - previousGear)) + 1;

		this.audio.pitch = pitch; 


	}

	/// <summary>
	/// This puts the state and position back but leaves speed, lives, distance and rotation as they
	/// are.
	/// </summary>
	public void Reset() {
		state = State.NORMAL;
		this.transform.position = initPosition;
	}

	public void Pause() {
		audio.Stop ();
		state = State.PAUSED;
	}

	public void Resume() {
		audio.Play ();
		state = State.NORMAL;
	}

	public ParticleSystem InstantiateExplosion(ParticleSystem prefab, Vector3 position) {
		// The explosion's z is fixed to 0.5, and the particles go on the "particles" sorting
		// layer.
		position.z = 0.5f;
		ParticleSystem ps = Instantiate(prefab, position, Quaternion.identity) as ParticleSystem;
		ps.renderer.sortingLayerName = "particles";
		// The instance removes itself once its start lifetime has passed.
		Destroy(ps.gameObject, ps.startLifetime);
		return ps;
	}
}
