// The host's scene and prefab tables: what each editor-made scene and prefab holds (only scripts
// from src/), the array lengths the code indexes, and the buttons the editor wired.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using FullVersion;
using static UnityEngine.Engine;

public static class Tables
{
	static GameObject Root(string name, string tag = "Untagged")
	{
		return new GameObject(name) { tag = tag };
	}

	static void Wire(Button button, UnityAction action)
	{
		button.onClick.AddListener(action);
	}

	public static void Register()
	{
		Scenes.Clear();
		Prefabs.Clear();

		// ---- scenes ----

		Scenes["Title"] = () =>
		{
			Add<Global>(Root("Global", "Global"));
			Add<GameManager>(Root("GameManager", "GameManager"), ("prefabLoadingVC", -1));
			var title = Add<TitleManager>(Root("TitleVC"));
			Wire(title.buttonLoadGame, title.OnLoadGame);
			Wire(title.buttonPreGame, title.OnPreviousGame);
			Wire(title.buttonFull, title.OnFullVersion);
			Wire(title.buttonGameCenter, title.OnLeaderBoard);
			Wire(title.buttonLandingSimulation, title.OnTouchLandingSimulation);
		};

		Scenes["SelectMainHub"] = () =>
		{
			var planet = Add<PlanetManager>(Root("Planet"));
			Add<CameraManager>(Root("MainCamera", "MainCamera"));
			Add<SceneChangeManager>(Root("SceneChangeManager"));
			var vcRoot = Root("SelectMainHubVC");
			// Each list's layer sits in its own scroll view, which OnShowScrollView shows and hides.
			var layers = new RectTransform[3];
			for (int i = 0; i < 3; i++)
				layers[i] = (RectTransform)Child(Child(vcRoot, "ScrollView" + i), "Layer").transform;
			var hub = vcRoot.AddComponent<SelectMainHub>();
			hub.rectTrScrollLayer = layers;
			hub.planet_mgr = planet;
			hub.prefabScrollUnit = Resources.Load<GameObject>("Prefabs/SelectMainHub/ScrollUnit");
			Fill(hub, ("buttonShowScrollView", 3), ("spriteShow", 2));
		};

		Scenes["GameMain"] = () =>
		{
			Add<PlanetManager>(Root("Planet"));
			Add<CameraManager>(Root("MainCamera", "MainCamera"), ("cityLabel", 10));
			var canvas = Root("GameMainCanvas", "GameMainCanvas");
			Add<GameMainScene>(canvas);
			Add<CitySearch>(canvas);
			Add<MoneyVCmgr>(Child(canvas, "MoneyVC"), ("buttons", 2));
			Add<MainButtonMgr>(Child(canvas, "MainButton"), ("main_button", 10), ("main_button_text", 10), ("buy_plane_button_text", 1));
		};

		Scenes["Airport"] = () => { };

		// ---- prefabs ----

		Prefabs["Prefabs/SelectMainHub/ScrollUnit"] = root =>
		{
			root.AddComponent<Button>();
			root.AddComponent<Image>();
			Child(root, "Text").AddComponent<Text>();
		};

		Prefabs["Prefabs/Misc/ConnectingVC"] = root => { };
		Prefabs["Prefabs/Misc/LoadingVC"] = root => Add<LoadingMgr>(root);
		Prefabs["Prefabs/Misc/ToastBox"] = root => Add<SetToastBox>(root);
		Prefabs["Prefabs/Misc/MessageBox"] = root =>
		{
			var box = Add<MessageMgr>(Child(root, "MessageMgr"), ("spriteCharacter", 3));
			Wire(box.buttonMessage, box.closeMessage);
			Wire(box.buttonOk, box.closeMessage);
			Wire(box.buttonCancel, box.closeMessage);
		};
		// Only the English tables ship, so the screen offers one language; the second label is the
		// highlight colour's reference, as the scene holds it.
		Prefabs["SubView/Option/SelectLanguageVC"] = root =>
		{
			var vc = Add<SelectLanguageVC>(root, ("btnLanguage", 1), ("txtLanguage", 2), ("btnImage", 2));
			vc.txtLanguage[1].color = new Color(1f, 0.84f, 0f, 1f);
			vc.txtLanguage[1].gameObject.SetActive(false);
			Wire(vc.btnApply, vc.OnTouchApply);
			Wire(vc.btnClose, vc.OnTouchClose);
		};
	}
}
