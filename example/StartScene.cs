// The start: builds, in code, the scene that the engine would load, from blank placeholders (no
// art, no sound), and wires it to the game scripts. The tests build the same scene.
using System.Reflection;
using UnityEngine;

public static class StartScene {
	// The playfield (ship, game plane, spawn zones, camera anchors) lives in World, as the shots and
	// enemies the scripts parent to it. World is held at its start pose (HoldPose), so nothing leaves
	// the plane and colliders are sized to their objects.

	// Enemy numbers by Rocher.Type 1..15: resist, speed, damage, fire rate (0: no shot), probaToPop.
	static readonly float[,] ENEMIES = {
		{2, 3, 0.2f, 0, 20},     // MEDUSE
		{1, 3, 0.2f, 3, 15},     // SMALL
		{8, 2, 0.4f, 0, 5},      // TANK
		{3, 3, 0.3f, 0, 15},     // ROCK
		{4, 3, 0.3f, 0, 5},      // DONUT
		{4, 2, 0.3f, 0, 5},      // REFLECT
		{2, 3, 0.2f, 0, 3},      // SNAKE
		{3, 2, 0.3f, 0, 7},      // BULLE
		{5, 2, 0.3f, 2, 5},      // DOUBLE
		{3, 3, 0.3f, 2, 5},      // BAT
		{30, 1, 0.5f, 2, 2},     // STARPORT
		{4, 2, 0.3f, 0, 5},      // CRAB
		{3, 3, 0.4f, 0, 3},      // KILLER
		{10, 2, 0.5f, 3, 3},     // BLACK
		{3, 2, 0.4f, 0, 2}       // ROCKET
	};
	// Option.Type order; adds up to 100.
	static readonly float[] OPTIONS = {20, 20, 10, 5, 10, 10, 5, 5, 5, 5, 5};

	public static Game Build() {
		GameObject cameraObj = Obj("Main Camera", new Vector3(0, 30, 0), null);
		cameraObj.tag = "MainCamera";
		cameraObj.transform.rotation = Quaternion.Euler(90, 180, 0);
		Camera camera = cameraObj.AddComponent<Camera>();
		for (int i = 0; i < 4; i++) {
			cameraObj.AddComponent<AudioSource>();
		}
		AudioInterface audio = cameraObj.AddComponent<AudioInterface>();
		audio.camera = camera;
		foreach (FieldInfo f in typeof(AudioInterface).GetFields()) {
			if (f.FieldType == typeof(AudioClip)) {
				f.SetValue(audio, Named(new AudioClip(), f.Name));
			}
		}

		// World faces -z, the top of the screen, so the ship that copies its rotation fires upward.
		GameObject world = Obj("World", Vector3.zero, null);
		world.transform.rotation = Quaternion.Euler(0, 180, 0);
		world.AddComponent<World>();
		world.AddComponent<HoldPose>();
		Obj("Background", Vector3.zero, null).AddComponent<Rotate>().guiTexture = Obj("Stars", Vector3.zero, null).AddComponent<GUITexture>();

		// The game plane is only aimed at (Collider.Raycast); inactive, it touches nothing.
		GameObject plane = Obj("Ecran", Vector3.zero, world);
		plane.AddComponent<BoxCollider>().size = new Vector3(40, 0.01f, 60);
		plane.SetActive(false);

		GameObject explosion = Prefab("Explosion", "Untagged");
		GameObject particle = Prefab("Particle", "Untagged");
		particle.AddComponent<ParticleSystem>();

		Object[] fires = new Object[13];
		Texture2D[] fireTextures = new Texture2D[13];
		for (int i = 0; i < 13; i++) {
			fires[i] = FirePrefab((Fire.Type)i, 15 + i % 4, 1 + i * 0.5f, 0.4f + (i % 3) * 0.1f);
			fireTextures[i] = Texture("fire" + i);
		}

		GameObject ship = BuildShip(fires, fireTextures, explosion, world);

		Game game;
		GameObject gameObj = Obj("Game", Vector3.zero, null);
		gameObj.SetActive(false);
		game = gameObj.AddComponent<Game>();
		gameObj.AddComponent<GoogleAnalyticsHelper>();
		gameObj.AddComponent<AdvertisementManager>();
		gameObj.AddComponent<AdmobBanner>();

		game.spaceshipScript = ship.GetComponent<Spaceship>();
		game.go_spaceship = ship;
		game.go_ecran = plane;
		game.go_particle = particle;
		game.go_firePiece = Prefab("FirePiece", "Untagged");
		game.go_initCamera = Anchor("InitCamera", new Vector3(0, 30, 0), Quaternion.Euler(90, 180, 0), world);
		game.go_posCameraGame1 = Anchor("CameraGame1", new Vector3(0, 30, 0), Quaternion.Euler(90, 180, 0), world);
		game.go_posCameraGame2 = Anchor("CameraGame2", new Vector3(0, 20, 20), Quaternion.Euler(45, 180, 0), world);
		game.go_posCameraMenu = Anchor("CameraMenu", new Vector3(0, 14, 10), Quaternion.Euler(20, 180, 0), null);
		game.go_upgradeSpaceship = Obj("UpgradeSpaceship", new Vector3(0, 10, 0), null);
		game.go_upgradeMode = Obj("UpgradeMode", Vector3.zero, null);
		game.go_upgradeMode.AddComponent<UpgradeFollow>().popCamera = game.go_initCamera;
		game.rocherMenu = Obj("RocherMenu", Vector3.zero, null);
		game.rocherMenuModel = Obj("RocherMenuModel", new Vector3(0, 5, 0), game.rocherMenu);
		game.rocherMenuModel.AddComponent<RotateMe>();
		game.rocherMenu.SetActive(false);
		game.popZoneUp = new GameObject[] { Zone("PopUp0", new Vector3(-8, 0, -15), world), Zone("PopUp1", new Vector3(8, 0, -15), world) };
		game.popZoneSide = new GameObject[] { Zone("PopRight", new Vector3(-9, 0, -5), world), Zone("PopLeft", new Vector3(9, 0, -5), world) };
		Obj("ProtectZone", new Vector3(0, 0, 12), world).AddComponent<ProtectZone>();

		game.options = new Object[OPTIONS.Length];
		for (int i = 0; i < OPTIONS.Length; i++) {
			GameObject o = Prefab("Option" + (Option.Type)i, "Option");
			Option option = o.AddComponent<Option>();
			option.type = (Option.Type)i;
			option.speed = 2;
			option.probaToPop = OPTIONS[i];
			option.model = Obj("Model", Vector3.zero, o);
			Box(o, 1.2f);
			game.options[i] = o;
		}
		game.circleFire = game.options[(int)Option.Type.CIRCLE_FIRE];

		GameObject addon = Prefab("Addon", "Untagged");
		Addon addonScript = addon.AddComponent<Addon>();
		addonScript.fireObject = fires[0];
		addonScript.fireRate = 2;
		addonScript.onDeath = explosion;
		Box(addon, 0.8f);
		addon.AddComponent<Rigidbody>();
		game.addons = new Object[] { addon };

		game.ennemis = new Object[16];
		game.ennemis[0] = ShipModel();
		for (int t = 1; t < 16; t++) {
			game.ennemis[t] = EnemyPrefab((Rocher.Type)t, fires, explosion);
		}
		game.rocher0 = game.ennemis[(int)Rocher.Type.ROCHER_1_SMALL];

		game.skyboxList = new Material[] { Named(new Material(), "sky0"), Named(new Material(), "sky1"), Named(new Material(), "sky2") };
		game.mySkin = Named(new GUISkin(), "skin");
		game.textureTitle = Texture("title");
		game.textureStar = Texture("star");
		game.textureBomb = Texture("bomb");
		game.textureMenu = Texture("menu");
		game.textureMenuCenter = Texture("menuCenter");
		game.textureMenuShip = Texture("menuShip");
		game.textureMenuWeapons = Texture("menuWeapons");
		game.texturePlus = Texture("plus");
		game.textureRed = Texture("red");
		game.textureBlue = Texture("blue");
		game.textureWhite = Texture("white");

		gameObj.SetActive(true);
		return game;
	}

	static GameObject BuildShip(Object[] fires, Texture2D[] fireTextures, GameObject explosion, GameObject world) {
		GameObject ship = Obj("Spaceship", new Vector3(0, 0, 10), world);
		ship.SetActive(false);
		Box(ship, 1.2f);
		// What moves and must meet has a Rigidbody: the ship (its laser is its child), the shots and
		// the addon; enemies and pickups have none, so they do not touch each other.
		ship.AddComponent<Rigidbody>();
		Spaceship s = ship.AddComponent<Spaceship>();
		s.ailes = Named(new Material(), "wings");
		s.fireObjects = fires;
		s.fireTexture = fireTextures;
		s.model = Obj("Model", Vector3.zero, ship);
		s.modelExp = Pieces(Prefab("ModelExp", "Untagged"));
		s.onDeath = explosion;
		s.blue = Texture("shield");
		s.shieldObject = Child("Shield", ship);
		s.lazyObject = Child("Lazy", ship);
		s.slowObject = Child("Slow", ship);
		s.reactors = new ParticleSystem[] { Child("Reactor0", ship).AddComponent<ParticleSystem>(), Child("Reactor1", ship).AddComponent<ParticleSystem>() };
		s.smoke = Child("Smoke", ship).AddComponent<ParticleSystem>();

		// The laser is a long beam in front of the ship.
		s.laserObject = Child("Laser", ship);
		s.laserObject.transform.localPosition = new Vector3(0, 0, 12);
		Fire laser = s.laserObject.AddComponent<Fire>();
		laser.type = Fire.Type.LASER;
		s.laserObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 24);

		GameObject bomb = FirePrefab(Fire.Type.BOMB, 10, 100, 1);
		s.bomb = bomb;
		s.bombX = bomb;
		return ship;
	}

	static GameObject FirePrefab(Fire.Type type, float speed, float damages, float rate) {
		GameObject f = Prefab("Fire" + type, "Fire");
		f.AddComponent<Renderer>();
		Fire fire = f.AddComponent<Fire>();
		fire.type = type;
		fire.speed = speed;
		fire.damages = damages;
		fire.damagesUpgraded = damages * 3;
		fire.rate = rate;
		fire.rateUpgraded = rate / 4;
		fire.ennemiMat = Named(new Material(), "enemyFire");
		Box(f, 0.5f);
		f.AddComponent<Rigidbody>();
		return f;
	}

	static GameObject EnemyPrefab(Rocher.Type type, Object[] fires, GameObject explosion) {
		int i = (int)type - 1;
		GameObject e = Prefab("Rocher" + type, "Rocher");
		Rocher r = e.AddComponent<Rocher>();
		r.type = type;
		r.resist = ENEMIES[i, 0];
		r.speed = ENEMIES[i, 1];
		r.damage = ENEMIES[i, 2];
		r.fireRate = ENEMIES[i, 3];
		r.probaToPop = ENEMIES[i, 4];
		if (r.fireRate > 0) {
			r.fireObject = fires[0];
		}
		r.model = Pieces(Obj("Model", Vector3.zero, e));
		r.animate = r.model;
		r.onDeath = explosion;
		r.onDamages = explosion;
		Box(e, 1.2f);
		return e;
	}

	// The menu carousel's first entry: the player's ship model.
	static GameObject ShipModel() {
		GameObject m = Prefab("ShipModel", "Untagged");
		m.AddComponent<Spaceship>();
		Obj("Model", Vector3.zero, m);
		Box(m, 1.2f);
		return m;
	}

	static GameObject Prefab(string name, string tag) {
		GameObject go = new GameObject(name);
		Host.MakeAsset(go);
		go.tag = tag;
		return go;
	}

	static GameObject Obj(string name, Vector3 position, GameObject parent) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.position = position;
		return go;
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject go = Obj(name, parent.transform.position, parent);
		go.AddComponent<Renderer>();
		go.SetActive(false);
		return go;
	}

	static GameObject Anchor(string name, Vector3 position, Quaternion rotation, GameObject parent) {
		GameObject go = Obj(name, position, parent);
		go.transform.rotation = rotation;
		return go;
	}

	static GameObject Zone(string name, Vector3 position, GameObject parent) {
		GameObject go = Obj(name, position, parent);
		go.AddComponent<popZone>();
		return go;
	}

	static GameObject Pieces(GameObject model) {
		for (int i = 0; i < 2; i++) {
			Obj("Piece" + i, model.transform.position + Vector3.right * (i - 0.5f), model);
		}
		return model;
	}

	static void Box(GameObject go, float side) {
		go.AddComponent<BoxCollider>().size = Vector3.one * side;
	}

	static Texture2D Texture(string name) {
		return Named(new Texture2D(1, 1), name);
	}

	static T Named<T>(T o, string name) where T : Object {
		o.name = name;
		return o;
	}
}

// World.Update turns World about its X axis and nothing turns it back, while enemies and pickups
// move along the engine's fixed z: the playfield would leave their path (with no renderer the turn
// shows nothing here). Added after World, this puts World back to its start pose after each
// World.Update, so a level plays the same whenever it starts.
public class HoldPose : MonoBehaviour {
	Quaternion pose;

	void Awake() {
		pose = transform.localRotation;
	}

	void Update() {
		transform.localRotation = pose;
	}
}
