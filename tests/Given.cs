using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Given {
	// The game as at a new start: the scripts' static fields as first set, no saved best score, and
	// the example's scene.
	public static void NewStart() {
		camRay.score = 0; camRay.actionNum = 3; camRay.posArrive = 0; camRay.listCube.Clear();
		camRay.result = camRay.overCounter = false; camRay.overTime = 0;
		pyMove.hp = 3; pyMove.hitNum = 0; pyMove.hit5Num = 0; pyMove.ac = null;
		pyMove.hitedAudio = pyMove.boomAudio = cubeParent.des = bossParent.des = rotate.shake = false;
		File.Delete(PlayerPrefs.file);
		Host.Build();
	}

	// Start pressed, the tutorial closed and the first two rows landed.
	public static void InGame() {
		NewStart();
		Host.Wait(0.1f);
		Host.Tap(240, 700);
		Host.Tap(240, 400);
		Host.Wait(2);
	}

	// A game whose board holds only these rows, from the top down, landed as after a round.
	public static void Board(params byte[][] rows) {
		InGame();
		Remove(camRay.listCube);
		foreach (var row in rows.Reverse()) Host.cam.CreateFake(row);
		// Each block straight into its slot and the ball above the rows, so that no block falls through it.
		for (int i = 0; i < camRay.listCube.Count; i++)
			camRay.listCube[i].position = camRay.posArr[6 * (rows.Length - i / 6) + i % 6].position;
		Host.ball.transform.position = new Vector3(0, 4, 0);
		Land();
		Host.ball.transform.position = new Vector3(0, -1, 0);
	}

	static void Remove(IEnumerable<Transform> blocks) {
		foreach (var t in blocks.ToList()) {
			camRay.listCube.Remove(t);
			UnityEngine.Object.Destroy(t.gameObject);
		}
	}

	public static void Land() {
		camRay.posArrive = 0;
		camRay.actionNum = 2;
		Host.Wait(4);
	}

	// A row of type 0 blocks whose last alone is kept, at the bottom row's last slot.
	public static void OneBlockAtTheBottom() {
		Host.cam.CreateFake(Row("000000"));
		var row = camRay.listCube.Skip(camRay.listCube.Count - 6).ToList();
		Remove(row.Take(5));
		row[5].SendMessage("PosNum", (byte)47);
		Land();
	}

	public static byte[] Row(string types) => types.Select(c => (byte)(c - '0')).ToArray();
	public static string[] Rows => Host.Board().Split('\n');

	public static void Shoot(float x, float y, float dx, float dy) {
		Host.ball.transform.position = new Vector3(x, y, 0);
		Host.ball.Velocity(new Vector2(dx, dy));
		camRay.actionNum = 1;
		Engine.sounds.Clear();
	}

	public static bool Shown(string text) => Engine.screen.Any(i => i.text == text);

	public static void Press(string text) {
		var r = Engine.screen.Single(i => i.text == text).rect;
		Host.Tap(r.x + r.width / 2, r.y + r.height / 2);
	}
}
