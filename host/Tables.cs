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
	/// <summary>
	/// A tag other than "Untagged" must exist in the project's tag list, because Unity throws when
	/// an unknown tag is assigned.
	/// </summary>
	static GameObject Root(string name, string tag = "Untagged")
	{
		return new GameObject(name) { tag = tag };
	}

	/// <summary>
	/// This is a runtime listener, added each time the scene or prefab is built, and it calls the
	/// delegate with no argument.
	/// </summary>
	static void Wire(Button button, UnityAction action)
	{
		button.onClick.AddListener(action);
	}

	/// <summary>An editor-wired click: target's method with an argument.</summary>
	static void Wire(Button button, Object target, string method, object arg = null)
	{
		button.onClick.AddPersistentListener(target, method, arg);
	}

	/// <summary>Puts a filled part under another (where the editor nested it).</summary>
	static void Under(Component part, GameObject parent)
	{
		// Passing false keeps the part's local position, rotation and scale, so it keeps its
		// offset under the new parent rather than its world placement.
		part.transform.SetParent(parent.transform, false);
	}

	/// <summary>A list's scroll view, holding the list's layer (whose top it shows first); each move of the
	/// layer calls the list's scrollViewDidScroll, as the editor wires the view's onValueChanged.</summary>
	static void ScrollView(MonoBehaviour list, Transform layer)
	{
		// Both casts need RectTransforms, so a plain Transform passed as the layer throws
		// InvalidCastException here.
		var scroll = Child(list.gameObject, "ScrollView").AddComponent<ScrollRect>();
		var content = (RectTransform)layer;
		((RectTransform)scroll.transform).pivot = content.pivot = content.anchorMin = content.anchorMax = new Vector2(0.5f, 1);
		// Passing false keeps the layer's local size and offset once it sits inside the view.
		content.SetParent(scroll.transform, false);
		scroll.content = content;
		scroll.onValueChanged.AddPersistentListener(list, "scrollViewDidScroll");
	}

	/// <summary>The options screen: sliders, toggles in their groups, graphic buttons, the auto-save stepper.</summary>
	static void Options(GameObject root)
	{
		var save = Add<MinusPlusManager>(Child(root, "AutoSave"));
		var vc = root.AddComponent<OptionVC>();
		vc._AutoSaveMinusPlusManager = save;
		// Each pair names an array and the length it gets. graphicButton needs 3 because the loop
		// below wires indices 0 to 2.
		Fill(vc, ("btnImage", 2), ("distanceToggle", 2), ("incrementToggle", 2), ("graphicButton", 3), ("graphicButtonSprite", 2));
		save.OnEvent.AddPersistentListener(vc, "updateAutoSave");
		// A slider's default minimum is 0, so with whole numbers each slider takes 11 steps, from
		// 0 to 10.
		foreach (var slider in new[] { vc.musicVolumeSlider, vc.soundVolumeSlider })
		{
			slider.maxValue = 10;
			slider.wholeNumbers = true;
		}
		vc.musicVolumeSlider.onValueChanged.AddPersistentListener(vc, "OnMusicValueChanged");
		vc.soundVolumeSlider.onValueChanged.AddPersistentListener(vc, "OnSoundValueChanged");
		// There is one group per setting, so turning a toggle on turns its partner off.
		// onValueChanged then fires for both toggles, the one going off included.
		var distance = Child(root, "DistanceGroup").AddComponent<ToggleGroup>();
		var increment = Child(root, "IncrementGroup").AddComponent<ToggleGroup>();
		foreach (var t in vc.distanceToggle) { t.group = distance; t.onValueChanged.AddPersistentListener(vc, "OnDistanceValueChanged"); }
		foreach (var t in vc.incrementToggle) { t.group = increment; t.onValueChanged.AddPersistentListener(vc, "OnIncrementValueChanged"); }
		// Each button passes its own index as the argument, from 0 to 2.
		for (int i = 0; i < 3; i++)
			Wire(vc.graphicButton[i], vc, "OnClickGraphicQuality", i);
		Wire(vc.musicOnOff, vc.OnTouchMusic);
		Wire(vc.soundOnOff, vc.OnTouchSound);
		Wire(Child(root, "buttonEmission").AddComponent<Button>(), vc.OnTouchEmission);
		Wire(Child(root, "buttonPlaneAutoReplace").AddComponent<Button>(), vc.OnTouchPlaneAutoReplace);
		Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.OnTouchClose);
	}

	public static void Register()
	{
		// Clearing first means a second Register keeps no entry from the previous one, such as a
		// plane model whose data line has since gone.
		Scenes.Clear();
		Prefabs.Clear();

		// ---- scenes ----

		Scenes["Title"] = () =>
		{
			// The tag must be "Global". Global's Awake keeps only the first such object and
			// destroys the copies made when the title loads again.
			Add<Global>(Root("Global", "Global"));
			var manager = Add<GameManager>(Root("GameManager", "GameManager"), ("prefabLoadingVC", -1));
			manager.gameObject.AddComponent<GameCenterMgr>();
			// The title shows the globe behind its menu.
			Add<PlanetManager>(Root("Planet"));
			var title = Add<TitleManager>(Root("TitleVC"));
			Wire(title.buttonLoadGame, title.OnLoadGame);
			Wire(title.buttonPreGame, title.OnPreviousGame);
			Wire(title.buttonFull, title.OnFullVersion);
			Wire(title.buttonGameCenter, title.OnLeaderBoard);
			Wire(title.buttonLandingSimulation, title.OnTouchLandingSimulation);
			Wire(Child(title.gameObject, "buttonCredit").AddComponent<Button>(), title.OnCredit);
			Wire(Child(title.gameObject, "buttonGraphicSetting").AddComponent<Button>(), title.OnGraphicSetting);
			Wire(Child(title.gameObject, "buttonTips").AddComponent<Button>(), title.OnTips);
		};

		Scenes["SelectMainHub"] = () =>
		{
			var planet = Add<PlanetManager>(Root("Planet"));
			Add<CameraManager>(Root("MainCamera", "MainCamera"));
			Add<SceneChangeManager>(Root("SceneChangeManager"));
			var vcRoot = Root("SelectMainHubVC");
			// Each list's layer sits in its own scroll view, which OnShowScrollView shows and hides.
			var layers = new RectTransform[3];
			// There are three scroll views, one per list, matching the three buttonShowScrollView
			// entries.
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
			// The route panel holds the touched cities' names, its two make-route buttons and a clear button.
			var planet = Add<PlanetManager>(Root("Planet"), ("textRouteInfoCity", 3));
			// routeInfo still belongs to the planet object here, so the texts and buttons move
			// with it when it is reparented below.
			foreach (var t in planet.textRouteInfoCity) Under(t, planet.routeInfo);
			Under(planet.make_route_cargo, planet.routeInfo);
			Under(planet.so_button, planet.routeInfo);
			Wire(planet.make_route_cargo, planet.OnTouchMakeRoute);
			Wire(planet.so_button, planet.OnTouchMakeStopOverRoute);
			Wire(Child(planet.routeInfo, "buttonRouteInfoClear").AddComponent<Button>(), planet, "OnTouchRouteInfoClear", 0);
			// The panel starts hidden.
			planet.routeInfo.SetActive(false);
			Add<CameraManager>(Root("MainCamera", "MainCamera"), ("cityLabel", 10));
			var canvas = Root("GameMainCanvas", "GameMainCanvas");
			// The main screen's own objects, which a full screen or the airport view hides.
			var main = Add<GameMainScene>(canvas).mainObjects;
			// The panel is moved under mainObjects so it hides with the rest of the main screen;
			// false keeps its local layout.
			planet.routeInfo.transform.SetParent(main.transform, false);
			Add<CitySearch>(canvas);
			// The money bar stays on screen over the airport view, whose screens update it as they spend.
			Add<MoneyVCmgr>(Child(canvas, "MoneyVC"), ("buttons", 2));
			// The lengths must cover the indices used below: main_button and main_button_text run
			// 0 to 9, and buy_plane_button_text is used only at [0].
			var menu = Add<MainButtonMgr>(Child(main, "MainButton"), ("main_button", 10), ("main_button_text", 10), ("buy_plane_button_text", 1));
			Wire(menu.button_change_company, menu.OnTouchChangeCompany);
			for (int i = 0; i < 10; i++)
				Under(menu.main_button_text[i], menu.main_button[i].gameObject);
			Under(menu.buy_plane_button_text[0], Child(menu.gameObject, "buttonBuyPlane").AddComponent<Button>().gameObject);
			Wire(menu.main_button[0], menu, "OpenView", "SubView/RouteListVC");
			Wire(menu.main_button[4], menu, "OpenView", "SubView/Investment/InvestmentVC");
			Wire(menu.main_button[5], menu, "OpenView", "SubView/Human/HumanVC");
			Wire(menu.main_button[6], menu, "OpenView", "SubView/MnA/MnAVC");
			Wire(menu.main_button[7], menu, "OpenView", "SubView/Option/OptionVC");
			Wire(menu.main_button[9], menu.ShowNextTurnMessage);
			// airplane_button gets length 2 for the loop below, which wires indices 0 and 1 and
			// passes each one its index.
			var side = Add<SideStatusManager>(Child(main, "SideStatus"), ("group_status", 9), ("group_status_move_point", 18),
				("airplane_button", 2), ("airplane_button_symbol", 2), ("airplane_button_sprite", 3),
				("delivery_airplane_model", 2), ("delivery_airplane_num", 2), ("delivery_airplane_remain_time", 2));
			// There is one flag per group_status entry, so both lengths must stay 9.
			side.group_status_show = new bool[9];
			Wire(side.airport_button, side.OnTouchAirportButton);
			for (int i = 0; i < 2; i++)
				Wire(side.airplane_button[i], side, "OnTouchAirplaneButton", i);
		};

		Scenes["Airport"] = () =>
		{
			var root = Root("AirportObject");
			var ui = Child(root, "AirportUI");
			var airport = Add<AirportManager>(Child(root, "AirportField"));
			// Planes must already hold at least two slots, and only those two are filled here.
			airport.Planes[0] = Child(root, "Plane_0_0");
			Add<Plane_0_0>(airport.Planes[0]).gameObject.AddComponent<AudioSource>();
			airport.Planes[1] = Child(root, "Plane_0_1");
			Add<Plane_0_1>(airport.Planes[1]).gameObject.AddComponent<AudioSource>();
			// Every plane model starts hidden, and any slot left null is skipped.
			foreach (var plane in airport.Planes) if (plane != null) plane.SetActive(false);
			var info = Add<AirportInfoManager>(Child(ui, "AirportInfo"));
			var city = Add<CItyInfoManager>(Child(ui, "CityInfo"));
			var manager = ui.AddComponent<AirportUIManager>();
			manager._AirportManager = airport;
			manager._AirportInfoManager = info;
			manager._CItyInfoManager = city;
			Fill(manager);
			ui.AddComponent<Animator>();
			ui.tag = "UICanvas";
			Wire(manager.buttonSlot, manager.Slot);
			// The facility buttons carry their number as their tag, as the screens read it.
			var facilities = new[] { manager.buttonCounter, manager.buttonOffice, manager.buttonTank, manager.buttonCargo, manager.buttonMaintenance, manager.buttonLounge };
			// The counter, office and tank (0 to 2) go to RequestSub and the rest go to BuildSub.
			// The tags run from "1" for the counter to "6" for the lounge.
			for (int i = 0; i < facilities.Length; i++)
			{
				// Each numeric tag must be in the project's tag list, or Unity throws on this
				// assignment.
				facilities[i].gameObject.tag = (i + 1).ToString();
				Wire(facilities[i], i < 3 ? (UnityAction)manager.RequestSub : manager.BuildSub);
			}
			Wire(info.buttonBuyAirport, manager.BuyAirport);
			Wire(info.buttonSubBusiness, manager.SubBusiness);
			Wire(info.buttonShowRoute, manager.ViewRoute);
			Wire(info.buttonCompanyList, manager.CompanyList);
			Wire(info.buttonAirportSetting, manager.AirportManagement);
			Wire(info.buttonAirportDesign, manager.AirportDesign);
			Wire(city.buttonBack, manager.Back);
			// Each gauge's figure sits on its slider, which the screen hides with it.
			Under(manager.textCounterPer, manager.sliderCounterPer.gameObject);
			Under(manager.textOfficePer, manager.sliderOfficePer.gameObject);
			Under(manager.textTankPer, manager.sliderTankPer.gameObject);
			// The route-opened frame over the background, with its button.
			Under(manager.imageRouteOpenFrame, manager._Background);
			foreach (var t in new[] { manager.textRouteOpenTitle, manager.textRouteOpenMessage, manager.textRouteOpenCitys })
				Under(t, manager.imageRouteOpenFrame.gameObject);
			var routeOpenButton = Child(manager.imageRouteOpenFrame.gameObject, "buttonRouteOpen").AddComponent<Button>();
			Under(manager.textButton, routeOpenButton.gameObject);
			Wire(routeOpenButton, manager.BackForRouteOpen);
			var objects = root.AddComponent<AirportObjectManager>();
			objects._AirportUIManager = manager;
		};

		Scenes["SelectChannel"] = () =>
		{
			var vc = Add<SelectChannel>(Root("SelectChannelVC"), ("buttonChannel", 10), ("textChannel", 10), ("textDate", 10), ("textPlayer", 10));
			// Each channel button carries its three texts and passes its own index, 0 to 9, within
			// the lengths of 10 given above.
			for (int i = 0; i < 10; i++)
			{
				Under(vc.textChannel[i], vc.buttonChannel[i].gameObject);
				Under(vc.textDate[i], vc.buttonChannel[i].gameObject);
				Under(vc.textPlayer[i], vc.buttonChannel[i].gameObject);
				Wire(vc.buttonChannel[i], vc, "OnShowChannelInfo", i);
			}
			foreach (var t in new[] { vc.textSelectedChannel, vc.textSelectedDate, vc.textSelectedUsers, vc.textConfirm })
				Under(t, vc.ConfirmVC);
			var ok = Child(vc.ConfirmVC, "buttonConfirmOk").AddComponent<Button>();
			Under(vc.textConfirmOk, ok.gameObject);
			Wire(ok, vc.OnConfirmOk);
			var cancel = Child(vc.ConfirmVC, "buttonConfirmCancel").AddComponent<Button>();
			Under(vc.textConfirmCancel, cancel.gameObject);
			Wire(cancel, vc.OnConfirmCancel);
			// The confirm dialog is filled and wired first, then starts hidden.
			vc.ConfirmVC.SetActive(false);
			Wire(vc.buttonPrevious, vc.OnLeftPage);
			Wire(vc.buttonNext, vc.OnRightPage);
			Wire(vc.buttonBack.AddComponent<Button>(), vc.OnBack);
		};

		// ---- prefabs ----

		Prefabs["Prefabs/SelectMainHub/ScrollUnit"] = root =>
		{
			root.AddComponent<Button>();
			root.AddComponent<Image>();
			Child(root, "Text").AddComponent<Text>();
		};

		Prefabs["Prefabs/Misc/ConnectingVC"] = root => { };
		Prefabs["SubView/Option/OptionVC"] = Options;
		Prefabs["SubView/Option/GraphicSettingVC"] = Options;
		Prefabs["SubView/Title/CreditVC"] = root =>
		{
			var credits = Add<Credits>(root);
			// The list of names is taller than the view it scrolls through.
			credits.scrolling_layer.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 2400);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), credits.Close);
		};
		Prefabs["Prefabs/Misc/WebViewVC"] = root => Wire(Child(root, "buttonBack").AddComponent<Button>(), Add<WebViewVC>(root).OnTouchBack);
		Prefabs["SubView/Title/RegisterNicknameVC"] = root =>
		{
			var vc = Add<RegisterNickname>(root);
			// onEndEdit fires whenever editing ends, whether by submitting or by losing focus.
			vc.inputNickname.onEndEdit.AddPersistentListener(vc, "OnInputEnded");
			Wire(vc.buttonRegister, vc.OnRegister);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.OnClose);
		};
		Prefabs["SubView/MnA/MnAVC"] = root =>
		{
			var panel = Child(root, "MnA");
			var vc = panel.AddComponent<MnA>();
			vc.prefab = Resources.Load<GameObject>("Prefabs/MnA/MnAUnit");
			Fill(vc);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.Close);
			Wire(Child(root, "buttonHelp").AddComponent<Button>(), vc.Help);
		};
		Prefabs["Prefabs/MnA/MnAUnit"] = root =>
		{
			var unit = root.AddComponent<MnAUnit>();
			unit.buttonBuy = Child(root, "ButtonBuy").AddComponent<Button>();
			Child(unit.buttonBuy.gameObject, "Text").AddComponent<Text>();
			unit.buttonView = Child(root, "ButtonView").AddComponent<Button>();
			Fill(unit);
		};
		Prefabs["SubView/Investment/InvestmentVC"] = root =>
		{
			// The screen's script sits on its root, which its close destroys.
			var vc = Add<InvestmentVC>(root, ("inveContinentName", 6), ("nameValueCircle", 6), ("nameValue", 6));
			Wire(vc.serviceMinusButton, vc.OnTouchMinusButton);
			Wire(vc.servicePlusButton, vc.OnTouchPlusButton);
			Wire(vc.namevalueButton, vc.OnTouchModify);
			Wire(vc.fuelTradeButton, vc.OnTouchTrade);
			vc.fuelCapacity.onValueChanged.AddPersistentListener(vc, "OnFuelValueChanged");
			// The no-tank note and the storage figures each sit in the group the screen shows.
			Under(vc.inveNoTank, vc.haveNotStorage);
			// The array is typed Component so that the sliders and texts can share one loop.
			foreach (Component c in new Component[] { vc.fuelCapacity, vc.fuelCapacityText, vc.holdingCapacity, vc.fuelStorageCapacity, vc.fuelAveragePrice, vc.inveCurrentWholesalePrice, vc.currentWholesalePrice })
				Under(c, vc.haveStorage);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.OnTouchClose);
			Wire(Child(root, "buttonHelp").AddComponent<Button>(), vc.OnTouchHelp);
		};
		Prefabs["SubView/Human/HumanVC"] = root =>
		{
			var vc = Add<HumanVC>(root, ("humanEmptype", 5), ("humanTotalsalary", 5), ("empRate", 5), ("empSalary", 5), ("empTotalSalary", 5),
				("levelImg", 6), ("imageEmpRateGraph", 5), ("imageEmpSalaryGraph", 5), ("empRateBtn", 2), ("empSalaryBtn", 2), ("satisImg", 2));
			for (int i = 0; i < 2; i++)
			{
				Wire(vc.empRateBtn[i], vc, "OnTouchRateButton", i);
				Wire(vc.empSalaryBtn[i], vc, "OnTouchSalaryButton", i);
			}
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.OnTouchClose);
			Wire(Child(root, "buttonHelp").AddComponent<Button>(), vc.OnTouchHelp);
		};
		Prefabs["SubView/Misc/SelectCompanyLogoVC"] = root =>
		{
			var vc = root.AddComponent<SelectCompanyLogo>();
			vc.prefabScrollUnit = Resources.Load<GameObject>("Prefabs/Misc/LogoUnit");
			Fill(vc);
			ScrollView(vc, vc.rectTrScrollLayer);
		};
		Prefabs["Prefabs/Misc/LogoUnit"] = root =>
		{
			root.AddComponent<Button>();
			Child(root, "Image").AddComponent<Image>();
		};
		Prefabs["SubView/Misc/UserInfomationVC"] = root =>
		{
			var vc = Add<UserInfomationVC>(root, ("textValue", 3));
			// Each held button tells the repeater when the finger enters and leaves it.
			var hold = Add<UserInfomationLongClick>(root, ("longClickButton", 6));
			// Each of the six buttons passes its own index, 0 to 5, matching the length given
			// above.
			for (int i = 0; i < 6; i++)
			{
				var trigger = hold.longClickButton[i].gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
				trigger.pointerEnter.AddPersistentListener(hold, "btnEntered", i);
				trigger.pointerExit.AddPersistentListener(hold, "btnEntered", i);
			}
		};
		Prefabs["SubView/AirportScene/UpgradeAirportVC"] = root =>
		{
			var vc = Add<UpgradeAirportManager>(Child(root, "UpgradeAirport"));
			Wire(vc.buttonUpgrade, vc.UpgradeAirport);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.Close);
		};
		Prefabs["SubView/AirportScene/RequestSubVC"] = root =>
		{
			var vc = Add<RequestSubManager>(Child(root, "RequestSub"));
			Wire(vc.buttonRequest, vc.RequestSub);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.Close);
		};
		Prefabs["SubView/AirportScene/SubBusinessVC"] = root =>
		{
			var vc = Add<SubBusinessManager>(Child(root, "SubBusiness"));
			Wire(vc.buttonHotel, vc.SetHotel);
			Wire(vc.buttonLimousine, vc.SetLimousine);
			Wire(vc.buttonTravel, vc.SetTravel);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.Close);
		};
		Prefabs["SubView/HelpVC"] = root => Wire(Child(root, "buttonClose").AddComponent<Button>(), Add<Help>(root).Close);
		Prefabs["SubView/RouteListVC"] = root =>
		{
			var panel = Child(root, "RouteList");
			panel.AddComponent<Animator>();
			var list = panel.AddComponent<RouteList>();
			list.prefab_scroll_list = Resources.Load<GameObject>("Prefabs/RouteList/RouteListUnit");
			Fill(list, ("spriteUpDown", 3), ("spritePassenger", 2), ("spriteCargo", 2));
			// The rows lie on a layer over the scrolling one.
			Under(list.scrolling_temp_layer.transform, list.scrolling_layer);
			// The temporary layer was put under the scrolling layer just before this, so moving
			// the scrolling layer into the view takes the rows with it.
			ScrollView(list, list.scrolling_layer.transform);
			foreach (var b in new[] { list.buttonPassenger, list.buttonCargo })
				Child(b.gameObject, "Text").AddComponent<Text>();
			Wire(list.buttonPassenger, list.Passenger);
			Wire(list.buttonCargo, list.Cargo);
			Wire(list.buttonFare, list.Fare);
			Wire(list.buttonAllRouteSet, list.SetAllRoute);
			// Sort keys start at 1: buttonSort[0] passes 1 and buttonSort[6] passes 7.
			for (int i = 0; i < 7; i++)
				Wire(list.buttonSort[i], list, "SortItem", i + 1);
			foreach (var t in list.textTooltip) Under(t, list.groupTooltip);
			foreach (var t in list.imageTooltip) Under(t.transform, list.groupTooltip);
			// The tooltip group and the route mark both start hidden.
			list.groupTooltip.SetActive(false);
			list.FrameRouteMarking.SetActive(false);
		};
		Prefabs["Prefabs/RouteList/RouteListUnit"] = root =>
		{
			root.AddComponent<Image>();
			root.AddComponent<Button>();
			var favorite = Child(root, "ButtonFavorite").AddComponent<Button>();
			var unit = root.AddComponent<RouteListUnit>();
			unit.buttonFavorite = favorite;
			unit.imageButtonFavorite = favorite.image;
			Fill(unit);
		};
		Prefabs["SubView/MakeRoute/RouteManagementVC"] = root =>
		{
			var vc = Add<RouteManagement>(Child(root, "RouteManagement"));
			Under(vc.textNewRouteText, vc.imageNewRoute.gameObject);
			Child(vc.buttonCloseRoute.gameObject, "Text").AddComponent<Text>();
			// The mark button sits in its own group, which the screen hides for other companies.
			Under(vc.buttonFavorite, Child(vc.gameObject, "FavoriteGroup"));
			Wire(vc.buttonLeft, vc.Left);
			Wire(vc.buttonRight, vc.Right);
			Wire(vc.buttonSwap, vc.Swap);
			Wire(vc.buttonBack, vc.Back);
			Wire(vc.buttonStartAirport, vc.SelectStartAirport);
			Wire(vc.buttonEndAirport, vc.SelectEndAirport);
			Wire(vc.buttonSetAirplanes, vc.SetAirplanes);
			Wire(vc.buttonSetSchedules, vc.SetSchedules);
			Wire(vc.buttonSetService, vc.SetService);
			Wire(vc.buttonCompetitors, vc.ViewCompetitor);
			Wire(vc.buttonFavorite, vc.TabFavorite);
			Wire(vc.buttonCloseRoute, vc.CloseRoute);
		};
		Prefabs["SubView/MakeRoute/RouteTrendVC"] = root => Add<RouteTrend>(Child(root, "RouteTrend"));
		Prefabs["SubView/MakeRoute/MakeRouteVC"] = root =>
		{
			var vc = Add<MakeRoute>(Child(root, "MakeRoute"));
			// "Distance" must be in the project's tag list, or this assignment throws.
			vc.textDistance.gameObject.tag = "Distance";
			Wire(vc.buttonOpen, vc.OpenRoute);
			Wire(vc.buttonCompetitor, vc.ViewCompetitor);
			Wire(vc.buttonPlane, vc.OrderPlane);
			// Each missing slot, counter or office leads to the airport where it is rented.
			for (int i = 0; i < 2; i++)
				foreach (var b in new[] { vc.buttonSlot[i], vc.buttonCounter[i], vc.buttonOffice[i] })
					Wire(b, vc, "AirportFromMakeRoute", i);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.Close);
		};
		Prefabs["SubView/MakeRoute/MakeRouteStopOverVC"] = root =>
		{
			var vc = Add<MakeRouteStopOver>(Child(root, "MakeRouteStopOver"));
			foreach (var t in vc.textDistance) t.gameObject.tag = "Distance";
			// A stop-over route has three airports, so indices run 0 to 2. The buttons are made
			// here under their images with names such as ButtonSlot0 and ButtonCounter0.
			for (int i = 0; i < 3; i++)
				foreach (var (image, name) in new[] { (vc.imageSlot[i], "ButtonSlot"), (vc.imageCounter[i], "ButtonCounter"), (vc.imageOffice[i], "ButtonOffice") })
					Wire(Child(image.gameObject, name + i).AddComponent<Button>(), vc, "AirportFromMakeRoute", i);
			Wire(vc.buttonOpen, vc.OpenRoute);
			for (int i = 0; i < 2; i++)
				Wire(vc.buttonCompetitor[i], vc, "ViewCompetitor", i);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.Close);
		};
		Prefabs["SubView/MakeRoute/SelectPlanesVC"] = root =>
		{
			var vc = Child(root, "SelectPlanes").AddComponent<SelectPlanes>();
			vc.prefab = Resources.Load<GameObject>("Prefabs/SelectPlanes/SelectPlanesUnit");
			Fill(vc);
			var preview = Child(vc.gameObject, "PlanePreview");
			preview.AddComponent<PlaneRotate>();
			vc.planeModel = preview.AddComponent<SelectPlanesModel>();
			Child(vc.buttonConfirm.gameObject, "Text").AddComponent<Text>();
			Wire(vc.buttonConfirm, vc.Confirm);
			Wire(Child(root, "buttonClose").AddComponent<Button>(), vc.Close);
		};
		// A row: its check mark is the editor's image with a mark on it.
		Prefabs["Prefabs/SelectPlanes/SelectPlanesUnit"] = root =>
		{
			root.AddComponent<Button>();
			var unit = Add<SelectPlanesUnit>(root);
			Child(unit.buttonCheck.gameObject, "Text").AddComponent<Text>().text = "checked";
		};
		Prefabs["SubView/MakeRoute/EndMakeRouteVC"] = root =>
		{
			var vc = Add<EndMakeRoute>(Child(root, "EndMakeRoute"));
			Wire(vc.buttonOK, vc.Close);
		};
		Prefabs["SubView/Misc/TutorialVC"] = root =>
		{
			var tutorial = Add<Tutorial>(root);
			Wire(tutorial.buttonNext, tutorial.Next);
			Wire(tutorial.buttonSkip, tutorial.Skip);
		};
		// The aircraft models are art: a blank model whose renderer has the named paint parts.
		string models = System.IO.Path.Combine(ResourcesDir, "Data", "plane_info.txt");
		// Each non-empty line not starting with "#" registers a model under its first tab field,
		// and a later line with the same name replaces the earlier one. With no file, no model
		// prefab exists. Each build makes nine new materials named after the paint parts.
		if (System.IO.File.Exists(models))
			foreach (string line in System.IO.File.ReadAllLines(models).Where(l => l.Length > 0 && !l.StartsWith("#")))
				Prefabs["Airplane/Modelling/" + line.Split('\t')[0]] = root =>
					root.AddComponent<MeshRenderer>().sharedMaterials = new[] { "body_1", "body_2", "body_3", "body_4", "wingTop", "backwing_1", "backwing_2", "enginebody", "logo" }
						.Select(n => new Material { name = n }).ToArray();
		Prefabs["SubView/Misc/TurnOverVC"] = root =>
		{
			Add<TurnOverInfoState>(Child(root, "State"));
			var message = Child(root, "Message");
			var list = message.AddComponent<TurnOverInfoMessage>();
			list.prefab_scroll_list = Resources.Load<GameObject>("Prefabs/TurnOver/MessageUnit");
			Fill(list);
			ScrollView(list, list.scrolling_layer.transform);
			var all = Child(root, "AllRoute");
			var routes = all.AddComponent<TrunOverInfoAllRoute>();
			routes.CompanyUnit = Resources.Load<GameObject>("Prefabs/TurnOver/CompanyUnit");
			Fill(routes, ("spriteRouteType", 3));
			Wire(routes.buttonRouteType, routes.OnRouteType);
			// The report's close button hides it, as the editor wires a button to the object itself.
			Wire(Child(root, "buttonClose").AddComponent<Button>(), root, "SetActive", false);
		};
		Prefabs["Prefabs/TurnOver/MessageUnit"] = root => Add<TurnOverInfoUnit>(root);
		Prefabs["Prefabs/TurnOver/CompanyUnit"] = root =>
		{
			root.AddComponent<Button>();
			Add<TurnOverInfoCompanyUnit>(root);
		};
		Prefabs["SubView/InApp/InAppVC"] = root =>
		{
			// textCost, textCash and buttonBuys each get 2 entries for the loop below, which
			// passes 0 and 1 to OnBuyCredit.
			var shop = Add<InApp>(root, ("textCost", 2), ("textCash", 2), ("buttonBuys", 2));
			for (int i = 0; i < 2; i++)
			{
				Under(shop.textCost[i], shop.buttonBuys[i].gameObject);
				Under(shop.textCash[i], shop.buttonBuys[i].gameObject);
				Wire(shop.buttonBuys[i], shop, "OnBuyCredit", i);
			}
			Wire(Child(root, "buttonClose").AddComponent<Button>(), shop.OnClose);
		};
		Prefabs["Prefabs/Misc/LoadingVC"] = root => Add<LoadingMgr>(root);
		Prefabs["Prefabs/Misc/ToastBox"] = root => Add<SetToastBox>(root);
		Prefabs["Prefabs/Misc/MessageBox"] = root =>
		{
			var box = Add<MessageMgr>(Child(root, "MessageMgr"), ("spriteCharacter", 3));
			Under(box.textButtonOk, box.buttonOk.gameObject);
			Under(box.textButtonCancel, box.buttonCancel.gameObject);
			Wire(box.buttonMessage, box.closeMessage);
			Wire(box.buttonOk, box.closeMessage);
			Wire(box.buttonCancel, box.closeMessage);
		};
		// Only the English tables ship, so the screen offers one language; the second label is the
		// highlight colour's reference, as the scene holds it.
		Prefabs["SubView/Option/SelectLanguageVC"] = root =>
		{
			var vc = Add<SelectLanguageVC>(root, ("btnLanguage", 1), ("txtLanguage", 2), ("btnImage", 2));
			// The colour equals Global's Yellow, (1, 0.84, 0).
			vc.txtLanguage[1].color = new Color(1f, 0.84f, 0f, 1f);
			vc.txtLanguage[1].gameObject.SetActive(false);
			Wire(vc.btnApply, vc.OnTouchApply);
			Wire(vc.btnClose, vc.OnTouchClose);
		};
	}
}
