// Plays the engine: builds the tank's scene, then runs a frame of 0.1 s a line of input
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Build and Step share tank and frame through these static fields, so a new Build replaces the
/// level that earlier steps acted on.
/// </summary>
public class Program {
	public static TankMovement tank;
	/// <summary>
	/// Steps since the last Build. Each step sets the clock to frame / 10 s, so the first step
	/// reads t = 0.1.
	/// </summary>
	static int frame;

	public static void Main()
	{
		Build();
		// Runs one step per input line until ReadLine gives null at the end of input.
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Console.WriteLine(Step(line));
		}
	}

	// Begins a fresh level
	public static TankMovement Build()
	{
		// Drops every object of an earlier level, so none of them gets messages, is hit by
		// raycasts or is listed again.
		GameObject.live.Clear();
		Time.timeSinceLevelLoad = frame = 0;
		Communicator.GetInstance().gameState = 0;
		var body = new GameObject("Tank");
		body.AddComponent<EnergyBar>().valueCurrent = 100;
		tank = body.AddComponent<TankMovement>();
		tank.tankSpeed = 0.5f;
		tank.tankRotationSpeed = 15;
		tank.reloadDelay = 1;
		tank.mainTurret = Place("Turret", 0, 1, 0, body);
		tank.launcher = Place("Launcher", 0, 1, 2, tank.mainTurret);
		// The enemy's Collider makes it a raycast target as well as the turret's aim.
		tank.mainTurret.AddComponent<AimAtTarget>().target = Place("Enemy", 10, 0, 20).AddComponent<Collider>().transform;
		tank.joystick = new GameObject("Joystick").AddComponent<Joystick>();
		// Buttons lie at fractions of the screen
		tank.shootButton = Place("Shoot", 0.8f, 0.1f, 0).AddComponent<GUITexture>();
		tank.bombDropButton = Place("Bomb", 0.8f, 0.4f, 0).AddComponent<GUITexture>();
		tank.crossHair = Place("CrossHair", 0.5f, 0.5f, 0).AddComponent<GUITexture>();
		tank.missile = new GameObject("Missile");
		tank.muzzleFlash = new GameObject("MuzzleFlash");
		tank.dustParticle = new GameObject("Dust").AddComponent<ParticleSystem>();
		tank.tredDustParticle = new GameObject("TredDust").AddComponent<ParticleSystem>();
		tank.smoke = new GameObject("Smoke");
		tank.destructionParticle = new GameObject("Explosion");
		tank.bombs = new GameObject("Bombs");
		tank.fireSound = new AudioClip();
		tank.tankSound = new AudioClip();
		Camera.main = Place("Camera", 0, 5, -10).AddComponent<Camera>();
		// Start goes out only once every field is set.
		Send("Start");
		return tank;
	}

	static GameObject Place(string name, float x, float y, float z, GameObject parent = null)
	{
		var o = new GameObject(name);
		// Parent is set while the object is still at the origin, so position is then taken as a
		// world position: the launcher at (0, 1, 2) under the turret at (0, 1, 0) gets local (0,
		// 0, 2).
		o.transform.parent = parent?.transform;
		o.transform.position = new Vector3(x, y, z);
		return o;
	}

	static void Send(string method)
	{
		// A copy is walked because Update can create objects during the loop; new objects get
		// messages from the next Send.
		foreach (var o in GameObject.live.ToArray())
		{
			o.SendMessage(method);
		}
	}

	// The other object of a collision or trigger, gone at once
	static Collider Other(string tag)
	{
		var o = new GameObject(tag) { tag = tag };
		// Out of the live list it gets no Update and cannot be hit by a raycast.
		GameObject.live.Remove(o);
		return o.AddComponent<Collider>();
	}

	public static string Step(string line)
	{
		// An empty line matches no case and only advances a frame.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.FirstOrDefault())
		{
			case "joy": tank.joystick.position = new Vector2(float.Parse(w[1]), float.Parse(w[2])); break;
			case "tap":
				// Numbers are read in x, y pairs, one ended touch for each pair; an odd last
				// number is ignored.
				for (var i = 1; i + 1 < w.Length; i += 2)
				{
					Input.touches.Add(new Touch(new Vector2(float.Parse(w[i]), float.Parse(w[i + 1])), TouchPhase.Ended));
				}
				break;
			case "hit": tank.OnCollisionEnter(new Collision { collider = Other(w[1]) }); break;
			case "enter": tank.OnTriggerEnter(Other(w[1])); break;
			case "state": Communicator.GetInstance().gameState = int.Parse(w[1]); break;
		}
		// Objects past this count were made during this frame and are appended to the output with
		// their positions.
		var made = GameObject.live.Count;
		Time.timeSinceLevelLoad = ++frame / 10f;
		Send("Update");
		Send("LateUpdate");
		Input.touches.Clear();
		var t = tank.transform;
		return $"t={Time.timeSinceLevelLoad} pos={t.position} facing={t.forward} health={tank.tankHealth} bar={tank.gameObject.GetComponent<EnergyBar>().valueCurrent} bomb={tank.isBombReady} state={Communicator.GetInstance().gameState} controls={tank.joystick.gameObject.activeSelf} crosshair={tank.crossHair.transform.position}"
			+ string.Concat(GameObject.live.Skip(made).Select(o => $" {o.name}{o.transform.position}"));
	}
}
