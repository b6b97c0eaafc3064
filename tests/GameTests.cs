// The jobs of the game, each through the scripts as the example host joins them, then the rules they
// rest on. The engine stand-in is shared state: the tests run one at a time, from cleared prefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so the prefs are emptied before every one, and
	/// each Boot then acts as a first launch unless the test sets a key first.
	/// </summary>
	public GameTests()
	{
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Destroyed objects leave the engine's object list, so a matched pair drops out of this list
	/// once its delayed destroy has run.
	/// </summary>
	static List<GameObject> Board() => GameObject.FindGameObjectsWithTag("cards").ToList();

	static string Text(string field) => GameObject.Find(field).GetComponent<Text>().text;

	/// <summary>
	/// The card's world centre is turned into a screen pixel through the main camera. For example,
	/// at 1024 x 768 with camera size 384, one unit is one pixel, so a card at x 285 gives pixel
	/// 285 + 512 = 797. Host's click then presses there and runs one frame.
	/// </summary>
	static string Click(GameObject card)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(card.transform.position);
		return Host.Do("click " + point.x.ToString(CultureInfo.InvariantCulture) + " " + point.y.ToString(CultureInfo.InvariantCulture));
	}

	// The sprite that the host's show lists for this card.
	static string Shown(GameObject card)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(card.transform.position);
		string at = Math.Round(point.x) + " " + Math.Round(point.y) + " ";
		// The card's pixel is rounded the same way Show rounds it, so exactly one line should
		// start with it; Single throws when no line or more than one line matches.
		return Host.Do("show").Split('\n').Single(line => line.StartsWith(at)).Substring(at.Length);
	}

	/// <summary>
	/// A card's back sprite carries "cardfon" in its name (Job02 matches card256cardfon01 or 02),
	/// so any other sprite counts as its face.
	/// </summary>
	static bool FaceUp(GameObject card) => !Shown(card).Contains("cardfon");

	// Deals board 1 and waits until the preview is over and clicks are open.
	static List<IGrouping<string, GameObject>> DealBoardOne()
	{
		// The 5.5 seconds cover the preview that opens the board. Each pair's two cards share a
		// name, so GroupBy yields one group per pair, three for board 1.
		Host.Do("send Cards Resp 1");
		Host.Do("wait 5.5");
		return Board().GroupBy(card => card.name).ToList();
	}

	static string PlayBoardOne()
	{
		string seen = string.Empty;
		foreach (IGrouping<string, GameObject> pair in DealBoardOne())
		{
			// The 0.2 s gap lets the first card register before the second click, and the 0.7 s
			// after it outlasts the six tenths a match needs before it goes (see the Play test on
			// matches).
			seen += Click(pair.First()) + Host.Do("wait 0.2");
			seen += Click(pair.Last()) + Host.Do("wait 0.7");
		}
		return seen;
	}

	[Fact]
	public void Job01_FirstLaunchSeedsTheTable_ASavedOneIsKept()
	{
		Host.Boot(1024, 768);
		// On first launch all five slots are seeded with 740700 and "-----"; a second Boot must
		// not overwrite values already saved.
		for (int slot = 1; slot <= 5; slot++)
		{
			Assert.Equal(740700f, PlayerPrefs.GetFloat("CardScore" + slot));
			Assert.Equal("-----", PlayerPrefs.GetString("CardPlayer" + slot));
		}
		PlayerPrefs.SetFloat("CardScore1", 12.5f);
		PlayerPrefs.SetString("CardPlayer1", "Ann");
		Host.Boot(1024, 768);
		Assert.Equal(12.5f, PlayerPrefs.GetFloat("CardScore1"));
		Assert.Equal("Ann", PlayerPrefs.GetString("CardPlayer1"));
	}

	[Fact]
	public void Job02_DealBoardOne_SixCardsFaceDownOnTheirSlots()
	{
		Host.Boot(1024, 768);
		Host.Do("send Cards Resp 1");
		Host.Do("wait 0.5");
		string[] shown = Host.Do("show").Split('\n', StringSplitOptions.RemoveEmptyEntries);
		// Six cards plus the closing "camera size" line. The first seven characters are the
		// rounded pixel, and the rest is the sprite shown, which is the same back for all six.
		Assert.Equal(7, shown.Length);
		Assert.Equal(new[] { "227 524", "512 524", "797 524", "227 254", "512 254", "797 254" }, shown.Take(6).Select(line => line.Substring(0, 7)));
		Assert.Single(shown.Take(6).Select(line => line.Substring(8)).Distinct());
		// The back sprite's name follows the 256-pixel set chosen for a height of 768 or less.
		Assert.Matches("^card256cardfon0[12]$", shown[0].Substring(8));
		Assert.Equal("camera size 384", shown[6]);
	}

	[Fact]
	public void Job03_PreviewShowsAllFacesThenHidesThemAndStartsTheClock()
	{
		Host.Boot(1024, 768);
		Host.Do("send Cards Resp 1");
		// At 0.9 s all cards are still face down, and by 1.3 s every face shows. The clock stays
		// blank until the preview ends, by 4.3 s, when the faces hide again and the seconds read
		// "0".
		Host.Do("wait 0.9");
		Assert.DoesNotContain(Board(), FaceUp);
		Host.Do("wait 0.4");
		Assert.All(Board(), card => Assert.True(FaceUp(card)));
		Assert.Equal(string.Empty, Text("scoreTextSec"));
		Host.Do("wait 3");
		Assert.DoesNotContain(Board(), FaceUp);
		Assert.Equal("0", Text("scoreTextSec"));
	}

	[Fact]
	public void Job04_APairVanishes_AMissAndTheSameCardAgainDoNothing()
	{
		Host.Boot(1024, 768);
		IGrouping<string, GameObject> pair = DealBoardOne()[0];
		// Pixel 5, 5 lies outside every card on this board, so the click hits nothing. The same
		// card clicked twice must stay turned and not pair with itself.
		Host.Do("click 5 5");
		Host.Do("wait 0.2");
		Click(pair.First());
		Host.Do("wait 0.2");
		Click(pair.First());
		Host.Do("wait 0.2");
		Assert.True(FaceUp(pair.First()));
		Click(pair.Last());
		Host.Do("wait 0.7");
		Assert.Equal(4, Board().Count);
		Assert.DoesNotContain(Board(), card => card.name == pair.Key);
		// A card left turned when a new board is dealt does not pair with the new board's first card.
		Click(Board()[0]);
		Host.Do("wait 0.2");
		pair = DealBoardOne()[0];
		Click(pair.First());
		Host.Do("wait 0.2");
		Click(pair.Last());
		Host.Do("wait 0.7");
		Assert.Equal(4, Board().Count);
	}

	[Fact]
	public void Job05_TheClockCountsFromTheEndOfThePreview()
	{
		Host.Boot(1024, 768);
		Host.Do("send Cards Resp 1");
		// At 6.5 s after the deal the clock fields read 0, "2" and "4".
		Host.Do("wait 6.5");
		Assert.Equal(new[] { "0", "2", "4" }, new[] { Text("scoreTextMin"), Text("scoreTextSec"), Text("scoreTextSec10") });
	}

	[Fact]
	public void Job06_TheLastPairEndsTheGameWithANewRecord()
	{
		Host.Boot(1024, 768);
		string seen = PlayBoardOne();
		// Finishing the last pair sets PauseButton and then RecordNew with no state in between.
		// RecordNew makes the host send ShowInputField, which shows the new-record panel.
		Assert.Contains("FSM: PauseButton\nFSM: RecordNew\n", seen);
		Assert.Matches("^0 : [0-9]+ : [0-9]$", Text("resultText"));
		Assert.Contains("UI shown: c1024-newrecord (Cards)", seen);
	}

	[Fact]
	public void Job07_ARecordIsSavedUnderTheBoardAndShownInTheTable()
	{
		Host.Boot(1024, 768);
		PlayBoardOne();
		Host.Do("type Ann");
		Host.Do("send Cards WritePlayerRecord");
		Host.Do("send Cards ViewRecords");
		// The result reads "m : s : t". Joined with ":" and followed by three spaces and the name,
		// it must equal the first line of the table, for board 1.
		string[] result = Text("resultText").Split(" : ");
		Assert.Equal("Ann", PlayerPrefs.GetString("CardPlayer1"));
		Assert.Equal(string.Join(":", result) + "   Ann", Text("recordsText").Split('\n')[0]);
	}

	[Fact]
	public void Job08_PauseStopsTheClockAndClicks_ResumeRestartsThem()
	{
		Host.Boot(1024, 768);
		IGrouping<string, GameObject> pair = DealBoardOne()[0];
		Host.Do("send UI PauseOnOff");
		string clock = Text("scoreTextSec") + Text("scoreTextSec10");
		// While paused, a 3-second wait must change nothing a player sees, so the host reports an
		// empty string.
		Assert.Equal(string.Empty, Host.Do("wait 3"));
		Assert.Equal(clock, Text("scoreTextSec") + Text("scoreTextSec10"));
		Host.Do("send UI PauseOnOff");
		Assert.Contains("scoreTextSec = 4", Host.Do("wait 3"));
		// mousePause blocks clicks without stopping time, and mousePlay opens them again.
		// timeStart restores a timeScale of 1 and setTimersZero restarts the seconds at "0".
		Host.Do("send Cards mousePause");
		Click(pair.First());
		Host.Do("wait 0.2");
		Assert.False(FaceUp(pair.First()));
		Host.Do("send Cards mousePlay");
		Click(pair.First());
		Host.Do("wait 0.2");
		Assert.True(FaceUp(pair.First()));
		Host.Do("send UI PauseOnOff");
		Host.Do("send Menu timeStart");
		Assert.Equal(1, Time.timeScale);
		Host.Do("send Cards setTimersZero");
		Host.Do("wait 0.1");
		Assert.Equal("0", Text("scoreTextSec"));
	}

	[Fact]
	public void Job09_ThePixelCameraFollowsTheScreen()
	{
		Host.Boot(1024, 768);
		Assert.Equal(384, Camera.main.orthographicSize);
		Assert.Equal((0.5f, 0.5f), (CameraScript.KX, CameraScript.KY));
		// A height of 1025 is past 768, which takes the camera from size 384 to 512.
		Host.Do("screen 1024 1025");
		Assert.Equal(512, Camera.main.orthographicSize);
	}

	[Fact]
	public void Job10_LoadingSetsLevelZeroOnFirstLaunchOnlyAndOpensTheCards()
	{
		// Boot's output must report scene 5, and the Loading object from scene 0 must be gone,
		// because loading a scene clears the old scene's objects.
		Assert.Contains("scene 5 loaded", Host.Boot(1024, 768));
		Assert.NotNull(GameObject.Find("Cards"));
		Assert.Null(GameObject.Find("Loading"));
		Assert.Equal(0, PlayerPrefs.GetInt("LevelNumber"));
		PlayerPrefs.SetInt("LevelNumber", 3);
		Host.Boot(1024, 768);
		Assert.Equal(3, PlayerPrefs.GetInt("LevelNumber"));
	}

	[Fact]
	public void Job11_SoundOnAndOff()
	{
		Host.Boot(1024, 768);
		Host.Do("send UI SoundOff");
		Assert.Equal(0, PlayerPrefs.GetInt("soundState"));
		Host.Do("send UI SoundOn");
		Assert.Equal(1, PlayerPrefs.GetInt("soundState"));
		// SoundMute and SoundUnmute each move the mixer to one snapshot, and the host reports only
		// that change, nothing else.
		Assert.Equal("mixer: SoundOff\n", Host.Do("send Menu SoundMute"));
		Assert.Equal("mixer: SoundOn\n", Host.Do("send Menu SoundUnmute"));
	}

	[Fact]
	public void Job12_AChosenLevelIsSavedAtOnce()
	{
		Host.Boot(1024, 768);
		string saved = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		Host.Do("send Menu SetLevelNumber 4");
		Assert.Equal(4, PlayerPrefs.GetInt("LevelNumber"));
		// Saved lines hold key, type and value separated by tabs. SetLevelNumber writes the file
		// at once, while a plain SetInt reaches the file only through SavePrefs.
		Assert.Contains("LevelNumber\tint\t4", File.ReadAllText(saved));
		PlayerPrefs.SetInt("LevelNumber", 2);
		Host.Do("send Menu SavePrefs");
		Assert.Contains("LevelNumber\tint\t2", File.ReadAllText(saved));
	}

	[Fact]
	public void Job13_TheNameFieldIsShownForANewRecord()
	{
		Host.Boot(1024, 768);
		Assert.Equal("UI shown: c1024-newrecord (Cards)\n", Host.Do("send UI ShowInputField"));
	}

	[Fact]
	public void Dealing_EachBoardReplacesTheLast_InPairsOnOwnSlots_WithSpritesFoundByName()
	{
		Host.Boot(1024, 768);
		// Boards 1 to 5 hold 6, 12, 20, 30 and 42 cards, drawn from the 256, 170, 128, 105 and 85
		// pixel sets. For example, a board-3 face sprite is "card128" plus its child's name, and
		// its collider is 128 wide.
		int[] counts = { 6, 12, 20, 30, 42 }, sizes = { 256, 170, 128, 105, 85 };
		for (int board = 1; board <= 5; board++)
		{
			Host.Do("send Cards Resp " + board);
			Host.Do("wait 0.1");
			List<GameObject> cards = Board();
			Assert.Equal(counts[board - 1], cards.Count);
			Assert.All(cards.GroupBy(card => card.name), pair => Assert.Equal(2, pair.Count()));
			Assert.Equal(cards.Count, cards.Select(card => (card.transform.position.x, card.transform.position.y)).Distinct().Count());
			Assert.Single(cards.Select(card => card.GetComponent<SpriteRenderer>().sprite.name).Distinct());
			Assert.All(cards, card => Assert.Equal("card" + sizes[board - 1] + card.transform.GetChild(0).name, card.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name));
			Assert.All(cards, card => Assert.Equal(sizes[board - 1], card.GetComponent<BoxCollider2D>().size.x));
		}
	}

	[Theory]
	[InlineData(800, 600, 256, 285, 140)]
	[InlineData(1920, 1080, 512, 570, 280)]
	public void Dealing_TheHeightChoosesTheSetAndScalesTheSlots(int width, int height, int cardSize, float x, float y)
	{
		Host.Boot(width, height);
		Host.Do("send Cards Resp 1");
		// Slots scale by the height over 768, or over 1536 above 768. For example, at 800 x 600
		// rel is 600 / 768 = 0.78125, so the rightmost card sits at x 285 × 0.78125 ≈ 222.7. At
		// 1920 x 1080 rel is 1080 / 1536 = 0.703125.
		float rel = height / (height <= 768 ? 768f : 1536f);
		List<GameObject> cards = Board();
		Assert.All(cards, card => Assert.Equal((cardSize, rel), (card.GetComponent<BoxCollider2D>().size.x, card.transform.localScale.x)));
		Assert.Equal(x * rel, cards.Max(card => card.transform.position.x));
		Assert.Equal(y * rel, cards.Max(card => card.transform.position.y));
	}

	[Fact]
	public void Play_ClicksStayClosedThroughThePreviewAndTheClocksFirstSecond()
	{
		Host.Boot(1024, 768);
		Host.Do("send Cards Resp 1");
		Host.Do("wait 2");
		GameObject card = Board()[0];
		Click(card);
		// The clicks at 2 s (the preview) and 4.5 s (the clock's first second) are ignored, so the
		// card stays down. The click at 5.3 s turns it.
		Host.Do("wait 2.5");
		Click(card);
		Host.Do("wait 0.3");
		Assert.False(FaceUp(card));
		Host.Do("wait 0.5");
		Click(card);
		Host.Do("wait 0.3");
		Assert.True(FaceUp(card));
	}

	[Fact]
	public void Play_AWrongPairTurnsBack_AMatchGoesOnlyAfterSixTenths()
	{
		Host.Boot(1024, 768);
		List<IGrouping<string, GameObject>> pairs = DealBoardOne();
		GameObject first = pairs[0].First(), other = pairs[1].First();
		Click(first);
		Host.Do("wait 0.2");
		Click(other);
		Host.Do("wait 0.3");
		Assert.True(FaceUp(first) && FaceUp(other));
		// A wrong pair stays up at 0.5 s after the second click and is back down by 1.0 s.
		Host.Do("wait 0.5");
		Assert.False(FaceUp(first) || FaceUp(other));
		Click(first);
		Host.Do("wait 0.2");
		Click(pairs[0].Last());
		Host.Do("wait 0.5");
		// A match is still on the board 0.5 s after the second click and gone by 0.7 s.
		Assert.Equal(6, Board().Count);
		Host.Do("wait 0.2");
		Assert.Equal(4, Board().Count);
	}

	[Fact]
	public void Records_ATimeNotBelowTheBoardsRecordIsNoRecord()
	{
		// A saved best of 1 second cannot be beaten by any play, so the game ends in RecordNo and
		// no panel is shown.
		PlayerPrefs.SetFloat("CardScore1", 1);
		Host.Boot(1024, 768);
		string seen = PlayBoardOne();
		Assert.Contains("FSM: PauseButton\nFSM: RecordNo\n", seen);
		Assert.DoesNotContain("UI shown", seen);
	}

	[Fact]
	public void Records_TheTallSetUsesItsOwnResultTextAndNameField()
	{
		Host.Boot(2048, 1536);
		PlayBoardOne();
		Assert.Equal(string.Empty, Text("resultText"));
		Assert.Matches("^0 : [0-9]+ : [0-9]$", Text("resultText2048"));
		Host.Do("type Bob");
		Host.Do("send Cards WritePlayerRecord");
		Assert.Equal("Bob", PlayerPrefs.GetString("CardPlayer1"));
	}

	[Fact]
	public void Records_TheTableShowsEachSlotAsTheTimerCountsIt()
	{
		Host.Boot(1024, 768);
		PlayerPrefs.SetFloat("CardScore2", 83.25f);
		PlayerPrefs.SetString("CardPlayer2", "Ann");
		PlayerPrefs.SetFloat("CardScore3", 0.5f);
		Host.Do("send Cards ViewRecords");
		// The seeded 740700 reads as 12345:0:0, since 740700 = 12345 × 60. The value 83.25 reads
		// as 1:23:2, one minute and 23 seconds plus tenths.
		Assert.Equal(new[] { "12345:0:0   -----", "1:23:2   Ann", "0:0:0   -----" }, Text("recordsText").Split('\n').Take(3));
	}

	[Theory]
	[InlineData(1136, 640, 0.555f, 0.417f)]
	[InlineData(800, 600, 0.625f, 0.521f)]
	public void Camera_KXAndKYFollowTheWidth(int width, int height, float kx, float ky)
	{
		Host.Boot(width, height);
		Assert.Equal((kx, ky), (CameraScript.KX, CameraScript.KY));
	}
}
