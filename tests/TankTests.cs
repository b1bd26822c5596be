/*
 * Drives the game through Program.Build and Program.Step and checks the tank's fields and each
 * step's printed line, including the objects that a frame creates. Every test gets a fresh level
 * from the field initializer, because xUnit makes a new instance of the class for each test. Build
 * clears the objects, clock and game state left by the test before.
 */
using UnityEngine;
using Xunit;

// One class, run in turn: the stand-ins share static state
public class TankTests {
	TankMovement tank = Program.Build();

	/// <summary>
	/// Runs the given number of empty steps first, each adding 0.1 s, so Step(line, 9) runs line at
	/// t = 1.0.
	/// </summary>
	static string Step(string line, int after = 0)
	{
		for (var i = 0; i < after; i++) Program.Step("");
		return Program.Step(line);
	}

	[Fact]
	public void StartSizesTheControls()
	{
		Assert.Equal(160, tank.shootButton.pixelInset.width, 2);
		Assert.Equal(112.46, tank.bombDropButton.pixelInset.height, 2);
		Assert.Equal(new Rect(-40, -40, 80, 80), tank.crossHair.pixelInset);
		Assert.True(tank.tankSoundSource.loop);
	}

	[Fact]
	public void DrivesPastTheDeadZone()
	{
		Step("joy 0.4 -0.4");
		Assert.Equal(new Vector3(0, 0, 0), tank.transform.position);
		Assert.True(tank.tredDustParticle.enableEmission);
		Step("joy 1 0");
		Step("joy 0 1");
		// 0.1294 and 0.4830 match 0.5 times the sine and cosine of 15 degrees, a move of tankSpeed
		// along a heading turned once by tankRotationSpeed.
		Assert.Equal(0.1294, tank.transform.position.x, 3);
		Assert.Equal(0.4830, tank.transform.position.z, 3);
		Assert.Equal(1f, tank.tankSoundSource.pitch);
		Step("joy 0 0");
		Assert.False(tank.tredDustParticle.enableEmission);
		Assert.Equal(0.85f, tank.tankSoundSource.pitch);
	}

	[Fact]
	public void ControlsShowOnlyInPlay()
	{
		Step("state 1");
		Assert.False(tank.bombDropButton.gameObject.activeSelf);
		Step("state 0");
		Assert.True(tank.shootButton.gameObject.activeSelf);
	}

	[Fact]
	public void ShootsOnceReloaded()
	{
		// This tap falls at t = 1.0 and the next one at t = 1.1.
		Assert.DoesNotContain("Missile", Step("tap 1000 100", 9));
		Assert.Matches("Missile.*MuzzleFlash.*Dust", Step("tap 1000 100"));
		Assert.Equal(0.3f, tank.shootButton.color.r);
		Assert.DoesNotContain("Missile", Step("tap 1000 100"));
		Assert.DoesNotContain("Missile", Step("tap 1000 100 10 10", 10));
		Assert.Equal(Color.gray, tank.shootButton.color);
		Assert.Contains("Missile", Step("tap 10 10 1000 100"));
	}

	[Fact]
	public void DropsBombsOnTheTargetUntilAPickup()
	{
		// The bomb appears 11 units above the enemy at (10, 0, 20).
		Assert.Contains("Bombs(Clone)(10, 11, 20)", Step("tap 1000 350"));
		Assert.DoesNotContain("Bombs", Step("tap 1000 350"));
		Step("enter Bomb");
		Assert.True(tank.isBombReady);
		tank.isBombReady = false;
		Step("hit Bomb");
		Assert.True(tank.isBombReady);
	}

	[Fact]
	public void MissilesDamageAndHealthIsCapped()
	{
		Step("hit EnemyMissile");
		Assert.Equal(92, tank.gameObject.GetComponent<EnergyBar>().valueCurrent);
		Step("enter Health");
		Assert.Equal(100, tank.gameObject.GetComponent<EnergyBar>().valueCurrent);
	}

	[Fact]
	public void IsDestroyedOnceAtNoHealth()
	{
		tank.tankHealth = 8;
		// 8 is the damage of one missile, from 100 to 92 in the test above, so this hit leaves no
		// health.
		Assert.Matches("Smoke.*Explosion", Step("hit EnemyMissile"));
		Assert.Null(tank.mainTurret.transform.parent);
		Assert.NotNull(tank.mainTurret.rigidbody);
		Assert.False(tank.mainTurret.GetComponent<AimAtTarget>().enabled);
		Assert.Equal(3, Communicator.GetInstance().gameState);
		Assert.DoesNotContain("Smoke", Step(""));
		Assert.False(tank.joystick.gameObject.activeSelf);
	}

	[Fact]
	public void TurretAimsAndCrosshairFollowsTheTarget()
	{
		Step("joy 1 0");
		// The launcher's ray meets the target's collider, of radius 1, before its centre
		var screen = Camera.main.WorldToScreenPoint(new Vector3(10, 0, 20) - tank.mainTurret.transform.forward);
		// The crosshair's position is a screen fraction, so pixels are divided by the size of the
		// 1200 by 800 screen.
		Assert.Equal(screen.x / 1200, tank.crossHair.transform.position.x, 3);
		Assert.Equal(screen.y / 800, tank.crossHair.transform.position.y, 3);
	}
}
