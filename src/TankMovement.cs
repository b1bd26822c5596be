/*
 * Drives a player tank each frame from an on-screen joystick and two touch buttons, which are
 * shown only while the shared Communicator's gameState is 0. Update moves and turns the tank, sets
 * tread dust and engine pitch, and fires missiles or drops bombs when a touch ends over a button.
 * Shoot and DropBombs set the cooldown and readiness state that Update checks. Collisions and
 * triggers lower or restore tankHealth and rearm bombs. Once health reaches zero, Update detaches
 * the turret, spawns effects and sets gameState to 3, while LateUpdate keeps the crosshair where
 * the launcher's forward ray lands.
 */
using UnityEngine;

public class TankMovement : MonoBehaviour {
	
	public Joystick joystick;
	public float tankSpeed;

	public float tankRotationSpeed;	//Adjust for left and right tank rotation speed

	public GUITexture shootButton;
	public GUITexture bombDropButton;
	public GameObject missile;
	public GameObject launcher;
	/// <summary>
	/// Holds Time.timeSinceLevelLoad of the last shot; a shot fired at 4.0 with reloadDelay 1.5
	/// allows the next one after 5.5.
	/// </summary>
	private float shootTime = 0f;		//For timing between shots
	public float reloadDelay;

	public GameObject muzzleFlash;

	public AudioClip fireSound;
	private AudioSource fireSoundSource;

	public ParticleSystem dustParticle;
	public ParticleSystem tredDustParticle;

	public GameObject mainTurret;
	public GameObject baseTank;

	public GameObject smoke;
	public GameObject destructionParticle;
	/// <summary>
	/// Guards the destruction block in Update so it runs on one frame only.
	/// </summary>
	private bool destroyed;

	public int tankHealth = 100;
	public int defence = 2;
	public bool isBombReady = true;

	public GUITexture crossHair;

	private Communicator stats;

	public AudioSource tankSoundSource;
	public AudioClip tankSound;

	public GameObject bombs;
	
	// Use this for initialization
	private void Start ()
	{
		stats = Communicator.GetInstance();

		// Button sizes follow screen width, so on a 1500-pixel-wide screen the shoot button is 200
		// px square and the bomb button about 140 px.
		shootButton.pixelInset = new Rect (0, 0, Screen.width / 7.5f, Screen.width / 7.5f);
		bombDropButton.pixelInset = new Rect (0, 0, Screen.width / 10.67f, Screen.width / 10.67f);

		fireSoundSource = gameObject.AddComponent<AudioSource>();
		fireSoundSource.clip = fireSound;
		fireSoundSource.loop = false;
		fireSoundSource.playOnAwake = false;

		// The crosshair is width/15 square, and its inset is shifted back by half its size so it
		// centres on its position; 1500 px wide gives a 100 px square offset by -50.
		crossHair.pixelInset = new Rect (-1 * (Screen.width / 15f / 2f), -1 * (Screen.width / 15f / 2f), Screen.width / 15f, Screen.width / 15f);

		tankSoundSource = gameObject.AddComponent<AudioSource>();
		tankSoundSource.clip = tankSound;
		tankSoundSource.loop = true;
		tankSoundSource.volume = 0.35f;
		tankSoundSource.pitch = 0.85f;
		tankSoundSource.Play ();
	}
	
	// Update is called once per frame
	private void Update()	
	{	
		// The activeSelf checks mean SetActive runs only on the frame gameState changes, not every
		// frame.
		if(stats.gameState != 0 &&  joystick.gameObject.activeSelf == true)
		{
			joystick.gameObject.SetActive(false);
			shootButton.gameObject.SetActive(false);
			bombDropButton.gameObject.SetActive(false);
		}
		else if(stats.gameState == 0 && joystick.gameObject.activeSelf == false)
		{
			joystick.gameObject.SetActive(true);
			shootButton.gameObject.SetActive(true);
			bombDropButton.gameObject.SetActive(true);
		}

		if (tankHealth > 0 && stats.gameState == 0)
		{

			//Move the tank forward or backward

			if(joystick.position.y == 0 && tredDustParticle.enableEmission == true)
			{
				tredDustParticle.enableEmission = false;
			}
			else if(joystick.position.y != 0 && tredDustParticle.enableEmission == false)
			{
				tredDustParticle.enableEmission = true;
			}

			// A joystick y beyond ±0.5 moves the tank tankSpeed units along its local z each frame
			// and raises engine pitch to 1; inside that band it stays put at pitch 0.85.
			if (joystick.position.y > 0.5f)			//For moving forward
			{
				transform.Translate (0,0, tankSpeed,Space.Self); 
				tankSoundSource.pitch = 1f;
			} 
			else if (joystick.position.y < -0.5f) 	//For moving backwards
			{
				transform.Translate (0, 0, tankSpeed * -1, Space.Self); 
				tankSoundSource.pitch = 1f;
			}
			else
			{
				tankSoundSource.pitch = 0.85f;
			}

			//Rotate the tank left or right

			if (joystick.position.x > 0.5f)			//For moving right
			{														
				transform.Rotate(0, tankRotationSpeed, 0);			
			} 
			else if (joystick.position.x < -0.5f) 	//For moving left
			{
				transform.Rotate(0, -1 * tankRotationSpeed, 0);

			}
			
		//Shooting controls
			if (shootTime + reloadDelay < Time.timeSinceLevelLoad) {
				// Gray marks the shoot button as ready again; Shoot sets it darker.
				shootButton.color = Color.gray;
			}

			// With two or more touches only the touch at index 1 is tested against the buttons,
			// and with exactly one touch index 0 is; an action fires on the frame that touch ends
			// over a button.
			if(Input.touchCount > 1)
			{
				//Shooting controls
				if ((shootTime + reloadDelay < Time.timeSinceLevelLoad) && shootButton.gameObject.activeSelf == true) {

					if (shootButton.HitTest (Input.GetTouch (1).position)) {
						if (Input.GetTouch (1).phase == TouchPhase.Ended) {
							Shoot ();
						}
					}
				}

				if ((isBombReady == true) && bombDropButton.gameObject.activeSelf == true) {
					if (bombDropButton.HitTest (Input.GetTouch (1).position)) {
						if (Input.GetTouch (1).phase == TouchPhase.Ended) {
							DropBombs ();
						}
					}
				}
			}	
			else if (Input.touchCount > 0)	
			{
				if ((shootTime + reloadDelay < Time.timeSinceLevelLoad) && shootButton.gameObject.activeSelf == true) {

					if (shootButton.HitTest (Input.GetTouch (0).position)) {
						if (Input.GetTouch (0).phase == TouchPhase.Ended) {
							Shoot ();
						}
					}
				}

				if ((isBombReady == true) && bombDropButton.gameObject.activeSelf == true) {
					if (bombDropButton.HitTest (Input.GetTouch (0).position)) {
						if (Input.GetTouch (0).phase == TouchPhase.Ended) {
							DropBombs ();
						}
					}
				}
			}
		}
		
		//When a tank is destroyed
		if (tankHealth <= 0 && !destroyed) 
		{
			//Instantiate a smoke effect where the tank is destroyed
			Instantiate (smoke, transform.position, smoke.transform.rotation);
			
			//Instantiate explosion effects where the tank is destroyed
			Instantiate(destructionParticle, transform.position, destructionParticle.transform.rotation);

			//Unparent the turret
			transform.GetChild(0).parent = null;
			
			//Add a rigidbody to the child turret and push it up
			mainTurret.AddComponent<Rigidbody>();
			// The loose turret gets a rigidbody, its AimAtTarget is switched off, and it is pushed
			// up with force 400 and tilted 10 degrees on x and z.
			mainTurret.GetComponent<AimAtTarget>().enabled = false;
			mainTurret.rigidbody.AddForce(0, 400, 0);
			mainTurret.transform.Rotate(10,0,10);
			destroyed = true;

			// A nonzero gameState hides the controls on the next Update and stops movement and
			// shooting.
			stats.gameState = 3;
		}


	}

	private void LateUpdate() 
	{
		RaycastHit hit;
		// The ray reaches 50 units; when it hits nothing the crosshair keeps its last position.
		if (Physics.Raycast(launcher.transform.position, launcher.transform.forward, out hit, 50))
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(hit.point);

			// GUITexture positions use 0 to 1 screen fractions, so the pixel point is divided by
			// screen size.
			crossHair.transform.position = new Vector3(screenPos.x / Screen.width,screenPos.y / Screen.height, 0);
		}
	}

	//When hit by an enemy missile or picking up a bomb
	public void OnCollisionEnter(Collision other) 
	{

		if (other.collider.tag == "EnemyMissile") 
		{
			// Each enemy missile removes 10 minus defence, so 8 at the default defence of 2;
			// health is not floored at zero, and the EnergyBar is given the new value.
			tankHealth -= (10 - defence);
			gameObject.GetComponent<EnergyBar>().valueCurrent = tankHealth;
		}
			
		if (other.collider.tag == "Bomb") 
		{
			isBombReady = true;
			bombDropButton.color = Color.gray;
		}


	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Bomb") 
		{
			isBombReady = true;
			bombDropButton.color = Color.gray;
		}

		if (other.tag == "Health") 
		{
			// Health pickups add 10 capped at 100, so 95 becomes 100.
			tankHealth += 10;
			if (tankHealth > 100) 
			{
				tankHealth = 100;
			}
			gameObject.GetComponent<EnergyBar>().valueCurrent = tankHealth;
		}
	}

	//Method for shooting
	public void Shoot()
	{
		fireSoundSource.PlayOneShot(fireSound);
		Instantiate (missile, launcher.transform.position,launcher.transform.rotation);
		Instantiate (muzzleFlash, launcher.transform.position, launcher.transform.rotation);
		Instantiate (dustParticle, transform.position, dustParticle.transform.rotation);
		// Recording the shot time restarts the cooldown that Update compares against reloadDelay.
		shootTime = Time.timeSinceLevelLoad;
		shootButton.color = new Color (0.3f, 0.3f, 0.3f);
	}

	public void DropBombs()
	{
		// Bombs drop only while the turret has a target, spawning at height 11 over the target's x
		// and z; isBombReady then stays false until a Bomb collision or trigger.
		if(mainTurret.GetComponent<AimAtTarget>().target != null){
			Instantiate (bombs, new Vector3(mainTurret.GetComponent<AimAtTarget>().target.position.x, 11,mainTurret.GetComponent<AimAtTarget>().target.position.z), bombs.transform.rotation);
			isBombReady = false;
			bombDropButton.color = new Color (0.3f, 0.3f, 0.3f);
		}
	}
}
