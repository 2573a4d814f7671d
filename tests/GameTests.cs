/*
 * Plays the example arena through Arena.Play lines and checks what the dogs, bullets and star end
 * up doing: positions, score and weapon texts, the last sound played and the animation playing.
 * Before each test the constructor clears the quit flag and the shared static scene and then
 * builds a fresh arena, so Find sees only this test's objects. Input.held is rebuilt by every Play
 * line, but Time.time keeps running on from earlier tests. Arm calls AddWeapon with one frame
 * between calls until the wanted weapon shows, since a single call need not give it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the example's arena as typed lines would.
public class GameTests {
	DogControl a, b;

	public GameTests() {
		Application.quit = false;
		GameObject.scene.Clear();
		Arena.Build();
		a = Dog("DogA");
		b = Dog("DogB");
	}

	static DogControl Dog(string name) => GameObject.Find(name).GetComponent<DogControl>();
	static void Play(string line) => Arena.Play(line);
	static string Sound(DogControl d) => d.audio.lastPlayed?.name;
	static string Anim(DogControl d) => d.dogAnimObj.animation.playing;
	/// <summary>
	/// Copies made by Instantiate keep the name Bullet and join the scene; the two prefabs are out
	/// of it and are never counted.
	/// </summary>
	static GameObject[] Bullets => GameObject.scene.Where(g => g.name == "Bullet").ToArray();

	static void Arm(DogControl d, string weapon) {
		do {
			d.AddWeapon();
			Play("1");
		} while (!d.weaponText.text.StartsWith(weapon));
	}

	[Fact]
	public void PistolBulletsHitStickToAndKnockBackTheOtherDog() {
		Play("10");
		Play("4, gamepadAY2=1");
		Play("60, joystick 1 button 5");
		GameObject[] stuck = Bullets.Where(g => g.transform.parent == b.transform).ToArray();
		Assert.NotEmpty(stuck);
		// B's score counts one point for each bullet stuck to it.
		Assert.Equal(stuck.Length + "/25", b.score.text);
		Assert.Equal("hit", Sound(b));
		Assert.True(b.transform.position.x > 11);
		Vector3 offset = stuck[0].transform.position - b.transform.position;
		Play("20, gamepadBY1=-1");
		Assert.True(b.transform.position.x < 10);
		// The stuck bullet is B's child, so it keeps the same offset while B walks back on its own
		// stick.
		Assert.Equal(offset, stuck[0].transform.position - b.transform.position);
	}

	[Fact]
	public void RunMovesAlongTheCameraOnTheGround() {
		Play("30, gamepadAX1=1");
		Assert.Equal("run", Anim(a));
		// 30 frames at 1/60 s are 0.5 s; DogA faces +x, so pushing right moves it 5 along -z.
		Assert.Equal(new Vector3(-10, 0.5f, -5), a.transform.position);
		Assert.True(a.dogObj.transform.forward.z < -0.9f);
		Play("1");
		Assert.Equal("idle", Anim(a));
	}

	[Fact]
	public void JumpRisesFallsAndLandsOncePerPress() {
		Play("10, joystick 1 button 4");
		Assert.Equal("rise", Anim(a));
		Assert.Equal("jump", Sound(a));
		Assert.True(a.transform.position.y > 3);
		// The button stays held across these lines, so it counts as one press and A falls and
		// lands instead of jumping again.
		Play("20, joystick 1 button 4");
		Assert.Equal("fall", Anim(a));
		Play("30, joystick 1 button 4");
		Assert.Equal(0.5f, a.transform.position.y);
	}

	[Fact]
	public void AimTurnsTheCameraWithinItsPitchAndKeepsItAboveTheGround() {
		Play("27, gamepadAX2=1, gamepadAY2=1");
		Assert.Equal(75, a.camObj.transform.eulerAngles.x, 1);
		Assert.Equal(180, a.camObj.transform.eulerAngles.y, 1);
		Play("60, gamepadAY2=-1");
		Assert.InRange(a.camObj.transform.position.y, 0, 0.2f);
		Assert.True(Vector3.Distance(a.gunObj.transform.forward, a.camObj.transform.forward) < 0.01f);
	}

	[Fact]
	public void PistolFiresEvery011SecondsAndItsBulletsFallAndGo() {
		Play("27, gamepadAX2=1");
		Play("60");
		Play("12, joystick 1 button 5");
		Assert.Equal(2, Bullets.Length);
		Play("60");
		Assert.All(Bullets, g => Assert.True(Math.Abs(g.transform.position.y - 0.05f) < 1e-3 && g.transform.position.z < -30));
		Play("300");
		Assert.Empty(Bullets);
	}

	[Fact]
	public void StarSpinsAndHandsAWeaponToTheDogThatReachesIt() {
		Transform star = GameObject.Find("Star").transform;
		Play("60, gamepadAY1=-1");
		Assert.Matches("^(Machine Gun: 200|Homing: 20|Cluster Gun: 10|Death Rain: 1000)$", a.weaponText.text);
		Assert.Equal("pickup", Sound(a));
		Assert.Equal(6, Math.Abs(star.position.z));
		Assert.NotEqual(0, star.eulerAngles.y);
	}

	[Fact]
	public void MachineGunFiresEveryFrameUntilItsAmmoIsSpent() {
		Arm(a, "Machine Gun");
		Play("10, joystick 1 button 5");
		Assert.Equal(10, Bullets.Length);
		Assert.Equal("Machine Gun: 190", a.weaponText.text);
		Play("190, joystick 1 button 5");
		Assert.Equal("Pistol", a.weaponText.text);
	}

	[Fact]
	public void HomingBulletsFindTheOtherDogWhenTheAimIsOff() {
		Arm(a, "Homing");
		Play("5, gamepadAY2=1, gamepadAX2=0.5");
		Play("60");
		Play("20, joystick 1 button 5");
		Assert.Equal("Homing", Sound(a));
		Play("60");
		Assert.NotEqual("0/25", b.score.text);
	}

	[Fact]
	public void ClusterBulletsBurstOnTheGround() {
		Arm(a, "Cluster Gun");
		Play("30, gamepadAY2=1");
		Play("40, joystick 1 button 5");
		Assert.Equal("Cluster Gun: 8", a.weaponText.text);
		Play("30");
		Assert.Equal("cluster", Sound(a));
		Assert.Equal(202, Bullets.Length);
	}

	[Fact]
	public void DeathRainFallsOnTheAimedPoint() {
		Arm(a, "Death Rain");
		Transform marker = a.deathrayObj.transform.Cast<Transform>().Single();
		Assert.True(marker.renderer.enabled);
		Play("1, joystick 1 button 5");
		Assert.Equal("deathRain", Sound(a));
		Assert.Equal("Death Rain: 990", a.weaponText.text);
		Assert.Equal(new Vector3(9.5f, 0.8f, 0), marker.position);
		Assert.All(Bullets, g => Assert.Equal(20.8f, g.transform.position.y, 3));
		Play("99, joystick 1 button 5");
		Assert.False(marker.renderer.enabled);
	}

	[Fact]
	public void TwentyFiveHitsEndTheGameUntilSpaceRestartsIt() {
		a.AddWeapon();
		Play("10, gamepadAX1=1");
		for (int i = 0; i < 25; i++) {
			// Hits go straight to TakeBullet, so the score reaches 25 without any shooting.
			b.TakeBullet(Vector3.right);
		}
		Play("30, gamepadAX1=1, joystick 1 button 5");
		Assert.Equal("LOSE!\n\npress space to restart", b.weaponText.text);
		Assert.Equal("WIN!\n\npress space to restart", a.weaponText.text);
		Assert.Equal(-5 / 3f, a.transform.position.z, 3);
		Assert.Empty(Bullets);
		Assert.Equal(0, a.dogAnimObj.animation["run"].speed);
		Assert.NotEqual(0, a.camObj.transform.position.z);
		// A level load runs at the end of a frame, so the dogs are new objects and are looked up
		// again.
		Play("2, space");
		Assert.Equal(new Vector3(-10, 0.5f, 0), Dog("DogA").transform.position);
		Assert.Equal("0/25", Dog("DogB").score.text);
		Assert.Equal("Pistol", Dog("DogA").weaponText.text);
	}

	[Fact]
	public void EscapeEndsTheProgram() {
		// Main builds its own arena, so the constructor's one is cleared; once the line "1,
		// escape" has made the game quit, Main does not read the second line, leaving one line of
		// output.
		GameObject.scene.Clear();
		StringWriter output = new StringWriter();
		Console.SetIn(new StringReader("1, escape\n1\n"));
		Console.SetOut(output);
		Arena.Main();
		Assert.Single(output.ToString().Trim().Split('\n'));
	}
}
