/*
 * End-to-end tests of the game, driven through a simulated host. Each test resets the scripts'
 * static state with Given's helpers, then moves time forward with Host.Wait or Engine.Frame and
 * feeds in taps and touch phases. It then checks static fields on camRay and pyMove, the on-screen
 * texts, the recorded sounds and opened URLs, and the board read back as rows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Given;

public class GameTests {
	[Fact]
	public void TitleShowsTheBestScoreTurnsTheMusicOffAndOnAndOpensTheWebsite() {
		NewStart();
		// NewStart deleted the prefs file, so this score is the only one saved, and the wait gives
		// the title a chance to show it.
		PlayerPrefs.SetInt("bestScore", 12);
		Host.Wait(0.1f);
		Assert.True(Shown("BestScore 12"));
		var music = Host.cam.GetComponent<AudioSource>();
		Press("BGM\nOFF");
		Assert.False(music.isPlaying);
		// The ON label has a space before its line break, so Press must match it exactly.
		Press("BGM \nON");
		Assert.True(music.isPlaying);
		Assert.Equal("title music", Engine.sounds.Last());
		Press("Game\nInfo");
		Assert.Contains(Engine.screen, i => i.kind == "Window" && i.text == "Game Info");
		Press("GaldeRo website");
		Assert.Equal("http://home.example/creationDetail.php?sn=1000000", Assert.Single(Engine.urls));
	}

	[Fact]
	public void StartPlacesTwoRowsAndShowsTheTutorialUntilATap() {
		NewStart();
		Host.Wait(0.1f);
		// Score and hp start away from their defaults so that the checks after start prove that
		// start resets them.
		camRay.score = 5;
		pyMove.hp = 1;
		Press("start");
		Assert.Equal(0, camRay.score);
		Assert.Equal(3, pyMove.hp);
		Host.Wait(2);
		Assert.True(Shown("tutorial"));
		Assert.Equal(2, camRay.actionNum);
		// Any row with no '.' counts as full, so this checks that only rows 1 and 2 are filled.
		Assert.Equal("......|full|full|......|......|......|......|......", string.Join("|", Rows.Select(r => r.Contains('.') ? r : "full")));
		// While the tutorial shows, actionNum is 2, and the tap brings it back to 0.
		Host.Tap(240, 400);
		Assert.False(Shown("tutorial"));
		Assert.Equal(0, camRay.actionNum);
	}

	[Fact]
	public void ADragTurnsAndGrowsTheArrowAndLaunchesTheBallTheOtherWay() {
		InGame();
		Transform arrow = Host.cam.arrow, ball = Host.ball.transform;
		// A tap with no drag must neither change actionNum nor move the ball.
		Host.Tap(100, 500);
		Host.Wait(0.5f);
		Assert.Equal(0, camRay.actionNum);
		Assert.Equal(new Vector3(0, -1, 0), ball.position);

		// Right and down on the screen: the arrow points that way and the ball goes left and up.
		Engine.Touch(TouchPhase.Began, new Vector2(240, 400), Vector2.zero);
		Engine.Frame();
		// A delta of (60, -60) gives a direction of (0.707, -0.707), and the ball should go the
		// opposite way.
		Engine.Touch(TouchPhase.Moved, new Vector2(300, 340), new Vector2(60, -60));
		Engine.Frame();
		Assert.True(arrow.localScale.x > 0.5f);
		Vector3 pointing = arrow.rotation * new Vector3(1, 0, 0);
		Assert.Equal(0.707f, pointing.x, 2);
		Assert.Equal(-0.707f, pointing.y, 2);
		Engine.Touch(TouchPhase.Ended, new Vector2(300, 340), Vector2.zero);
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(1, camRay.actionNum);
		Assert.Equal(0.5f, arrow.localScale.x);
		Assert.True(ball.position.x < 0 && ball.position.y > -1);
		// The ball moves along (-1, 1), so for example at (-0.3, -0.7), -x = 0.3 = y + 1.
		Assert.Equal(-ball.position.x, ball.position.y + 1, 3);
	}

	[Fact]
	public void ARoundBouncesStopsMovesTheBlocksDownAndChargesForTheBottomRow() {
		Board(Row("222222"));
		OneBlockAtTheBottom();
		// Slot 47 is 6 * 7 + 5, the last slot of row 7, where OneBlockAtTheBottom puts its block.
		Assert.Equal("......|......|222222|......|......|......|......|.....0", string.Join("|", Rows));

		Shoot(0, -1, 1, 0);
		float right = 0;
		// The highest x over 30 frames shows the ball reached the right side and then came back
		// more than one unit.
		for (int i = 0; i < 30; i++, Engine.Frame()) right = System.Math.Max(right, Host.ball.transform.position.x);
		Assert.True(right > 2 && Host.ball.transform.position.x < right - 1);
		Host.Wait(4);
		Vector3 stopped = Host.ball.transform.position;
		Host.Wait(2);
		Assert.Equal(stopped, Host.ball.transform.position);
		Assert.Equal(0, camRay.actionNum);
		// The block left on the bottom row costs one hp, so hp goes from 3 to 2.
		Assert.Equal(2, pyMove.hp);
		Assert.Contains("music/hited", Engine.sounds);
		Assert.DoesNotContain('.', Rows[1]);
		Assert.Equal("......|......|222222|......|......|......|......", string.Join("|", Rows.Where((r, i) => i != 1)));
	}

	[Fact]
	public void AtNoHPTheGameEndsSavesTheBestScoreAndGoesBackToTheTitle() {
		InGame();
		OneBlockAtTheBottom();
		camRay.score = 7;
		pyMove.hp = 1;
		// With one hp and a block on the bottom row, the next round ends the game.
		Host.cam.NextRound();
		Host.Wait(1);
		Assert.Equal(0, pyMove.hp);
		Host.Wait(1.5f);
		Assert.True(RenderSettings.ambientLight.r < 0.41f);
		Assert.Contains("music/fail2", Engine.sounds);
		Assert.Equal(7, PlayerPrefs.GetInt("bestScore"));
		var texts = Engine.screen.Select(i => i.text).ToList();
		Assert.Contains("Result", texts);
		// The best score is the text that comes right after the "Best:" label.
		Assert.Equal("7", texts[texts.IndexOf("Best:") + 1]);

		Press("back to title");
		// Once the dots are trimmed, nothing should be left, meaning no block remains.
		Assert.Equal("", string.Concat(Rows).Trim('.'));
		Assert.True(Shown("start"));
		Assert.Equal(1, RenderSettings.ambientLight.r);
	}

	[Fact]
	public void TheExamplePlaysFromTypedCommands() {
		NewStart();
		var output = new StringWriter();
		// The comment line and the blank line are not reported; only "fly" is.
		Host.Run(new StringReader("# start\n\ntap 240 700\nfly\ntap 240 400\nwait 2\n"), output);
		var lines = output.ToString().Split('\n');
		Assert.Equal("not a command: fly", Assert.Single(lines, l => l.StartsWith("not")));
		Assert.Contains("sounds: music/fall, music/fall, game music", lines);
		Assert.Equal(3, lines.Count(l => l.StartsWith("ball (0.00, -1.00)")));
		Assert.Equal("Label (80,782 220x40) HP 3 / 3", lines.Last(l => l.StartsWith("Label (80")));
	}
}
