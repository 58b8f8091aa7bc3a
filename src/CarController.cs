/*
 * Drives a wheeled vehicle from on-screen pads. Each active frame Update reads the mouse in the
 * editor, or every touch elsewhere, and raycasts from hcamera to see which pad object was hit. The
 * hit sets the apply_gas and apply_brakes flags and the gear. Those flags become power or brake,
 * which are written as motor and brake torque onto the WheelColliders under wheels, and the visual
 * disks and tyres are turned to match. Start must run first: it places the pads against the
 * screen's right edge, reads saved PlayerPrefs settings and creates the audio sources that Update
 * pitches. Pause and the static TimeController flags stop Update.
 */
using UnityEngine;

public class CarController : MonoBehaviour {
	/// <summary>
	/// Transforms carrying the WheelColliders read by GetCollider. Indices 0 and 1 steer. Indices 2
	/// and 3 always get motor torque. Indices 4 and 5 are read only when isGameHasMoreTires is set.
	/// </summary>
	public Transform[] wheels;
	/// <summary>
	/// Visual wheel disks, turned about their local Y axis to show steering, either from the
	/// collider steer angle or from device tilt.
	/// </summary>
	public Transform[] frdisks;
	/// <summary>
	/// Tyre meshes spun from the matching collider's rpm; needs four entries, or six when
	/// isGameHasMoreTires is set.
	/// </summary>
	public Transform[] tyre;
	
	GameObject car;

	/// <summary>
	/// Put on the rigidbody at the top of every active frame; Center_of_Mass_Break replaces it for
	/// the rest of a frame spent braking.
	/// </summary>
	public Vector3 Center_of_Mass;
	public Vector3 Center_of_Mass_Break;
	public float maxSteer = 30;         
	/// <summary>
	/// Overwritten in Start as 270 divided by the saved steer setting, so the default setting of 15
	/// gives 18.
	/// </summary>
	public float divider = 30;     
	/// <summary>
	/// Scales the ±0.6 pedal value, so with enginePower 1000 the driven wheels get 600 or -600
	/// motor torque.
	/// </summary>
	public float enginePower;
	public float power;          
	
	public float brake;          
	/// <summary>
	/// Written to the steer angle of colliders 0 and 1 every active frame; this class only reads
	/// it.
	/// </summary>
	public float steer;         
	
	/// <summary>
	/// Chooses the sign of power; toggled by each press on GearPad and seeded in Start from the
	/// saved "choice" value, where 0 means forward.
	/// </summary>
	public bool isForwardGear;
	private float yamount;
	/// <summary>
	/// Toggled by touches on the joystick object, which also swaps its sprite.
	/// </summary>
	public bool isjoystickup;
	private int keypressed;
	private string gearstring = "Forward";
		
	public GameObject GasPad,BreakPad,GearPad,joystick,
		timeTextMesh,excavatorinsand,sandindumper;
    public Sprite gearForward,gearReverse,joyForward,joyReverse;
    public GameObject excavatorbody;
    public Camera hcamera;
    private bool front,back;
	/// <summary>
	/// Pedal state kept between frames: a press on one pad sets it and clears the other, and a
	/// release clears both.
	/// </summary>
	private bool apply_gas;
    private bool apply_brakes;
    private bool isPaused;
    private bool animat;
    private CarController carscript;
	private Vector3 v3StartRot;
    private Vector2 v2Axis;
    private float fStartAngle;
	
	private bool flag;
	private bool isCollisionEnable = true;
    private bool EngineStart = true;
	private Vector2 lastMousePosition;
	public float totalRotation;     
	private bool reachedMaxRotation = false;
	private bool isMouseUp = false;
	
	private RuntimePlatform platform; 	
	private RaycastHit hitt;	
	public int i;	
	private RaycastHit hit,hit2;
	private Ray ray;
	
	private bool isGameOver;
	private WheelHit whit;
	public bool isGameHasMoreTires;
	/// <summary>
	/// True while the gas pad is held this frame; it drives the engine pitch ramp.
	/// </summary>
	private bool touchDown;
	
	public float forceStrength;
	
	public bool isFourWheelDrive;
    public bool isGameStart;
    public AudioClip sound_carIdle, sound_raceUp, sound_raceDown;
    /// <summary>
    /// Both are created in Start with AddComponent, replacing anything assigned in the inspector.
    /// </summary>
    public AudioSource carIdle_audio, raceUp_audio;
    public bool soundPlay = true, soundStopFlag = true;
    public AudioClip crashsound;
    private string previousCollider = string.Empty;
    private float timeToCollide;
    private Texture2D handleTexture;
    private RaycastHit hitinside;
    private bool StartTheCar;
    public AudioClip Carignition;
    public GameObject StartTheCarText;
    public GameObject hornButton;        
    public AudioClip hornSound;
    
	void Start() 
    {
       isGameStart = true;
		yamount = 0;
		// Smooths the rendered position between physics steps.
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		
        timeToCollide = Time.timeSinceLevelLoad;
        
        isCollisionEnable = true;
        iscollided = false;
	   		
		rigidbody.centerOfMass = Center_of_Mass;
		
		// A missing "choice" key reads as 0, so forward gear is the default.
		if(PlayerPrefs.GetInt("choice")==0)
			isForwardGear = true;
		else
			isForwardGear = false;
		
		isjoystickup = true;
		
		apply_gas = false;        
        apply_brakes = false;
        platform=Application.platform;

        carscript = (CarController)transform.GetComponent("CarController");
						
		flag=false;
		
		// Each pad keeps its screen y and depth but gets a fixed x offset from the right edge:
		// world to screen, replace x, back to world. Gas and gear share one x, and brake sits
		// further left.
		Vector3 v = hcamera.WorldToScreenPoint(GasPad.transform.position);
        v.x = Screen.width-Utils.getX(70);
       
        Vector3 v1 = hcamera.ScreenToWorldPoint(v);
        GasPad.transform.position = v1;
		
		v = hcamera.WorldToScreenPoint(BreakPad.transform.position);
        v.x = Screen.width-Utils.getX(180);
        v1 = hcamera.ScreenToWorldPoint(v);
        BreakPad.transform.position = v1;
		
		
		v =hcamera.WorldToScreenPoint(GearPad.transform.position);
        v.x = Screen.width-Utils.getX(70);        
        v1 = hcamera.ScreenToWorldPoint(v);
        GearPad.transform.position = v1;
        
        // The division is in float, so a saved 0 gives infinity rather than throwing.
        divider = 270f/PlayerPrefs.GetInt("steer",15);
        
        // Only a saved value of exactly 1 turns on drive to the steered pair.
        isFourWheelDrive =PlayerPrefs.GetInt("fourwheeldrive")==1;
        
        handleTexture = (Texture2D)Resources.Load("handle",typeof(Texture2D));
        
        // A looping idle sound that starts two seconds after load; Update raises its pitch while
        // gas is held.
        carIdle_audio = transform.gameObject.AddComponent<AudioSource>();
        carIdle_audio.clip = sound_carIdle;
        carIdle_audio.playOnAwake = false;
        carIdle_audio.rolloffMode = AudioRolloffMode.Linear;
        carIdle_audio.volume = 1;
        carIdle_audio.loop = true;
        carIdle_audio.PlayDelayed(2);
        // The engine starts with the level, so the horn works from the start.
        StartTheCar = true;
        EngineStart = false;

        raceUp_audio = transform.gameObject.AddComponent<AudioSource>();
        raceUp_audio.clip = sound_raceUp;
        raceUp_audio.playOnAwake = false;
        raceUp_audio.pitch = 0;
        
    }
    /// <summary>
    /// Marks the sound as played and not yet stopped; SoundStop sets the opposite pair and also
    /// stops the idle loop.
    /// </summary>
    public void SoundPlayOneTime()
    {
        soundPlay = false;
        soundStopFlag = true;
    }
    public void SoundStop()
    {
        carIdle_audio.Stop();
        soundStopFlag = false;
        soundPlay = true;
    }
	/// <summary>
	/// Passing false stops Update from reading input or writing torque, so the colliders keep their
	/// last torque.
	/// </summary>
	public void isGameStarted(bool started)
    {
        isGameStart = started;          
        
    }
    public void Default()
    {
        GearPad.GetComponent<SpriteRenderer>().sprite = gearForward;
    }
    void Update()
    {
        // When any of these conditions fails, nothing below runs and the wheels keep whatever
        // torque they were last given.
        if (!isPaused && !isGameOver && isGameStart && !TimeController.isTimeOver && !TimeController.isGamePaused)
        {
            // The first touch's ray replaces the mouse ray when a touch exists; both input
            // branches below compute their own ray anyway.
            ray = hcamera.ScreenPointToRay(Input.mousePosition);

            if (Input.touchCount > 0)
            {
                ray = hcamera.ScreenPointToRay(Input.GetTouch(0).position);
            }

            // Every active frame starts clean: normal centre of mass, pads upright, and zero power
            // and brake. Only this frame's input then decides the torque.
            rigidbody.centerOfMass = Center_of_Mass;
            GasPad.transform.localRotation = Quaternion.Euler(0, 0, 0);
            BreakPad.transform.localRotation = Quaternion.Euler(0, 0, 0);
            power = 0;
            brake = 0;
            int i = 0;
            Touch touch; 
            int count  = Input.touchCount;
           
           
            // On a device with no finger down, both pedal flags clear, even if the finger was
            // lifted off a pad.
            if (Input.touchCount == 0)
            {
                if (platform == RuntimePlatform.Android | platform == RuntimePlatform.IPhonePlayer )
                {
                    power = 0;
                    brake = 0;

                    apply_brakes = false;
                    apply_gas = false;
                }
            }
            touchDown = false;
            // Editor builds use the mouse; every other platform, standalone builds included, takes
            // the touch loops.
            if (platform == RuntimePlatform.OSXEditor | platform == RuntimePlatform.WindowsEditor)
            {
                ray = hcamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {                   
                    // Gas follows the button being held, while brake and gear below react only on
                    // the press frame, so holding a click over the gear pad toggles it once.
                    if (Input.GetMouseButton(0))
                    {
                        // Sits under the held-button check, so the horn is triggered on every
                        // frame the button stays over it.
                        if(hit.collider.gameObject == hornButton && !EngineStart){
                            audio.PlayOneShot(hornSound);
                        }
                        if (hit.collider.gameObject == GasPad)
                        {
                            apply_gas = true;
                            apply_brakes = false;
                            touchDown = true;
                        }
                    }

                    if (Input.GetMouseButtonDown(0))
                    {
                        if (hit.collider.gameObject == BreakPad)
                        {
                            Debug.Log(hit.collider.gameObject.name);
                            apply_brakes = true;
                            apply_gas = false;
                        }

                        if (hit.collider.gameObject == GearPad)
                        {
                            Debug.Log(hit.collider.gameObject.name);
                            if (isForwardGear)
                                hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearReverse;
                            else
                                hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearForward;
                            isForwardGear = !isForwardGear;
                        }
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (Physics.Raycast(ray, out hit))
                        {
                            if (hit.collider.gameObject == GasPad || hit.collider.gameObject == BreakPad)
                            {
                                power = 0;
                                brake = 0;
                                apply_brakes = false;
                                apply_gas = false;
                            }
                        }
                    }
                }
                // Releasing the button anywhere, not only over a pad, drops both pedals.
                if (Input.GetMouseButtonUp(0))
                {
                    apply_brakes = false;
                    apply_gas = false;
                }
                // Pitch rises 0.01 per frame while gas is held, until it passes 1.4. From 1.0 that
                // takes about 41 frames. On release it falls 0.02 per frame while above 1.
                if(touchDown)
                {
                    if(carIdle_audio.pitch<=1.4f)
                        carIdle_audio.pitch += 0.01f;
                }
                else if(!touchDown)
                {
                    if(carIdle_audio.pitch>1)
                        carIdle_audio.pitch -= 0.02f;
                    else if(carIdle_audio.pitch<0)
                            carIdle_audio.pitch = 0; 
                }
            }
            else
            {
                // First pass: each touch that begins over a pad acts once, on its press frame, and
                // a touch ending over gas or brake clears both pedals. The loop stops early if the
                // game ends mid-frame.
                for (; i < count && !isGameOver; i++)
                {
                    touch = Input.GetTouch(i);
                    ray = hcamera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (touch.phase == TouchPhase.Began)
                        {
                            if (hit.collider.gameObject == hornButton && StartTheCar)
                            {
                                audio.PlayOneShot(hornSound);
                            }
                            if (hit.collider.gameObject == GasPad)
                            {
                                apply_gas = true;
                                apply_brakes = false;
                                touchDown = true;
                            }
                            if (hit.collider.gameObject == BreakPad)
                            {
                                apply_brakes = true;
                                apply_gas = false;
                            }
                            if (hit.collider.gameObject == joystick)
                            {
                                if (isjoystickup)
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = joyReverse;
                                else
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = joyForward;
                                isjoystickup = !isjoystickup;
                            }

                            if (hit.collider.gameObject == GearPad)
                            {
                                if (isForwardGear)
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearReverse;
                                else
                                    hit.collider.gameObject.GetComponent<SpriteRenderer>().sprite = gearForward;
                                isForwardGear = !isForwardGear;
                            }
                        }

                        if (touch.phase == TouchPhase.Ended)
                        {
                            if (hit.collider.gameObject == GasPad || hit.collider.gameObject == BreakPad)
                            {
                                power = 0;
                                brake = 0;
                                apply_brakes = false;
                                apply_gas = false;
                            }
                        }
                    }
                }
                // Second pass: gas counts as held if any current touch, in any phase, is over
                // GasPad, so a finger resting on the pad keeps accelerating.
                touchDown = false;
                for (i = 0; i < count && !isGameOver; i++)
                {
                    touch = Input.GetTouch(i);
                    ray = hcamera.ScreenPointToRay(touch.position);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.gameObject == GasPad)
                        {
                            touchDown = true;
                            break;
                        }
                    }
                }
                // Gas is reasserted only while pitch is at or below 1.4; above that, apply_gas
                // keeps the value it already had.
                if(carIdle_audio.isPlaying && touchDown )
				{
					if(carIdle_audio.pitch <= 1.4f)
					{
		                 carIdle_audio.pitch += 0.01f;
                         apply_gas=true;
                         apply_brakes=false;
					}

				}
				else if(carIdle_audio.isPlaying && !touchDown && carIdle_audio.pitch >= 1)
				{
					carIdle_audio.pitch -= 0.02f;
                    power = 0;
                    brake = 0;
                   
                    apply_gas=false;
				}

            }
            // Gas wins if both flags are set. A brake torque of 5% of mass gives 75 for a 1500 kg
            // body.
            if (apply_gas)
            {
                GasPad.transform.localRotation = Quaternion.Euler(30, 0, 0);
                if (isForwardGear)
                {
                    power = 0.6f;
                }
                else
                {
                    power = -0.6f;
                }
            }
            else if (apply_brakes)
            {
                BreakPad.transform.localRotation = Quaternion.Euler(30, 0, 0);
                // This lasts for the current frame only, because the top of the next active frame
                // restores Center_of_Mass.
                rigidbody.centerOfMass = Center_of_Mass_Break;
                brake = rigidbody.mass * 0.05f;
            }
            
            power = power * enginePower;
        
            GetCollider(0).steerAngle = steer;
            GetCollider(1).steerAngle = steer;

            // Braking puts equal torque on wheels 0 to 3 and cuts drive to 2 and 3. Otherwise the
            // brakes are released and drive goes to 2 and 3, and also to 0 and 1 under four-wheel
            // drive. Wheels 4 and 5 never get torque here.
            if (brake > 0)
            {
                GetCollider(0).brakeTorque = brake;
                GetCollider(1).brakeTorque = brake;
                GetCollider(2).brakeTorque = brake;
                GetCollider(3).brakeTorque = brake;

                GetCollider(2).motorTorque = 0;
                GetCollider(3).motorTorque = 0;
            }
            else
            {
                GetCollider(0).brakeTorque = 0;
                GetCollider(1).brakeTorque = 0;
                GetCollider(2).brakeTorque = 0;
                GetCollider(3).brakeTorque = 0;

                GetCollider(2).motorTorque = power;
                GetCollider(3).motorTorque = power;
                if (isFourWheelDrive)
                {
                    GetCollider(0).motorTorque = power;
                    GetCollider(1).motorTorque = power;
                }
            }

            // Mode 0 mirrors the collider angle. Any other value shows tilt at 20 degrees per unit
            // of acceleration.x, so the disks can differ from the physical steer angle.
            if (PlayerPrefs.GetInt("steering") == 0)
            {
                frdisks[0].localRotation = Quaternion.Euler(0, GetCollider(0).steerAngle, 0);
                frdisks[1].localRotation = Quaternion.Euler(0, GetCollider(1).steerAngle, 0);
            }
            else{
                frdisks[0].localRotation = Quaternion.Euler(0,Input.acceleration.x*20,0);
                frdisks[1].localRotation = Quaternion.Euler(0,Input.acceleration.x*20,0);

            }

            // rpm times 6 is degrees per second (360/60), and times deltaTime it gives this
            // frame's spin: 100 rpm at 1/60 s turns the tyre 10 degrees.
            tyre[0].Rotate(GetCollider(0).rpm * 6 * Time.deltaTime, 0, 0);
            tyre[1].Rotate(GetCollider(1).rpm * 6 * Time.deltaTime, 0, 0);
            tyre[2].Rotate(GetCollider(2).rpm * 6 * Time.deltaTime, 0, 0);
            tyre[3].Rotate(GetCollider(3).rpm * 6 * Time.deltaTime, 0, 0);
            if (isGameHasMoreTires)
            {
                tyre[4].Rotate(GetCollider(4).rpm * 6 * Time.deltaTime, 0, 0);
                tyre[5].Rotate(GetCollider(5).rpm * 6 * Time.deltaTime, 0, 0);
            }
            // Restored half a second after timeToCollide, which this class sets only in Start.
            if (Time.timeSinceLevelLoad - timeToCollide > 0.5f && !isCollisionEnable)
            {
                isCollisionEnable = true;
            }
        }
    }

    public void stopAllSounds()
    {
        carIdle_audio.Stop();
    }

    /// <summary>
    /// Does a fresh lookup on each call. An index past the array throws, and a wheel without a
    /// WheelCollider gives null.
    /// </summary>
    WheelCollider GetCollider(int n)
    {
        return wheels[n].gameObject.GetComponent(typeof(WheelCollider)) as WheelCollider;
    }
	
	public void ApplyBreaks()
    {
        Debug.Log(transform.name + " breaks");
    }

    /// <summary>
    /// Either argument zeros the pedals and clamps wheels 0 to 3 with brake torque of 0.9 times
    /// mass (1350 for 1500 kg) and cuts rear drive. Pause(false) clears isPaused, so the next
    /// Update releases the brakes.
    /// </summary>
    public void Pause(bool val)
    {
        isGameFinished = val;
        isPaused = val;
        power = 0;
        brake = 0;
        apply_brakes = false;
        apply_gas = false;
        GetCollider(0).brakeTorque = rigidbody.mass * 0.9f;
        GetCollider(1).brakeTorque = rigidbody.mass * 0.9f;
        GetCollider(2).brakeTorque = rigidbody.mass * 0.9f;
        GetCollider(3).brakeTorque = rigidbody.mass * 0.9f;

        GetCollider(2).motorTorque = 0;
        GetCollider(3).motorTorque = 0;
    }
    /// <summary>
    /// Setting true stops Update and ends the touch loops early.
    /// </summary>
    void SetGameOverWithCrash(bool val)
    {
        isGameOver = val;

    }

	public float Brake;
	private bool iscollided;

	void OnCollisionEnter(Collision collision)
	{		
	}

	private bool status;

	private void OnCollisionStay(Collision collision)
	{
	}
	private bool isGameFinished;

    /// <summary>
    /// These helpers look only at the first touch's phase and return false when there are no
    /// touches.
    /// </summary>
    private bool isTouchDown()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
                return true;
        }
        return false;
    }
    private bool isTouchMoved()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
                return true;
        }
        return false;
    }
    private bool isTouchEnded()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
                return true;
        }
        return false;
    }
}
