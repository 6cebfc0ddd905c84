// The scene: builds in code what Unity's scene and assets hold for Jump Squad (objects, the game's components and their fields, data, prefab templates).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public partial class SceneBuilder {
	public GameObject prefabs;
	public int eventArea;	// the live event's area (AreaShopUIManager.curEventArea), -1 when none is on
	// Data (SceneData.cs): the ScriptableObjects and prefab templates.
	public AreaData[] areas;
	public DogeData[] doges;
	public CostumeList[] costumes;
	public StatisticCheckData[] missions, achievements;
	public GameObject trajectoryPointPrefab, tapObjectPrefab, fireworkPrefab;
	// World (SceneWorld.cs): the objects the game plays with.
	public GameObject gameScripts, playArea, mainDoge, terrain, mainCamera;
	// The popups' full-screen covers (SceneMenus.cs): while one is shown, only its own popup's buttons take a tap.
	public static Image[] covers = new Image[0];

	// Builds the whole scene asleep, then wakes it as Unity does when a scene loads.
	public static SceneBuilder Load(int seed, string prefsFile, int eventArea = -1) {
		Engine.BeginScene();
		ResetStatics();
		UnityEngine.Random.InitState(seed);
		PlayerPrefs.UseFile(prefsFile);
		SceneBuilder scene = new SceneBuilder { eventArea = eventArea };
		scene.prefabs = new GameObject("Prefabs");
		scene.prefabs.SetActive(false);
		scene.BuildData();
		scene.BuildWorld();
		scene.BuildMenus();
		scene.BuildShops();
		Engine.Activate(typeof(MissionUIManager));	// its Start registers the missions' trackers before a menu switch re-rolls them
		return scene;
	}

	// The game's static delegates and singletons outlive a scene in one process: clear them for the next one.
	public static void ResetStatics() {
		foreach (Type t in typeof(GameStateManager).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType == t)) f.SetValue(null, null);
	}

	public GameObject Obj(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type c in components) go.AddComponent(c);
		return go;
	}
	public GameObject Obj(string name, GameObject parent, params Type[] components) { return Obj(name, parent == null ? null : parent.transform, components); }

	// A prefab template: kept under the inactive "Prefabs" holder, so Find and the frame loop don't see it; its clones are active.
	public GameObject Prefab(string name, params Type[] components) { return Obj(name, prefabs, components); }

	public T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public GameObject UI(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type c in components) go.AddComponent(c);
		return go;
	}
	public Canvas Canvas(string name) { return UI(name, null, typeof(Canvas)).GetComponent<Canvas>(); }
	public TMP_Text Text(string name, Transform parent, string text = "") {
		TMP_Text t = UI(name, parent, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
		t.text = text;
		return t;
	}
	public Image Img(string name, Transform parent, string sprite = null) {
		Image img = UI(name, parent, typeof(Image)).GetComponent<Image>();
		if (sprite != null) img.sprite = Spr(sprite);
		return img;
	}
	// A button with its label; a click does what Click gives it.
	public Button Btn(string name, Transform parent, string label = null, params UnityAction[] clicks) {
		Button b = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		b.image.sprite = Spr(name);
		if (label != null) Text(name + " Text", b.transform, label);
		return Click(b, clicks);
	}
	// What a click on the button does in the game: the generic button sound, then the given actions in order.
	public Button Click(Button b, params UnityAction[] clicks) {
		if (clicks.Length > 0) b.onClick.AddListener(gameScripts.GetComponent<SoundManager>().ButtonSound);
		foreach (UnityAction click in clicks) b.onClick.AddListener(click);
		return b;
	}
	// Missing art: a blank placeholder sprite that only has its name.
	public Sprite Spr(string name) { return new Sprite(name); }
	public SpriteRenderer SprR(GameObject go, string sprite) {
		SpriteRenderer r = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
		r.sprite = Spr(sprite);
		return r;
	}
	public T[] Arr<T>(params T[] items) { return items; }
	public T Find<T>() where T : Component { return GameObject.All.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null); }
}
