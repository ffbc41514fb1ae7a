/*
 * Tests that drive the lists, the level loader, the loading screen and the JSON helpers through
 * the stub engine, using Program's List, Item, Set and Play helpers. Parallel runs are off, and
 * the constructor empties the scene list, the roots and LevelLoaderModule.Instance, because all of
 * these are static and would carry over from one test into the next. Each test builds its objects
 * in code, plays 0.1 s frames and then checks positions, item data, logged text or load progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Receiver : MonoBehaviour
{
	/// <summary>
	/// Records every item passed to OnItemSelect, so a test can count the picks.
	/// </summary>
	public readonly List<GUIListItem> picks = new();

	void OnItemSelect(GUIListItem item)
	{
		picks.Add(item);
	}
}

public class GameTests
{
	public GameTests()
	{
		Engine.scenes.Clear();
		Engine.roots.Clear();
		LevelLoaderModule.Instance = null;
	}

	static object Data(GUIList list, int index)
	{
		// Items are children of the list's transform in the order of the input, so index i holds
		// the i-th object.
		return list.transform.GetChild(index).gameObject.GetComponent<GUIListItem>().data;
	}

	[Fact]
	public void ForceUpdate2BuildsAnItemPerObjectInItsCell()
	{
		var offers = ServerUtils.JsonToList<string>("[\"a\",\"b\",\"c\",\"d\"]");
		GUIList list = List("List", null), vertical = List("List", null, UIGrid.Arrangement.Vertical);
		list.ForceUpdate2(offers);
		// The second call must replace the first four items, not add four more, as the count check
		// below shows.
		list.ForceUpdate2(offers);
		vertical.ForceUpdate2(offers);
		Play(30);
		Assert.Equal(offers, Enumerable.Range(0, list.transform.childCount).Select(i => Data(list, i)));
		// Horizontal with three per line: the fourth item wraps to column 0 of row 1, so y is -50.
		// Vertical swaps the axes, so its second item also lands at (0, -50).
		Assert.Equal(new Vector3(0, -50, 0), list.transform.GetChild(3).localPosition);
		Assert.Equal(new Vector3(0, -50, 0), vertical.transform.GetChild(1).localPosition);
	}

	[Fact]
	public void ForceUpdateHoldsEachAssetAndWarnsOnNull()
	{
		GUIList list = List("List", null);
		// The first asset is blank; the second gets its price and currency through reflection in
		// Item and reads them back as Price and currencyKey.
		list.ForceUpdate(new Object[] { new PurchasebleItemInfo(), Item("Sword", 120, new VirtualCurrencyInfo { name = "Gold" }) });
		var held = (PurchasebleItemInfo)Data(list, 1);
		Assert.Equal(2, list.transform.childCount);
		Assert.Equal(120f, held.Price);
		Assert.Equal("Gold", held.currencyKey);

		StringWriter log = new StringWriter();
		// Output is captured because the stub Debug writes its warnings to Console.
		Console.SetOut(log);
		GUIList empty = List("List", null);
		empty.ForceUpdate(null);
		Assert.Contains("List is Empty in List", log.ToString());
		Assert.Equal(0, empty.transform.childCount);
	}

	[Fact]
	public void ForceClearRemovesEveryItemFromTheScene()
	{
		GUIList list = List("List", null);
		list.ForceUpdate2(new[] { 1, 2, 3, 4 });
		list.ForceClear();
		Assert.Equal(0, list.transform.childCount);
		// Only the list's own object is left among the roots, so the cleared items do not fall
		// back to being root objects.
		Assert.Equal(new[] { list.gameObject }, Engine.roots);
	}

	[Fact]
	public void AClickReachesTheReceiverOnce()
	{
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		// The second list's receiver is a UILabel, which has no OnItemSelect; its click must
		// neither reach receiver nor throw.
		GUIList list = List("List", receiver), silent = List("List", new GameObject("Label").AddComponent<UILabel>());
		list.ForceUpdate2(new[] { "a", "b" });
		silent.ForceUpdate2(new[] { "a" });
		list.transform.GetChild(1).SendMessage("OnClick");
		list.transform.GetChild(1).SendMessage("OnClick");
		silent.transform.GetChild(0).SendMessage("OnClick");
		// Two clicks on b and one on the silent list leave exactly one pick, and it carries b.
		Assert.Equal("b", Assert.Single(receiver.picks).data);
	}

	[Fact]
	public void LevelLoaderOpensTheFrameAndOutlivesTheLoad()
	{
		int games = 0;
		Engine.scenes.Add(("Menu", () => { }));
		// Each Game build adds a second LevelLoaderModule, yet Instance stays the first loader and
		// the roots end with only its object.
		Engine.scenes.Add(("Game", () => { games++; new GameObject("Copy").AddComponent<LevelLoaderModule>(); }));
		LevelLoaderModule loader = new GameObject("Loader").AddComponent<LevelLoaderModule>();
		loader.levelLoadFrame = new NGUIFrameInfo { prefab = Engine.Prefab(new GameObject("Frame").AddComponent<NGUIFrame>()) };
		Assert.Equal(0, loader.Progress);
		// Loads the same scene twice, first by name and then by build index 1.
		foreach (Action load in new Action[] { () => loader.LoadLevel("Game"), () => loader.LoadLevel(1) })
		{
			load();
			// Right after the call, exactly one root carries an NGUIFrame, and its owner is the
			// loader.
			Assert.Same(loader, Engine.roots.Select(root => root.GetComponent<NGUIFrame>()).Single(frame => frame != null).owner);
			Play(10);
			Assert.Equal(1, loader.Progress);
			Assert.Equal(new[] { loader.gameObject }, Engine.roots);
			Assert.Same(loader, LevelLoaderModule.Instance);
		}
		Assert.Equal(2, games);
	}

	[Fact]
	public void LoadingScreenFollowsTheLoadAndActivatesInTime()
	{
		bool gameUp = false;
		Engine.scenes.Add(("Game", () => gameUp = true));
		LoadingProcessHandler handler = new GameObject("Loading").AddComponent<LoadingProcessHandler>();
		UISlider slider = new GameObject("Bar").AddComponent<UISlider>();
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		Set(handler, "levelLoad", new ScriptableObject { name = "Game" });
		Set(handler, "progressLoad", slider);
		Set(handler, "progressLabel", label);
		Set(handler, "speed", 0.3f);
		// With 0.1 s frames, elapsed runs 0.1, 0.2, 0.3, 0.4, so activation must first be allowed
		// at the fourth check.
		handler.timeLoad = 0.35f;
		Engine.Frame(0.1f);
		// The handler's private async field is read after one frame, so the load must already have
		// begun by then.
		var load = (AsyncOperation)typeof(LoadingProcessHandler).GetField("async", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(handler);
		for (float elapsed = 0.1f; !gameUp; elapsed += 0.1f)
		{
			Assert.Equal(slider.sliderValue.ToString("0.0%"), label.text);
			// The bar may trail the load but may never lead it by more than 0.1.
			Assert.True(slider.sliderValue <= load.progress + 0.1f);
			Assert.Equal(elapsed > handler.timeLoad, load.allowSceneActivation);
			Engine.Frame(0.1f);
		}
	}

	[Fact]
	public void ServerUtilsFollowTheirJsonRules()
	{
		Assert.Equal("[1,2]", ServerUtils.ListToJson(ServerUtils.JsonToList<int>("[1,2]")));
		// A JSON object instead of an array must fail.
		Assert.ThrowsAny<Exception>(() => ServerUtils.JsonToList<int>("{\"a\":1}"));

		string unity = ServerUtils.ToJson(Set(new VirtualCurrencyInfo { name = "Gold", amount = 3 }, "baseMaxAmount", 50));
		// name is a property and stays out, while the non-public baseMaxAmount set by reflection
		// is written.
		Assert.Equal("{\"amount\":3,\"baseMaxAmount\":50}", unity);
		VirtualCurrencyInfo back = ServerUtils.FromJon<VirtualCurrencyInfo>(unity);
		Assert.Equal(3, back.amount);
		// maxAmount reads back the 50 stored in baseMaxAmount.
		Assert.Equal(50, back.maxAmount);
	}
}
