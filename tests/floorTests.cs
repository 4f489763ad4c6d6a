/*
 * Tests the floors the game builds: the style 0 path and its heights, the style 1 tile rows, level
 * rises, sinking and its restart, the turning pickup and the step line under the player. Each test
 * starts a new game through testGame, and grow lets the path lengthen in the style given.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class floorTests {
	static floorController[] floors () {
		return UnityEngine.Object.FindObjectsOfType<floorController>();
	}

	// along the ground, heights left out
	static float distance (Component a, Component b) {
		Vector3 from = a.transform.position, to = b.transform.position;
		return Vector3.Distance(new Vector3(from.x, 0, from.z), new Vector3(to.x, 0, to.z));
	}

	static float distance (Component floor) {
		return distance(floor, gameScenes.player.transform);
	}

	// the player, standing on the newest floor each half second, lets the path grow
	static floorController[] grow (int style, int moves) {
		cameraController.gameStyle = style;
		testGame.start();
		cameraController.steps = 11;
		for (int move = 0; move < moves; move++) {
			gameScenes.player.transform.position = floors().Last().transform.position;
			gameHost.run(0.5f);
		}
		return floors();
	}

	[Fact]
	public void style0MakesAPathOfFloors2To5LongTurningAndRisingAsThePlayerNears () {
		cameraController.gameStyle = 0;
		testGame.start();
		floorController[] path = floors();
		for (int i = 1; i < path.Length; i++) {
			Vector3 scale = path[i].transform.localScale;
			// from the first floor: to a side, then ahead, and so on
			float length = i % 2 == 1 ? scale.x : scale.z;
			Assert.InRange(length, 2, 5);
			Assert.Equal(1, i % 2 == 1 ? scale.z : scale.x);
			Assert.Contains(path[i].transform.childCount, new[] { 0, (int)length });
			// A floor stands at 1 plus its level, capped by how near the player is. With level 0.2
			// and 3.5 away, the cap is (4 - 3.5) * 2 = 1, below 1.2, so the floor is at 1; from
			// 3.4 or nearer it reaches 1.2.
			float height = Math.Min(1 + path[i].floorHeightCurrent, (4 - distance(path[i])) * 2);
			Assert.Equal(height, path[i].transform.position.y, 0.001f);
		}
		Assert.Contains(path, f => f.transform.childCount > 0);
		// The path stops at the first floor 10 or more away, and a second without the player
		// moving adds none.
		Assert.All(path.SkipLast(1), f => Assert.True(distance(f) < 10));
		Assert.True(distance(path.Last()) >= 10);
		gameHost.run(1);
		Assert.Equal(path.Length, floors().Length);
	}

	[Fact]
	public void style1MakesRowsOfTilesWithBluePickupsAndSometimesASeeThroughFloor () {
		floorController[] tiles = grow(1, 10).Skip(1).ToArray();
		int row = 0, seeThrough = 0;
		for (int i = 0; i < tiles.Length; i++) {
			Assert.Equal(new Vector3(1, 0.5f, 1), tiles[i].transform.localScale);
			if (i > 0)
				Assert.Equal(1, distance(tiles[i], tiles[i - 1]), 0.001f);
			row++;
			if (tiles[i].tag == "AllowCreate") {
				// A tile tagged AllowCreate closes its row, so the counter checks that rows hold 2
				// or 3 tiles.
				Assert.InRange(row, 2, 3);
				row = 0;
			}
			Assert.InRange(tiles[i].transform.childCount, 0, 1);
			// The counter holds the run of see-through tiles ending at this one, which must never
			// exceed 2.
			seeThrough = tiles[i].GetComponent<MeshRenderer>().material == tiles[i].floorAlpha ? seeThrough + 1 : 0;
			Assert.InRange(seeThrough, 0, 2);
		}
		Assert.Contains(tiles, t => t.GetComponent<MeshRenderer>().material == t.floorAlpha);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<pickupBlueRotating>());
	}

	[Fact]
	public void theFloorLevelRisesBy02AtLeastThreeFloorsApart () {
		float[] heights = grow(0, 30).Skip(1).Select(f => f.floorHeightCurrent).ToArray();
		// Starting at -3 lets the first rise come at any index. Later rises need 3 floors between
		// them, and last above 0 proves at least one rise happened.
		int last = -3;
		for (int i = 1; i < heights.Length; i++) {
			if (heights[i] == heights[i - 1])
				continue;
			Assert.Equal(0.2f, heights[i] - heights[i - 1], 0.001f);
			Assert.True(i - last >= 3);
			last = i;
		}
		Assert.True(last > 0);
	}

	[Fact]
	public void aStartedFloorSinksAfterItsTimeUnlessInGodModeAndRebootStartsItAgain () {
		cameraController.gameStyle = 0;
		testGame.start();
		float speed = playerController.speed;
		// The speed is static, so it is put back in finally; otherwise a failing assert would
		// leave later tests running at 50.
		playerController.speed = 50;
		try {
			floorController floor = floors().Skip(1).First(f => f.transform.childCount > 0);
			GameObject pickup = UnityEngine.Object.FindObjectsOfType<MeshRenderer>().First(r => r.transform.parent == floor.transform).gameObject;
			float height = floor.transform.position.y;
			playerController god = gameScenes.player.GetComponent<playerController>();
			god.floorGodMode = true;
			floor.startDestroyFloor();
			gameHost.run(1);
			Assert.Equal(height, floor.transform.position.y);
			god.floorGodMode = false;
			gameHost.run(1);
			Assert.True(floor.transform.position.y < height);

			floor.rebootDestroyFloor();
			gameHost.run(0.05f);
			Assert.Equal(height, floor.transform.position.y);
			// a reboot while the timer runs leaves one timer running
			floor.rebootDestroyFloor();
			gameHost.run(0.1f);
			// The timer reads 0.1, not 0.15, so the second reboot restarted the count from zero
			// and only one timer runs.
			Assert.Equal(0.1f, floor.destroyFloorTimer, 0.001f);
			gameHost.run(8);
			// Both compare equal to null once destroyed, the pickup going with its floor.
			Assert.True(floor == null);
			Assert.True(pickup == null);

			floorController first = gameScenes.firstFloor.GetComponent<floorController>();
			first.startDestroyFloor();
			gameHost.run(2);
			Assert.Equal(1, first.transform.position.y);
		} finally {
			playerController.speed = speed;
		}
	}

	[Fact]
	public void theBluePickupTurnsWhileTheGameIsNotOver () {
		grow(1, 10);
		Transform pickup = UnityEngine.Object.FindObjectsOfType<pickupBlueRotating>().First().transform;
		Quaternion turned = pickup.rotation;
		gameHost.run(0.1f);
		Assert.NotEqual(turned, pickup.rotation);
		cameraController.gameover = "true";
		turned = pickup.rotation;
		gameHost.run(0.1f);
		Assert.Equal(turned, pickup.rotation);
	}

	[Fact]
	public void theStepLineFollowsJustUnderThePlayerFacingBackInItsColour () {
		testGame.start();
		Transform line = gameScenes.stepLine.transform;
		playerController.direction = new Vector3(1, 0, 0);
		gameScenes.player.transform.position = new Vector3(2, 1.5f, 3);
		gameHost.run(0.05f);
		Assert.Equal(new Vector3(2, 1.45f, 3).ToString(), line.position.ToString());
		Assert.Equal(new Vector3(-1, 0, 0).ToString(), (line.rotation * Vector3.forward).ToString());
		Assert.Equal(0.5f, gameScenes.stepLine.GetComponent<ParticleSystem>().main.startColor.color.g);

		ObscuredPrefs.SetString("playerColorName", "blueColor");
		ObscuredPrefs.SetColor("playerColor", new Color(0.2f, 0.4f, 1));
		testGame.start(false);
		// The saved colour's green of 0.4 replaces the 0.5 that the line had with the default
		// colour.
		Assert.Equal(0.4f, gameScenes.stepLine.GetComponent<ParticleSystem>().main.startColor.color.g);
	}
}
