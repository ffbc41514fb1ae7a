// Plays the host's part: builds the scenes in code, plays frames and clicks as NGUI's input would.
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class Offer
{
	public string title;
	public int gems;
}

// The receivers stand for the game code that uses each list.
public class OfferReceiver : MonoBehaviour
{
	void OnItemSelect(GUIListItem item)
	{
		Offer offer = (Offer)item.data;
		Debug.Log("Picked offer " + offer.title + " for " + offer.gems + " gems");
	}
}

public class ItemReceiver : MonoBehaviour
{
	void OnItemSelect(GUIListItem item)
	{
		PurchasebleItemInfo info = (PurchasebleItemInfo)item.data;
		Debug.Log("Picked " + info.name + " for " + info.Price + " " + info.currencyKey);
	}
}

public static class Program
{
	/// <summary>
	/// Set by the Game scene's build when a load activates it; Main plays frames until it turns
	/// true.
	/// </summary>
	static bool gameUp;

	// Sets a [SerializeField] field as Unity's serializer would.
	public static T Set<T>(T target, string field, object value)
	{
		// Looks the field up on T with NonPublic and no Public flag, so it must be a non-public
		// instance field that T declares or inherits non-privately; otherwise GetField gives null
		// and SetValue throws.
		typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		return target;
	}

	public static GUIList List(string name, MonoBehaviour receiver, UIGrid.Arrangement arrangement = UIGrid.Arrangement.Horizontal)
	{
		GUIList list = new GameObject(name).AddComponent<GUIList>();
		// Engine.Prefab takes the template out of the scene roots, so frames don't run it and
		// loads don't destroy it.
		list._prefabItem = Engine.Prefab(new GameObject("Item").AddComponent<GUIListItem>());
		list.arrangement = arrangement;
		list.cellWidth = 100;
		list.cellHeight = 50;
		list.maxPerLine = 3;
		return Set(list, "ReceiverOnSelection", receiver);
	}

	public static PurchasebleItemInfo Item(string name, float price, VirtualCurrencyInfo currency)
	{
		// Set returns its target, so the calls nest on one object: priceAmount is set first, then
		// priceResource.
		return Set(Set(new PurchasebleItemInfo { name = name }, "priceAmount", price), "priceResource", currency);
	}

	static void Shop()
	{
		GUIList offers = List("Offers", new GameObject("Offer receiver").AddComponent<OfferReceiver>());
		// The JSON array becomes four Offer objects; ForceUpdate2 gets a plain list here, while
		// ForceUpdate below gets an Object array of item assets.
		offers.ForceUpdate2(ServerUtils.JsonToList<Offer>(
			"[{\"title\":\"Handful\",\"gems\":10},{\"title\":\"Pouch\",\"gems\":60},{\"title\":\"Chest\",\"gems\":150},{\"title\":\"Vault\",\"gems\":400}]"));
		GUIList items = List("Items", new GameObject("Item receiver").AddComponent<ItemReceiver>(), UIGrid.Arrangement.Vertical);
		VirtualCurrencyInfo gold = new VirtualCurrencyInfo { name = "Gold" };
		items.ForceUpdate(new Object[] { Item("Sword", 120, gold), Item("Shield", 80, gold) });
	}

	static void Loading()
	{
		LoadingProcessHandler handler = new GameObject("Loading screen").AddComponent<LoadingProcessHandler>();
		Set(handler, "levelLoad", new ScriptableObject { name = "Game" });
		Set(handler, "progressLoad", new GameObject("Bar").AddComponent<UISlider>());
		Set(handler, "progressLabel", new GameObject("Label").AddComponent<UILabel>());
		Set(handler, "speed", 0.3f);
		// Per the loading test, activation waits until elapsed time passes timeLoad, so at 0.1 s a
		// frame Game comes up only after more than 50 frames.
		handler.timeLoad = 5;
	}

	static void Game()
	{
		new GameObject("Game");
		gameUp = true;
		Debug.Log("Game scene is up");
	}

	public static void Play(int frames)
	{
		for (int frame = 0; frame < frames; frame++)
			Engine.Frame(0.1f);
	}

	static Transform Root(string name)
	{
		// Only root objects are searched, and the result is null when none has the name, as for
		// Label before the Loading scene is built.
		return Engine.roots.Find(root => root.name == name)?.transform;
	}

	static void Main()
	{
		// The list order is the build order, so Shop is index 0, Loading 1 and Game 2 for
		// LoadLevelAsync(int).
		Engine.scenes.Add(("Shop", Shop));
		Engine.scenes.Add(("Loading", Loading));
		Engine.scenes.Add(("Game", Game));
		LevelLoaderModule loader = new GameObject("Level loader").AddComponent<LevelLoaderModule>();
		loader.levelLoadFrame = new NGUIFrameInfo { prefab = Engine.Prefab(new GameObject("Loading frame").AddComponent<NGUIFrame>()) };

		loader.LoadLevel("Shop");
		Play(40);
		foreach (string list in new[] { "Offers", "Items" })
			foreach (Transform item in Root(list))
				Debug.Log(list + ": item at " + item.localPosition);
		// Children follow the data order, so this clicks Chest (150 gems), and the next line
		// clicks Shield.
		Root("Offers").GetChild(2).SendMessage("OnClick");
		Root("Items").GetChild(1).SendMessage("OnClick");

		LevelLoaderModule.Instance.LoadLevel("Loading");
		// Label is looked up again each frame because it exists only while the Loading scene is
		// up.
		while (!gameUp)
		{
			Engine.Frame(0.1f);
			Transform label = Root("Label");
			Debug.Log("Progress " + LevelLoaderModule.Instance.Progress.ToString("0.0") + (label != null ? ", label " + label.gameObject.GetComponent<UILabel>().text : ""));
		}
	}
}
