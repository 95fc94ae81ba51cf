/*
 * Checks what each block type does to the ball, the board and the score: every test sets a board
 * through the Given helpers, runs engine frames, often after a shot, and reads back the game's
 * static state, the drawn screen, the recorded sounds and the board's rows.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Given;

public class BlockTests {
	static byte[] All(byte type) => Enumerable.Repeat(type, 6).ToArray();

	// Runs frames until the hit; gives the ball's speed (km) as that frame began and as it moved in
	// it, and whether the hit turned it back.
	static (float before, float after, bool turned) RunToHit(Func<bool> hit) {
		Transform ball = Host.ball.transform;
		Vector3 last = ball.position, move = default, previous = default;
		// Stops at the hit or after 120 frames, which is two seconds; move is the last frame's
		// displacement and previous is the one before it.
		for (int i = 0; i < 120 && !hit(); i++) {
			Engine.Frame();
			previous = move;
			move = ball.position - last;
			last = ball.position;
		}
		return (previous.magnitude * 960 - 0.5f, move.magnitude * 960, move.y * previous.y < 0);
	}

	/// <summary>
	/// bounces says whether the hit turns the ball back; slowing is the expected after/before
	/// ratio, 5/6 for type 0 and about 0.946 for types 1 and 2.
	/// </summary>
	[Theory]
	[InlineData(0, false, 1 - 1 / 6f)]
	[InlineData(1, true, 1 - 0.7f / 13)]
	[InlineData(2, true, 1 - 0.7f / 13)]
	public void ABlockScoresAndSlowsTheBallAndBouncesIt(byte type, bool bounces, float slowing) {
		Board(All(type));
		Shoot(0.5f, 0, 0, 1);
		var (before, after, turned) = RunToHit(() => camRay.score > 0);
		Assert.Equal(1, camRay.score);
		Assert.Equal(bounces, turned);
		Assert.Equal(before * slowing, after, 1);
		Assert.Equal(type == 2 ? 1.4f : 0.7f, Host.ball.transform.localScale.x);
		Assert.True(Shown("digit 1") && Shown("combo"));
		Assert.Equal(type == 0 ? new string[0] : new[] { "music/cube" + type + "Audio" }, Engine.sounds);
	}

	[Fact]
	public void AnotherBlockShrinksTheGrownBall() {
		Board(All(5));
		Host.ball.transform.localScale = new Vector3(1.4f, 1.4f, 1);
		Shoot(0.5f, 0, 0, 1);
		RunToHit(() => camRay.score > 0);
		Assert.Equal(0.7f, Host.ball.transform.localScale.x);
	}

	// Type 3 sets the speed, type 4 takes a part of it and type 5 heals, each by the streak.
	[Theory]
	[InlineData(3, 0, "spd+", 170f)]
	[InlineData(3, 2, "spd++", 204f)]
	[InlineData(3, 5, "spd+++", 243.1f)]
	[InlineData(4, 0, "spd--", (1 - 0.7f / 13) * (1 - 0.7f / 4))]
	[InlineData(4, 2, "spd-", (1 - 0.7f / 13) * (1 - 0.7f / 5))]
	[InlineData(5, 0, "hp+", 1f)]
	[InlineData(5, 2, "hp++", 2f)]
	public void BuffBlocksGoByTheStreak(byte type, short streak, string message, float expected) {
		Board(All(type));
		pyMove.hitNum = streak;
		pyMove.hp = 0;
		Shoot(0.5f, 0, 0, 1);
		var (before, after, _) = RunToHit(() => camRay.score > 0);
		Assert.True(Shown(message));
		Assert.Contains("music/cube" + type + "Audio", Engine.sounds);
		// Type 3 is checked as a speed and type 4 as a ratio: at streak 0 the ratio is 0.946 ×
		// 0.825 ≈ 0.781, and at streak 2 it is 0.946 × 0.86 ≈ 0.814.
		if (type == 3) Assert.Equal(expected, after, 1);
		if (type == 4) Assert.Equal(expected, after / before, 3);
		if (type == 5) Assert.Equal(expected, pyMove.hp);
	}

	[Theory]
	[InlineData(0, "00..00", "0....0")]
	[InlineData(2, "0....0", "0....0")]
	public void AType1BlockBlastsTheBlocksItReachesAndSetsOffTheType1AmongThem(short streak, string top, string below) {
		// At streak 0 the top row loses its middle two blocks and the lower row all but its ends;
		// at streak 2 both rows keep only their ends.
		Board(Row("000000"), Row("001100"));
		pyMove.hitNum = streak;
		Shoot(0.5f, 0, 0, 1);
		Host.Wait(0.5f);
		Assert.Equal(top + "|" + below, Rows[1] + "|" + Rows[2]);
	}

	[Fact]
	public void TheTwoHitBlockCracksAtTheFirstHitAndGoesAtTheNext() {
		Board(All(6));
		Transform block = camRay.listCube[3];
		Shoot(0.5f, 0, 0, 1);
		Assert.True(RunToHit(() => pyMove.hitNum > 0).turned);
		Assert.Equal("cube6 cracked", block.renderer.material.mainTexture.name);
		// A first CubeDestroy after the hit neither counts as a hit nor removes the cracked block;
		// a second one takes it out by the next frame and scores one point.
		block.SendMessage("CubeDestroy");
		Assert.Equal(1, pyMove.hitNum);
		Host.Wait(0.25f);
		Assert.Equal("666666", Rows[1]);
		block.SendMessage("CubeDestroy");
		Engine.Frame();
		Assert.Equal("666.66", Rows[1]);
		Assert.Equal(1, camRay.score);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	public void TheFifthHitOfAShotGivesTheBonusOfItsBlock(byte type) {
		Board(All(type), All(0), All(0), All(0), All(0), Row("100000"), Row("000001"));
		pyMove.hitNum = 4;
		pyMove.hp = 1;
		Shoot(0.5f, 3.6f, 0, -1);
		Host.Wait(0.1f);
		Assert.True(Shown("bonus " + type));
		if (type == 1) Assert.DoesNotContain('1', string.Concat(Rows));
		if (type == 2 || type == 3) Assert.Equal($"{type}{type}...{type}", Rows[1]);
		if (type == 4) Assert.Equal("......", Rows[7]);
		if (type == 5) Assert.Equal(3, pyMove.hp);
		// Runs up to 600 frames, ten seconds, for actionNum to leave 1: type 0 ends in 0 and the
		// others in 2.
		for (int i = 0; i < 600 && camRay.actionNum == 1; i++) Engine.Frame();
		Assert.Equal(0, pyMove.hitNum);
		Assert.Equal(type == 0 ? 0 : 2, camRay.actionNum);
		Host.Wait(3);
		Assert.False(Shown("bonus " + type));
		Assert.Equal(type != 0, Engine.sounds.Contains("music/fall"));
	}

	[Fact]
	public void CreateFakeMovesTheBlocksDownARowAndPlacesTheGivenRow() {
		Board(Row("012345"));
		// The old row drops from index 1 to 2, and the given row fills index 1.
		Host.cam.CreateFake(Row("543216"));
		Land();
		Assert.Equal("......|543216|012345|......", string.Join("|", Rows.Take(4)));
	}

	[Fact]
	public void ParticlesAndBlastsRemoveThemselvesAfterTheirTime() {
		Board(Row("010000"));
		int Count(string name) => Engine.scene.Count(g => g.name == name + "(Clone)");
		camRay.listCube[1].SendMessage("CubeDestroy");
		// Blasts last 0.3 s and particles 1 s, as Host.Build sets them, so at 0.25 s both remain,
		// at 0.4 s only particles, and at 1.1 s neither.
		Host.Wait(0.25f);
		Assert.Equal((1, 3), (Count("blast"), Count("particles")));
		Host.Wait(0.15f);
		Assert.Equal((0, 3), (Count("blast"), Count("particles")));
		Host.Wait(0.7f);
		Assert.Equal(0, Count("particles"));
	}
}
