/*
 * A pairs memory game on one MonoBehaviour. Start loads the card sprites and chooses a small or
 * large layout set from the screen height. Resp deals a shuffled board of matching pairs for board
 * 1 to 5 and calls StartGame, which arms a timed preview that Update plays out before timed play
 * begins. Update then turns clicked cards over, compares the pair by object name, removes matches
 * and, once cardsLeft reaches 0, compares the time with the saved record and sets PlayMakerFSM
 * states. Best times and names live in PlayerPrefs under CardScoreN and CardPlayerN, which Awake
 * seeds, ViewRecords formats and WritePlayerRecord overwrites.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]

public class CardScript : MonoBehaviour 
{
	/// <summary>
	/// Name of the first card picked in a turn; empty means no card is picked yet. Both copies of a
	/// pair get the same name in Resp, so a name match is a pair match.
	/// </summary>
	private string name01 = string.Empty;
	private string name02 = string.Empty;
	/// <summary>
	/// The card objects picked this turn, kept so they can be turned back or destroyed after the
	/// second pick.
	/// </summary>
	private GameObject find01;
	private GameObject find02;
	/// <summary>
	/// Cards still in play; Update ends the game when this reaches 0 while gameBegin is 2.
	/// </summary>
	private int cardsLeft;
	/// <summary>
	/// Record slot 1 to 5 for the current board, set by Resp and used to build the PlayerPrefs
	/// keys.
	/// </summary>
	private int gameNum = 1;
	/// <summary>
	/// Gate for click handling; gamePauseClick clears it and sets it again after a delay.
	/// </summary>
	private bool mouseClick;
	private bool pauseTimer;
	/// <summary>
	/// 1 while the preview sequence runs, 2 during timed play, and 0 before the first game and
	/// after a game ends.
	/// </summary>
	private int gameBegin;
	private float startTime;
	private float playTime;
	private float record;
	/// <summary>
	/// Each tempTime field is a Time.time deadline and each tempTimeOn flag lets its preview step
	/// run once.
	/// </summary>
	private float tempTime1;
	private bool tempTimeOn1;
	private float tempTime2;
	private bool tempTimeOn2;
	private float tempTime3;
	private bool tempTimeOn3;
	private float pauseSec;
	private int minutes;
	private int seconds;
	private int seconds10;
	private string timer;
	/// <summary>
	/// 768 or 1536 after Start; selects the layout table and which of the two UI Text sets is
	/// written.
	/// </summary>
	private int res;
	private int[] cardSizes = new int[5];
	private Sprite[] AllSprites;
	/// <summary>
	/// Factor from the layout's reference height to the real screen height, applied to card
	/// positions and scale.
	/// </summary>
	private float rel;
	
	/// <summary>
	/// UI used when res is 768; the fields ending in 2048 are used when res is 1536.
	/// </summary>
	public Text scoreTextMin;
    public Text scoreTextSec;
    public Text scoreTextSec10;
    public Text recordsText;
    public Text resultText;
    public InputField namePlayerField;
    
    public Text scoreTextMin2048;
    public Text scoreTextSec2048;
    public Text scoreTextSec102048;
    public Text recordsText2048;
    public Text resultText2048;
    public InputField namePlayerField2048;
    
    public PlayMakerFSM ScriptFSM;
    
    public Material Materials;
    public Material Material128fon;
    public Material Material128card;
    public Material Material340fon;
    public Material Material340card;
    public Material Material512fon;
    public Material Material512card;
	
	public virtual void Awake() 
	{
		// Only CardScore1 is checked, so all ten keys are written together on first run. The
		// seeded time is what the first finished game on each board is compared against.
		if (!PlayerPrefs.HasKey("CardScore1"))
		{
			PlayerPrefs.SetFloat("CardScore1", 740700);
			PlayerPrefs.SetFloat("CardScore2", 740700);
			PlayerPrefs.SetFloat("CardScore3", 740700);
			PlayerPrefs.SetFloat("CardScore4", 740700);
			PlayerPrefs.SetFloat("CardScore5", 740700);
			PlayerPrefs.SetString("CardPlayer1", "-----");
			PlayerPrefs.SetString("CardPlayer2", "-----");
			PlayerPrefs.SetString("CardPlayer3", "-----");
			PlayerPrefs.SetString("CardPlayer4", "-----");
			PlayerPrefs.SetString("CardPlayer5", "-----");
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Screens up to 768 pixels high use the small card set; taller ones use the double-size set.
	/// cardSizes holds one size per board, indexed by tNum - 1.
	/// </summary>
	public virtual void Start() 
	{
		// Loaded once here; SearchInArray later finds each card sprite in this array by exact
		// name.
		AllSprites = Resources.LoadAll<Sprite>("01_cards/cards/");
		// The two branches cover every height, so res, cardSizes and rel are always set after
		// Start.
		if (Screen.height <= 768)
		{
			res = 768;
			cardSizes = new int[]{ 256, 170, 128, 105, 85 };
			// Example: a 600-pixel screen gives rel 0.78125, and a 1080-pixel screen takes the
			// other branch with rel 1080/1536 = 0.703125.
			rel = Screen.height / 768f;
		}
		else if (Screen.height > 768) 
		{
			res = 1536;
			cardSizes = new int[]{ 512, 340, 256, 210, 170 };
			rel = Screen.height / 1536f;
		}
	}

	public virtual void Update() 
	{
		// The clock runs only during play while cards remain. The three digits go to whichever
		// Text set matches res.
		if ((cardsLeft != 0) && (gameBegin == 2)) 
		{
			Timer();
			if (res == 768) 
			{
				scoreTextMin.text = minutes.ToString();
				scoreTextSec.text = seconds.ToString();
				scoreTextSec10.text = seconds10.ToString();				
			}
			else if (res == 1536)
			{
				scoreTextMin2048.text = minutes.ToString();
				scoreTextSec2048.text = seconds.ToString();
				scoreTextSec102048.text = seconds10.ToString();
			}
		}
		// Preview: one second after StartGame every card turns over, stays turned for three
		// seconds and turns back. Cards are then made clickable.
		if (gameBegin == 1) 
		{
			if ((tempTime1 < Time.time) && (tempTimeOn1 == true)) 
			{
				// Every tagged card turns a half turn over 0.2 seconds, and the three-second
				// deadline for turning back is set.
				foreach (GameObject oneCard in GameObject.FindGameObjectsWithTag("cards"))
					StartCoroutine(Rotation(oneCard.transform, new Vector3( 0, -180, 0), 0.2f));
				tempTime1 = 0;
				tempTimeOn1 = false;
				tempTimeOn2 = true;
				tempTime2 = Time.time + 3;
			}
			if ((tempTime2 < Time.time) && (tempTimeOn2 == true)) 
			{
				foreach (GameObject oneCard in GameObject.FindGameObjectsWithTag("cards"))
					StartCoroutine(Rotation(oneCard.transform, new Vector3( 0, 180, 0), 0.2f));
				tempTime2 = 0;
				tempTimeOn2 = false;
				tempTimeOn3 = true;
			}
			// This check follows the flip back, so it runs in the same frame. Layer 0 makes cards
			// hittable, because cards are created on layer 2 (Ignore Raycast), which the default
			// raycast mask skips. The clock starts here, and clicks stay blocked for one more
			// second.
			if (tempTimeOn3 == true) 
			{
				foreach (GameObject oneCard in GameObject.FindGameObjectsWithTag("cards"))
					oneCard.layer = 0;
				tempTimeOn3 = false;
				startTime = Time.time;
				gameBegin = 2;
				StartCoroutine(gamePauseClick(1));
			}
		}
		if ( (Input.GetMouseButtonDown(0)) && (mouseClick == true) && (cardsLeft != 0)) 
		{
			// The raycast has a zero direction, so it only returns a collider that lies under the
			// clicked world point.
			Vector3 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D hitInfo = Physics2D.Raycast(clickPoint, Vector2.zero);
			// Input is closed before the branches; a click that hits no card reopens it in the
			// final else.
			mouseClick = false;
			// First pick of a turn. Moving the card to layer 2 makes a second click on the same
			// card miss, so a card cannot pair with itself.
			if (( hitInfo.collider != null ) && ( name01 == string.Empty ) && ( hitInfo.collider.gameObject.tag == "cards" )) 
			{
				find01 = hitInfo.collider.gameObject;
				find01.layer = 2;
				name01 = hitInfo.collider.name;
				StartCoroutine(Rotation(find01.transform, new Vector3( 0, 180, 0), 0.1f));
				StartCoroutine(gamePauseClick(0.11f));
			}
			else if (( hitInfo.collider != null ) && ( name01 != string.Empty ) && ( hitInfo.collider.gameObject.tag == "cards" )) 
			{
				find02 = hitInfo.collider.gameObject;
				find02.layer = 2;
				name02 = hitInfo.collider.name;
				StartCoroutine(Rotation(find02.transform, new Vector3( 0, 180, 0), 0.1f));
				StartCoroutine(gamePause(0.11f));
			    // No match: both names are cleared now, BackRotation turns the cards back after
			    // 0.6 s, and clicks stay off for 0.71 s, which covers the 0.6 s wait plus the 0.1
			    // s turn.
			    if ( name01 != name02 ) 
			    {
					name01 = string.Empty;
					name02 = string.Empty;
					StartCoroutine(BackRotation(find01.transform, find02.transform));
					StartCoroutine(gamePauseClick(0.71f));
			    } 
			    else if ( name01 == name02 ) 
			    {
					name01 = string.Empty;
					name02 = string.Empty;
					Destroy(find01, 0.6f);
					Destroy(find02, 0.6f);
					cardsLeft = ( cardsLeft - 2 );
					StartCoroutine(gamePauseClick(0.61f));
			    }
			    // Both cards return to layer 0 at once; the click block started above keeps them
			    // from being picked during the delay.
			    find01.layer = 0;
			    find02.layer = 0;
			}
			else
				mouseClick = true;
		}
		// Runs once, because gameBegin is set to 0 inside. playTime still holds the value Timer
		// set earlier in this same frame.
		if ((cardsLeft == 0) && (gameBegin == 2)) 
		{
			ScriptFSM.Fsm.SetState("PauseButton");
			if (res == 768)
				resultText.text = minutes.ToString() + " : " + seconds.ToString() + " : " + seconds10.ToString();
			else if (res == 1536)
				resultText2048.text = minutes.ToString() + " : " + seconds.ToString() + " : " + seconds10.ToString();
			gameBegin = 0;
			mouseClick = false;
			// A lower time is better: only a time below the stored one in this board's slot
			// selects RecordNew. This method does not save it; WritePlayerRecord does.
			record = PlayerPrefs.GetFloat("CardScore" + gameNum);
			if (playTime < record)
				ScriptFSM.Fsm.SetState("RecordNew");
			else
				ScriptFSM.Fsm.SetState("RecordNo");
		}
	}

	public virtual void Resp(int tNum) 
	{
		// Removes the previous board and clears a half-finished pick before new cards are made.
		DestroyAll();
		// 22 names are enough for the largest board, which needs 21 distinct animals; each name
		// drawn is removed so no animal is dealt twice.
		ArrayList animalNames = new ArrayList(new string[]{  "cat01", "cat02", "cow01", "cow02", "dog01", "dog02", "goose01", "goose02", "horse01", "horse02", "mouse01", "mouse02", "pig01", "pig02", "rabbit01", "rabbit02", "goat01", "goat02", "donkey01", "donkey02", "chicken01", "chicken02" });
		// tNum must be 1 to 5; it indexes cardSizes and picks the card count and layout, and any
		// other value throws here, as cardSizes has no such index.
		int cardSize = cardSizes[tNum - 1];
		gameNum = tNum;
		int cardCount = 0 ;
		// Each count equals the length of the matching position table below.
		if (tNum == 1)
			cardCount = 6;
		else if (tNum == 2)
			cardCount = 12;
		else if (tNum == 3)
			cardCount = 20;
		else if (tNum == 4)
			cardCount = 30;
		else if (tNum == 5)
			cardCount = 42;
		ArrayList positions = new ArrayList();
		// Positions are in reference pixels for a 768-high screen and are scaled by rel when
		// placed. The 1536 tables use doubled x and y values.
		if ((res == 768) && (tNum == 1))
			positions = new ArrayList(new Vector3[]{ new Vector3( -285, 140, 0), new Vector3( 0, 140, 0), new Vector3( 285, 140, 0), new Vector3( -285, -130, 0), new Vector3( 0, -130, 0), new Vector3( 285, -130, 0) });
		else if ((res == 768) && (tNum == 2))
			positions = new ArrayList(new Vector3[]{ new Vector3( -300, 190, 300), new Vector3( -100, 190, 300), new Vector3( 100, 190, 300), new Vector3( 300, 190, 300), new Vector3( -300, 0, 300), new Vector3( -100, 0, 300), new Vector3( 100, 0, 300), new Vector3( 300, 0, 300), new Vector3( -300, -190, 300), new Vector3( -100, -190, 300), new Vector3( 100, -190, 300), new Vector3( 300, -190, 300) });
		else if ((res == 768) && (tNum == 3))
			positions = new ArrayList(new Vector3[]{ new Vector3( -340, 210, 300), new Vector3( -170, 210, 300), new Vector3( 0, 210, 300), new Vector3( 170, 210, 300), new Vector3( 340, 210, 300), new Vector3( -340, 70, 300), new Vector3( -170, 70, 300), new Vector3( 0, 70, 300), new Vector3( 170, 70, 300), new Vector3( 340, 70, 300), new Vector3( -340, -70, 300), new Vector3( -170, -70, 300), new Vector3( 0, -70, 300), new Vector3( 170, -70, 300), new Vector3( 340, -70, 300), new Vector3( -340, -210, 300), new Vector3( -170, -210, 300), new Vector3( 0, -210, 300), new Vector3( 170, -210, 300), new Vector3( 340, -210, 300) });
		else if ((res == 768) && (tNum == 4))
			positions = new ArrayList(new Vector3[]{ new Vector3( -360, 230, 300), new Vector3( -216, 230, 300), new Vector3( -72, 230, 300), new Vector3( 72, 230, 300), new Vector3( 216, 230, 300), new Vector3( 360, 230, 300), new Vector3( -360, 115, 300), new Vector3( -216, 115, 300), new Vector3( -72, 115, 300), new Vector3( 72, 115, 300), new Vector3( 216, 115, 300), new Vector3( 360, 115, 300), new Vector3( -360, 0, 300), new Vector3( -216, 0, 300), new Vector3( -72, 0, 300), new Vector3( 72, 0, 300), new Vector3( 216, 0, 300), new Vector3( 360, 0, 300), new Vector3( -360, -115, 300), new Vector3( -216, -115, 300), new Vector3( -72, -115, 300), new Vector3( 72, -115, 300), new Vector3( 216, -115, 300), new Vector3( 360, -115, 300), new Vector3( -360, -230, 300), new Vector3( -216, -230, 300), new Vector3( -72, -230, 300), new Vector3( 72, -230, 300), new Vector3( 216, -230, 300), new Vector3( 360, -230, 300) });
		else if ((res == 768) && (tNum == 5))
			positions = new ArrayList(new Vector3[]{ new Vector3( -360, 240, 300), new Vector3( -240, 240, 300), new Vector3( -120, 240, 300), new Vector3( 0, 240, 300), new Vector3( 120, 240, 300), new Vector3( 240, 240, 300), new Vector3( 360, 240, 300), new Vector3( -360, 144, 300), new Vector3( -240, 144, 300), new Vector3( -120, 144, 300), new Vector3( 0, 144, 300), new Vector3( 120, 144, 300), new Vector3( 240, 144, 300), new Vector3( 360, 144, 300), new Vector3( -360, 48, 300), new Vector3( -240, 48, 300), new Vector3( -120, 48, 300), new Vector3( 0, 48, 300), new Vector3( 120, 48, 300), new Vector3( 240, 48, 300), new Vector3( 360, 48, 300), new Vector3( -360, -48, 300), new Vector3( -240, -48, 300), new Vector3( -120, -48, 300), new Vector3( 0, -48, 300), new Vector3( 120, -48, 300), new Vector3( 240, -48, 300), new Vector3( 360, -48, 300), new Vector3( -360, -144, 300), new Vector3( -240, -144, 300), new Vector3( -120, -144, 300), new Vector3( 0, -144, 300), new Vector3( 120, -144, 300), new Vector3( 240, -144, 300), new Vector3( 360, -144, 300), new Vector3( -360, -240, 300), new Vector3( -240, -240, 300), new Vector3( -120, -240, 300), new Vector3( 0, -240, 300), new Vector3( 120, -240, 300), new Vector3( 240, -240, 300), new Vector3( 360, -240, 300) });
		// Only one table matches, since res is either 768 or 1536.
		if ((res == 1536) && (tNum == 1))
			positions = new ArrayList(new Vector3[]{ new Vector3( -570, 280, 0), new Vector3( 0, 280, 0), new Vector3( 570, 280, 0), new Vector3( -570, -260, 0), new Vector3( 0, -260, 0), new Vector3( 570, -260, 0) });
		else if ((res == 1536) && (tNum == 2))
			positions = new ArrayList(new Vector3[]{ new Vector3( -600, 380, 300), new Vector3( -200, 380, 300), new Vector3( 200, 380, 300), new Vector3( 600, 380, 300), new Vector3( -600, 0, 300), new Vector3( -200, 0, 300), new Vector3( 200, 0, 300), new Vector3( 600, 0, 300), new Vector3( -600, -380, 300), new Vector3( -200, -380, 300), new Vector3( 200, -380, 300), new Vector3( 600, -380, 300) });
		else if ((res == 1536) && (tNum == 3))
			positions = new ArrayList(new Vector3[]{ new Vector3( -680, 420, 300), new Vector3( -340, 420, 300), new Vector3( 0, 420, 300), new Vector3( 340, 420, 300), new Vector3( 680, 420, 300), new Vector3( -680, 140, 300), new Vector3( -340, 140, 300), new Vector3( 0, 140, 300), new Vector3( 340, 140, 300), new Vector3( 680, 140, 300), new Vector3( -680, -140, 300), new Vector3( -340, -140, 300), new Vector3( 0, -140, 300), new Vector3( 340, -140, 300), new Vector3( 680, -140, 300), new Vector3( -680, -420, 300), new Vector3( -340, -420, 300), new Vector3( 0, -420, 300), new Vector3( 340, -420, 300), new Vector3( 680, -420, 300) });
		else if ((res == 1536) && (tNum == 4))
			positions = new ArrayList(new Vector3[]{ new Vector3( -720, 460, 300), new Vector3( -432, 460, 300), new Vector3( -144, 460, 300), new Vector3( 144, 460, 300), new Vector3( 432, 460, 300), new Vector3( 720, 460, 300), new Vector3( -720, 230, 300), new Vector3( -432, 230, 300), new Vector3( -144, 230, 300), new Vector3( 144, 230, 300), new Vector3( 432, 230, 300), new Vector3( 720, 230, 300), new Vector3( -720, 0, 300), new Vector3( -432, 0, 300), new Vector3( -144, 0, 300), new Vector3( 144, 0, 300), new Vector3( 432, 0, 300), new Vector3( 720, 0, 300), new Vector3( -720, -230, 300), new Vector3( -432, -230, 300), new Vector3( -144, -230, 300), new Vector3( 144, -230, 300), new Vector3( 432, -230, 300), new Vector3( 720, -230, 300), new Vector3( -720, -460, 300), new Vector3( -432, -460, 300), new Vector3( -144, -460, 300), new Vector3( 144, -460, 300), new Vector3( 432, -460, 300), new Vector3( 720, -460, 300) });
		else if ((res == 1536) && (tNum == 5))
			positions = new ArrayList(new Vector3[]{ new Vector3( -720, 480, 300), new Vector3( -480, 480, 300), new Vector3( -240, 480, 300), new Vector3( 0, 480, 300), new Vector3( 240, 480, 300), new Vector3( 480, 480, 300), new Vector3( 720, 480, 300), new Vector3( -720, 288, 300), new Vector3( -480, 288, 300), new Vector3( -240, 288, 300), new Vector3( 0, 288, 300), new Vector3( 240, 288, 300), new Vector3( 480, 288, 300), new Vector3( 720, 288, 300), new Vector3( -720, 96, 300), new Vector3( -480, 96, 300), new Vector3( -240, 96, 300), new Vector3( 0, 96, 300), new Vector3( 240, 96, 300), new Vector3( 480, 96, 300), new Vector3( 720, 96, 300), new Vector3( -720, -96, 300), new Vector3( -480, -96, 300), new Vector3( -240, -96, 300), new Vector3( 0, -96, 300), new Vector3( 240, -96, 300), new Vector3( 480, -96, 300), new Vector3( 720, -96, 300), new Vector3( -720, -288, 300), new Vector3( -480, -288, 300), new Vector3( -240, -288, 300), new Vector3( 0, -288, 300), new Vector3( 240, -288, 300), new Vector3( 480, -288, 300), new Vector3( 720, -288, 300), new Vector3( -720, -480, 300), new Vector3( -480, -480, 300), new Vector3( -240, -480, 300), new Vector3( 0, -480, 300), new Vector3( 240, -480, 300), new Vector3( 480, -480, 300), new Vector3( 720, -480, 300) });
		// counter first picks one of two back designs for the whole board (Range with int bounds
		// excludes 2), then is reused as the pair loop index.
		int counter = UnityEngine.Random.Range(0, 2);
		string backName;
		if (counter == 0)
			backName = "cardfon01";
		else
			backName = "cardfon02";
		// Each pass deals one pair: an unused animal is drawn and each copy takes a random free
		// position. Example, board 1: 3 animals fill all 6 positions, and positions shrinks from 6
		// to 0.
		for (counter = 0; counter < (cardCount / 2); counter++) 
		{
			int animalIndex = UnityEngine.Random.Range(0, animalNames.Count);
			for (int copy = 0; copy < 2; copy++) 
			{
				int positionIndex = UnityEngine.Random.Range(0, positions.Count);
				// The back object holds the collider, the tag and the pair name (animal plus
				// "fon"), so raycasts and the name match use it. It starts on layer 2 so it can't
				// be clicked during the preview.
				GameObject cardBack = new GameObject("sprite");
				cardBack.name = animalNames[animalIndex] + "fon";
				cardBack.tag = "cards";
				cardBack.layer = 2;
				BoxCollider2D boxCollider = cardBack.AddComponent<BoxCollider2D>();
				// The collider is sized in unscaled units and shrinks with the rel localScale.
				boxCollider.size = new Vector3(cardSize, cardSize);
				boxCollider.isTrigger = true;
				Transform cardTransform = cardBack.transform;
				cardTransform.localScale = new Vector3(rel, rel, 1);
				// Only x and y are scaled. Example: rel 0.78125 moves (-285, 140, 0) to
				// (-222.65625, 109.375, 0).
				cardTransform.position = Vector3.Scale((Vector3)positions[positionIndex], new Vector3(rel, rel, 1));
				SpriteRenderer spriteRenderer = cardBack.AddComponent<SpriteRenderer>();
				// Each size in cardSizes hits exactly one branch. Size 85 uses the 128 back
				// material, and the other sizes below 340 share Materials.
				if (cardSize == 85)
				   spriteRenderer.material = Material128fon;
				else if ((cardSize == 256) || (cardSize == 210) || (cardSize == 170) || (cardSize == 128) || (cardSize == 105))
				   spriteRenderer.material = Materials;
				else if (cardSize == 340)
				   spriteRenderer.material = Material340fon;
				else if (cardSize == 512)
				   spriteRenderer.material = Material512fon;
				// Built names look like "card256cardfon01"; a missing sprite gives null and the
				// card draws nothing.
				spriteRenderer.sprite = SearchInArray("card" + cardSize + backName);
				spriteRenderer.sortingLayerName = "UI";
				GameObject cardFace = new GameObject("sprite");
				cardFace.name = animalNames[animalIndex] as string;
				cardFace.layer = 2;
				cardTransform = cardFace.transform;
				cardTransform.localScale = new Vector3(rel, rel, 1);
				// Assigning parent keeps the world transform, so the face keeps world scale rel.
				// localPosition and localRotation are set afterwards so they are relative to the
				// back.
				cardTransform.parent = cardBack.transform;
				// The face sits one unit from the back along the back's z axis and turns with it.
				cardTransform.localPosition = new Vector3(0, 0, 1);
				cardTransform.localRotation = Quaternion.Euler(0, 0, 0);
				spriteRenderer = cardFace.AddComponent<SpriteRenderer>();
				if (cardSize == 85)
				   spriteRenderer.material = Material128card;
				else if ((cardSize == 256) || (cardSize == 210) || (cardSize == 170) || (cardSize == 128) || (cardSize == 105))
				   spriteRenderer.material = Materials;
				else if (cardSize == 340)
				   spriteRenderer.material = Material340card;
				else if (cardSize == 512)
				   spriteRenderer.material = Material512card;
				// For example "card256cat01"; both copies of a pair get the same face sprite.
				spriteRenderer.sprite = SearchInArray("card" + cardSize + animalNames[animalIndex]);
				spriteRenderer.sortingLayerName = "UI";
				// The used position is removed so no two cards share a spot.
				positions.RemoveAt(positionIndex);
			}
			animalNames.RemoveAt(animalIndex);
		}
		animalNames.Clear();
		positions.Clear();
		// cardsLeft is set only after all cards exist; Update treats 0 as the end of a game.
		cardsLeft = cardCount;
		StartGame();
	}

	/// <summary>
	/// The preview starts one second from now. Clicks stay off until Update finishes the preview.
	/// </summary>
	public virtual void StartGame() 
	{
		tempTime1 = Time.time + 1;
		mouseClick = false;
		gameBegin = 1;
		tempTimeOn1 = true;
	}
	
	/// <summary>
	/// Waits pauseSec inside its own coroutine and changes no state.
	/// </summary>
	public virtual IEnumerator gamePause(float pauseSec) 
	{
		yield return new WaitForSeconds(pauseSec);
	}

	/// <summary>
	/// Blocks clicks for pauseSec. When several of these run at once, the first to end sets
	/// mouseClick back to true.
	/// </summary>
	public virtual IEnumerator gamePauseClick(float pauseSec) 
	{
		mouseClick = false;
		yield return new WaitForSeconds(pauseSec);
		mouseClick = true;
	}

	public virtual void mousePause() => mouseClick = false;
	public virtual void mousePlay() => mouseClick = true;
	/// <summary>
	/// WaitForSeconds, Time.deltaTime and Time.time all follow timeScale, so turns, delays and the
	/// clock run again at normal speed.
	/// </summary>
	public virtual void timeStart() => Time.timeScale = 1;

	/// <summary>
	/// Linear scan by exact name; the first match wins, and null is returned when no sprite has
	/// that name.
	/// </summary>
	public virtual Sprite SearchInArray(string nameKey) 
	{
		for (int i = 0; i < AllSprites.Length; i++) 
		{
			if (AllSprites[i].name == nameKey)
				return AllSprites[i];
		}
		return null;
	}

	/// <summary>
	/// The target is relative to the rotation at call time. t rises by deltaTime / time each frame,
	/// and Slerp clamps t, so the last frame lands on endRotation. Example: time 0.2 at 60 fps
	/// takes about 12 frames.
	/// </summary>
	public virtual IEnumerator Rotation(Transform thisTransform, Vector3 degrees, float time) 
	{
		Quaternion startRotation = thisTransform.rotation;
		Quaternion endRotation = thisTransform.rotation * Quaternion.Euler(degrees);
		float rate = 1f/time;
		float t = 0;
		while (t < 1) 
		{
			t += Time.deltaTime * rate;
			thisTransform.rotation = Quaternion.Slerp(startRotation, endRotation, t);
			yield return null;
		}
	}

	/// <summary>
	/// Used after a miss: after 0.6 s both cards make a 0.1 s half turn back.
	/// </summary>
	public virtual IEnumerator BackRotation(Transform oneTransform, Transform twoTransform) 
	{
		yield return new WaitForSeconds(0.6f);
		StartCoroutine(Rotation(oneTransform, new Vector3( 0, -180, 0), 0.1f));
		StartCoroutine(Rotation(twoTransform, new Vector3( 0, -180, 0), 0.1f));
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so cards that Resp makes later in the same
	/// frame are not found here.
	/// </summary>
	public virtual void DestroyAll() 
	{
		foreach (GameObject oneCard in GameObject.FindGameObjectsWithTag("cards"))
			Destroy(oneCard);
		name01 = string.Empty;
	}
	
	/// <summary>
	/// Example: playTime 75.36 gives minutes 1, seconds 15 and seconds10 = 153 % 150 = 3, the
	/// tenths digit. A value of 10 or less gives 0.
	/// </summary>
	public virtual void Timer() 
	{
		playTime = Time.time - startTime;
		minutes = (int)(playTime / 60);
		seconds = (int)(playTime % 60);
		seconds10 = (int)((playTime % 60) * 10);
		if (seconds10 > 10)
			seconds10 = seconds10%(Mathf.FloorToInt(seconds10 / 10) * 10);
		else
			seconds10 = 0;
	}

	/// <summary>
	/// Restarts the clock from now without changing the board or cardsLeft.
	/// </summary>
	public virtual void setTimersZero() => startTime = Time.time;

	/// <summary>
	/// Builds five lines, slots 1 to 5, as minutes:seconds:tenths followed by the name. The digits
	/// use the same steps as Timer, and there is a newline after each line except the last.
	/// </summary>
	public virtual void ViewRecords() 
	{
		float score = PlayerPrefs.GetFloat("CardScore1");
		int part = 0;
		string text = string.Empty;
		part = (int)(score / 60);
		text = text + part.ToString() + ":";
		part = (int)(score % 60);
		text = text + part.ToString() + ":";
		part = (int)((score % 60) * 10);
		if (part > 10)
			part = part%(Mathf.FloorToInt(part / 10) * 10);
		else
			part = 0;
		text = text + part.ToString() + "   ";
		text = text + PlayerPrefs.GetString("CardPlayer1") + "\n";
		score = PlayerPrefs.GetFloat("CardScore2");
		part = (int)(score / 60);
		text = text + part.ToString() + ":";
		part = (int)(score % 60);
		text = text + part.ToString() + ":";
		part = (int)((score % 60) * 10);
		if (part > 10)
			part = part%(Mathf.FloorToInt(part / 10) * 10);
		else
			part = 0;
		text = text + part.ToString() + "   ";
		text = text + PlayerPrefs.GetString("CardPlayer2") + "\n";
		score = PlayerPrefs.GetFloat("CardScore3");
		part = (int)(score / 60);
		text = text + part.ToString() + ":";
		part = (int)(score % 60);
		text = text + part.ToString() + ":";
		part = (int)((score % 60) * 10);
		if (part > 10)
			part = part%(Mathf.FloorToInt(part / 10) * 10);
		else
			part = 0;
		text = text + part.ToString() + "   ";
		text = text + PlayerPrefs.GetString("CardPlayer3") + "\n";
		score = PlayerPrefs.GetFloat("CardScore4");
		part = (int)(score / 60);
		text = text + part.ToString() + ":";
		part = (int)(score % 60);
		text = text + part.ToString() + ":";
		part = (int)((score % 60) * 10);
		if (part > 10)
			part = part%(Mathf.FloorToInt(part / 10) * 10);
		else
			part = 0;
		text = text + part.ToString() + "   ";
		text = text + PlayerPrefs.GetString("CardPlayer4") + "\n";
		score = PlayerPrefs.GetFloat("CardScore5");
		part = (int)(score / 60);
		text = text + part.ToString() + ":";
		part = (int)(score % 60);
		text = text + part.ToString() + ":";
		part = (int)((score % 60) * 10);
		if (part > 10)
			part = part%(Mathf.FloorToInt(part / 10) * 10);
		else
			part = 0;
		text = text + part.ToString() + "   ";
		text = text + PlayerPrefs.GetString("CardPlayer5");
		if (res == 768)
			recordsText.text = text;
		else if (res == 1536)
			recordsText2048.text = text;
	}

	/// <summary>
	/// Overwrites this board's slot with playTime and the name typed in the input field for the
	/// current resolution. Update already compared the time, and Save writes the prefs out.
	/// </summary>
	public virtual void WritePlayerRecord() 
	{
		PlayerPrefs.SetFloat("CardScore" + gameNum, playTime);
		if (res == 768)
			PlayerPrefs.SetString("CardPlayer" + gameNum, namePlayerField.text);
		else if (res == 1536)
			PlayerPrefs.SetString("CardPlayer" + gameNum, namePlayerField2048.text);
		PlayerPrefs.Save();
	}
}
