using UnityEngine;
using System.Collections;

/// <summary>
/// Ties the screens together: holds the scene references and the saved data, and switches the
/// current screen by adding its StateProcess component to this GameObject.
/// </summary>
public class Game : MonoBehaviour {
	public enum State {
		INIT,
		MENU,
		CHOOSE_LEVEL,
		CHOOSE_INSANE,
		UPGRADE_MENU,
		UPGRADE_SHIP,
		UPGRADE_WEAPONS,
		GAME,
		VICTORY,
		HIGH_SCORE,
		REGLAGES,
		CREDITS,
		FEEDBACK
	}

	// One screen class per State value, in the same order.
	private static readonly System.Type[] screens = {
		typeof(StateInit), typeof(StateMenu), typeof(StateChooseLevel), typeof(StateChooseInsane),
		typeof(StateUpgradeMenu), typeof(StateUpgradeShip), typeof(StateUpgradeWeapons), typeof(StateGame),
		typeof(StateVictory), typeof(StateHighScore), typeof(StateReglages), typeof(StateCredits),
		typeof(StateFeedback)
	};

	public class ScorePlayer {
		public GameData.DIFFICULTY difficulty;
		public string id;
		public string score;
		public string name;
	}

	private const string SERVER = "http://www.gamelevels.example/deathship/";

	public static Game instance;
	public static float explodeDispose = 0;
	// [player level 0..4, upgrade 0 bomb / 1 shield / 2 docks / 3 speed / 4 size]
	public static int[,] maxLevel = {
		{1, 1, 1, 1, 1},
		{3, 3, 3, 3, 3},
		{5, 5, 5, 5, 5},
		{7, 7, 7, 7, 7},
		{10, 10, 10, 10, 10}
	};

	public GameData gameData;

	public Spaceship spaceshipScript;
	public GameObject go_spaceship, go_ecran, go_particle, go_firePiece, go_initCamera, go_posCameraGame1,
		go_posCameraGame2, go_posCameraMenu, go_upgradeSpaceship, go_upgradeMode, rocherMenu, rocherMenuModel;
	public GameObject[] popZoneUp, popZoneSide;
	/// <summary>
	/// One prefab per Rocher.Type; entry 0 (MENU) is the player's ship model.
	/// </summary>
	public Object[] ennemis;
	public Object[] options, addons;
	public Object rocher0, circleFire;
	public Material[] skyboxList;
	public GUISkin mySkin;
	public Texture2D textureTitle, textureStar, textureBomb, textureMenu, textureMenuCenter, textureMenuShip,
		textureMenuWeapons, texturePlus, textureRed, textureBlue, textureWhite;

	public float timer = 0;
	public float speed = 1;
	public Vector2 guiOrientation;
	public bool checking = false;
	public int playersNow = 0;
	public ArrayList scoreList = new ArrayList();

	private State _state = State.INIT;
	private StateProcess current;
	private string toastText = string.Empty;
	private float toastEnd = 0;
	private Color toastColor = Color.white;

	public State state {
		get { return _state; }
		set {
			if (current != null) {
				current.Exit();
				Destroy(current);
			}
			_state = value;
			current = (StateProcess)gameObject.AddComponent(screens[(int)value]);
		}
	}

	void Awake() {
		instance = this;
		gameData = new GameData();
		gameData.Load();
		// The pro version removes the advertising banner: the ad scripts do not start.
		if (gameData.pro_version) {
			GetComponent<AdvertisementManager>().enabled = false;
			GetComponent<AdmobBanner>().enabled = false;
		}
	}

	void Start() {
		AudioInterface.instance.audio = gameData.audio;
		GoogleAnalyticsHelper.Settings("YOUR_ACCOUNT_ID", "YOUR_DOMAIN");
		StartCoroutine(Level.LoadAllLevels());
		state = State.INIT;
	}

	void Update() {
		explodeDispose = Mathf.Max(0, explodeDispose - Time.deltaTime);
	}

	void OnGUI() {
		// Only the latest toast shows, until its time is up.
		if (toastEnd > Time.time) {
			GUI.skin = mySkin;
			GUI.contentColor = toastColor;
			GUI.Label(MyRectP(0.1f, 0.45f, 0.8f, 0.1f), toastText, "statsCenter");
		}
	}

	public Object GetEnnemiPrefab(Rocher.Type type) {
		return ennemis[(int)type];
	}

	/// <summary>
	/// A rect on the 480 x 800 design screen, scaled to the real screen.
	/// </summary>
	public static Rect MyRect(float x, float y, float w, float h) {
		float sx = Screen.width / 480f;
		float sy = Screen.height / 800f;
		return new Rect(x * sx, y * sy, w * sx, h * sy);
	}

	/// <summary>
	/// A rect in fractions of the screen.
	/// </summary>
	public static Rect MyRectP(float x, float y, float w, float h) {
		return new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
	}

	/// <summary>
	/// A square at fractions x, y of the screen, its side s times the screen width.
	/// </summary>
	public static Rect MyRectPSquare(float x, float y, float s) {
		return new Rect(x * Screen.width, y * Screen.height, s * Screen.width, s * Screen.width);
	}

	public void SetToast(string text, float seconds, Color color) {
		toastText = text;
		toastEnd = Time.time + seconds;
		toastColor = color;
	}

	/// <summary>
	/// Squares of side r.height from r.x; one more star shows every half second of t.
	/// </summary>
	public void OnGUIShowStars(int stars, Rect r, float t) {
		for (int i = 0; i < stars && i < t * 2; i++) {
			GUI.DrawTexture(new Rect(r.x + i * r.height, r.y, r.height, r.height), textureStar);
		}
	}

	/// <summary>
	/// One upgrade row, rect in design units; the price is level squared times price. Returns true
	/// only when a level was bought.
	/// </summary>
	public bool ShowUpgradeB(ref int level, int max, string name, int price, Rect rect) {
		Rect r = MyRect(rect.x, rect.y, rect.width, rect.height);
		int cost = level * level * price;
		GUI.contentColor = (level >= max || gameData.gold < cost) ? Color.grey : Color.yellow;
		GUI.Label(r, name + " " + level + "/" + max, "stats");
		GUI.Label(r, level >= max ? string.Empty : " $" + cost, "statsRight");
		if (GUI.Button(r, name, new GUIStyle())) {
			if (level >= max && gameData.godMode == 0) {
				SetToast("Level Locked!", 1, Color.yellow);
			} else if (gameData.gold < cost && gameData.godMode == 0) {
				SetToast("Insuffisant funds!", 1, Color.yellow);
			} else {
				// godMode buys past the cap and the gold; the level then wraps to 1 as in ShowUpgradeX.
				gameData.gold = Mathf.Max(0, gameData.gold - cost);
				level = level < max ? level + 1 : 1;
				return true;
			}
		}
		return false;
	}

	public void logEvent(string category, string action, int value) {
		GoogleAnalyticsHelper.LogEvent(string.Empty, category, action, value.ToString(), value);
	}

	// The list is empty until the server answers, so a screen that filters it waits for the new one.
	public void ReadScore() {
		scoreList = new ArrayList();
		StartCoroutine(ReadScoreFromServer());
	}

	/// <summary>
	/// The server answers the count of players on the first line, then one row a line:
	/// difficulty, device id, score and name, separated by tabs, best first.
	/// </summary>
	private IEnumerator ReadScoreFromServer() {
		WWW www = new WWW(SERVER + "scores.txt");
		yield return www;
		if (www.error != null) {
			Debug.LogWarning("ReadScore: " + www.error);
			yield break;
		}
		string[] lines = www.text.Split('\n');
		ArrayList list = new ArrayList();
		for (int i = 1; i < lines.Length; i++) {
			string[] row = lines[i].Split('\t');
			if (row.Length < 4) {
				continue;
			}
			ScorePlayer sp = new ScorePlayer();
			sp.difficulty = (GameData.DIFFICULTY)int.Parse(row[0]);
			sp.id = row[1];
			sp.score = row[2];
			sp.name = row[3];
			list.Add(sp);
		}
		int.TryParse(lines[0], out playersNow);
		scoreList = list;
	}

	public void SaveScore(bool online) {
		gameData.Save();
		if (online) {
			StartCoroutine(SendScore(SERVER + "savescore.txt?id=" + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier)
				+ "&name=" + WWW.EscapeURL(gameData.name) + "&difficulty=" + (int)gameData.difficulty
				+ "&score=" + WWW.EscapeURL(gameData.Score().ToString("0.00%"))));
		}
	}

	private IEnumerator SendScore(string url) {
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null) {
			Debug.LogWarning("SaveScore: " + www.error);
		}
	}

	public void BuyProVersion() {
		checking = true;
		InAppBilling.Purchase(ShipAssets.PRO_VERSION_PRODUCT_ID, OnProVersionAnswer);
	}

	private void OnProVersionAnswer(bool paid) {
		checking = false;
		if (paid) {
			gameData.pro_version = true;
			gameData.Save();
		}
	}
}
