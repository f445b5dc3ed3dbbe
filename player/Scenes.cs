// The scenes as the player builds them in place of Unity's scene files: objects, components, array
// sizes and the few objects the scripts find. No behaviour: the scripts do the work.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// Parents with worldPositionStays false, so the new object keeps a zero local position, an
    /// identity rotation and a unit scale under its parent. The active flag is applied last, and an
    /// inactive object's components do not get Awake until it is activated.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        // The component is added after SetActive. On an active object its Awake runs inside
        // AddComponent, so the managers below wake in the order they are created.
        return Obj(name, parent, active).AddComponent<T>();
    }

    // Sets a serialized field as the scene file would.
    static void Set(Component c, string field, object value)
    {
        // Private fields are found too. The name must match a field on the component's own type or
        // a base type, or reading FieldType throws.
        var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // Array fields need an Array value. A new array of the field's element type is built, and
        // each element is converted with Of. For example, the GameObject[] of "Complete" objects
        // set into AchievementsManager.achievBtns becomes a Button[], with a Button added to each
        // object.
        if (f.FieldType.IsArray)
        {
            var src = (Array)value;
            var arr = Array.CreateInstance(f.FieldType.GetElementType(), src.Length);
            for (int i = 0; i < src.Length; i++) arr.SetValue(Of(src.GetValue(i), f.FieldType.GetElementType()), i);
            value = arr;
        }
        else if (f.FieldType.IsGenericType)
        {
            var list = (IList)Activator.CreateInstance(f.FieldType);
            foreach (var v in (Array)value) list.Add(Of(v, f.FieldType.GetGenericArguments()[0]));
            value = list;
        }
        else value = Of(value, f.FieldType);
        f.SetValue(c, value);
    }

    // The object as the field's type: the GameObject, its Transform or its component of that type.
    static object Of(object v, Type t)
    {
        // Values that are neither GameObjects nor components, such as the Font set into cyryllic,
        // pass through unchanged, and so do values that already fit the field's type.
        var go = v as GameObject ?? (v as Component)?.gameObject;
        if (go == null || t.IsInstanceOfType(v)) return v;
        if (t == typeof(GameObject)) return go;
        // An existing component is reused before one is added. When two fields take the same
        // object, as with the achievement buttons given to both AchievementsManager and Labels,
        // the second Set finds the component the first one added.
        return go.GetComponent(t) ?? go.AddComponent(t);
    }

    // n children named prefix1..prefixN under parent.
    static GameObject[] Many(string prefix, int n, Transform parent)
    {
        // Numbering starts at 1, so Many("Perk", 11, ...) makes Perk1 to Perk11 and index i holds
        // the object named prefix(i+1).
        var all = new GameObject[n];
        for (int i = 0; i < n; i++) all[i] = Obj(prefix + (i + 1), parent);
        return all;
    }

    static T[] Blanks<T>(int n) where T : UnityEngine.Object, new()
    {
        // No element is left null; each one is a new object made by the type's parameterless
        // constructor.
        var all = new T[n];
        for (int i = 0; i < n; i++) all[i] = new T();
        return all;
    }

    // The onClick the scene file gives the object's Button.
    static GameObject OnClick(GameObject go, UnityAction action)
    {
        // Returns the same object so the call can be nested inside Set or stored.
        go.GetComponent<Button>().onClick.AddListener(action);
        return go;
    }

    // The sound effects, with clips in the arrays that it plays one of at random.
    static void Sounds(Transform parent)
    {
        // With a null parent, as in the mini-game scenes, the manager sits at the scene root; in
        // main it sits under Managers.
        var sfx = Add<SfxManager>("SfxManager", parent);
        sfx.magicItemClips = Blanks<AudioClip>(3);
        sfx.stepClips = Blanks<AudioClip>(4);
    }

    public static void Boot()
    {
        Add<SaveManager>("SaveManager");
        Add<Leaderboards>("Leaderboards");
        // The AudioSource is added before AudioManager, so it is already on the object when
        // AudioManager is added and its Awake runs.
        var audio = Obj("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>();
    }

    public static void Main()
    {
        var cam = Obj("Main Camera");
        // The tag is what Camera.main looks for. From y 15, turned 90 degrees about x, the camera
        // looks straight down at the floor at y 5.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 15, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);

        // The forge: floor, anvil, bucket, furnace that the blacksmith walks to and the player taps.
        var floor = Obj("Floor");
        // Setting a tag throws unless the project defines it; the same holds for the Forge tags
        // built below.
        floor.tag = "ForgeFloor";
        floor.transform.position = new Vector3(0, 5, 0);
        // The default unit BoxCollider takes this scale, giving a 10 by 0.1 by 10 floor whose top
        // is at y 5.05, just under the blacksmith at 5.1.
        floor.transform.localScale = new Vector3(10, 0.1f, 10);
        floor.AddComponent<BoxCollider>();
        // The names and places are matched by index, and each tag is "Forge" plus the name, for
        // example ForgeAnvil.
        string[] forgeParts = { "Anvil", "Bucket", "Furnace" };
        Vector3[] forgePlaces = { new Vector3(2.75f, 5.5f, .45f), new Vector3(2.95f, 5.5f, 2.04f), new Vector3(2.4f, 5.5f, 4.4f) };
        for (int i = 0; i < 3; i++)
        {
            var part = Obj(forgeParts[i]);
            part.tag = "Forge" + forgeParts[i];
            part.transform.position = forgePlaces[i];
            part.transform.localScale = new Vector3(0.5f, 1, 0.5f);
            part.AddComponent<BoxCollider>();
            part.AddComponent<AnimateObject>();
            Obj("default", part.transform);
        }
        var smith = Obj("Blacksmith");
        smith.transform.position = new Vector3(0, 5.1f, 0);
        smith.AddComponent<Animator>();
        smith.AddComponent<SmithManager>();
        Add<ParticleSystem>("SparksClick");

        var canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        var c = canvas.transform;
        Add<Text>("InfoText", Obj("ParentObject", c).transform);
        Add<Image>("BannerBackground", c);
        Obj("RubyTarget", c);

        // Panels made here start inactive under the canvas, and the scripts open them.
        Transform Panel(string name) => Obj(name, c, false).transform;

        // Managers, in the order their Start runs.
        var m = Obj("Managers").transform;
        Add<BuyMultiplierButton>("BuyMultiplierButton", m);
        var gm = Add<GameManager>("GameManager", m);
        var forge = Add<ForgeManager>("ForgeManager", m);
        var missions = Add<MissionManager>("MissionManager", m);
        var menu = Add<MenuButtons>("MenuButtons", m);
        var gift = Add<DailyGift>("DailyGift", m);
        Add<RegularGift>("RegularGift", m);
        var games = Add<MiniGames>("MiniGames", m);
        var tickets = Add<AdTicketManager>("AdTicketManager", m);
        Add<InfoCloud>("InfoCloud", m);
        var stats = Add<StatsManager>("StatsManager", m);
        var achievements = Add<AchievementsManager>("AchievementsManager", m);
        Add<PrestigeManager>("PrestigeManager", m);
        // Toast, ForgeNotify, InGameNotify, the tutorial slider, NetWorthButton and
        // ColorTransition sit under the canvas rather than Managers, and the fields set below give
        // them child objects there.
        var toast = Add<Toast>("Toast", c);
        var notify = Add<ForgeNotify>("ForgeNotify", c);
        var inGame = Add<InGameNotify>("InGameNotify", c);
        Add<TutorialSliderTweener>("TutorialSlider", c).gameObject.AddComponent<Text>();
        Add<SettingsMenu>("SettingsMenu", m);
        Add<AdManager>("AdManager", m);
        Add<AdEvent>("AdEvent", m);
        var purchaser = Add<Purchaser>("Purchaser", m);
        Add<BannerManager>("BannerManager", m);
        var iap = Add<IapQuestionManager>("IapQuestionManager", m);
        var rate = Add<RateManager>("RateManager", m);
        Add<CloudSaveManager>("CloudSaveManager", m);
        var cloud = Add<CloudSavePanel>("CloudSavePanel", m);
        Add<AudioSourcePoolManager>("AudioSourcePoolManager", m);
        Sounds(m);
        Add<NetworkHandler>("NetworkHandler", m);
        var labels = Add<LocalizationUpdateComponentText>("Labels", m);
        Add<TouchManager>("TouchManager", m);
        Add<GestureSlideController>("GestureSlideController", m);
        var netWorth = Add<NetWorthButton>("NetWorthButton", c);
        // The particle system shares its object with the manager; both are found again by name
        // under Managers when the settings buttons are wired.
        Add<SnowParticlesManager>("Snow", m).gameObject.AddComponent<ParticleSystem>();
        Add<FireworksParticleManager>("Fireworks", m).gameObject.AddComponent<ParticleSystem>();
        Add<IphoneXHandler>("IphoneXHandler", m);
        Add<FPSDisplay>("FPSDisplay", m);
        Add<SpeedUpSkillData>("SpeedUpSkillData", m);
        Add<ColorTransition>("ColorTransition", c);

        // A Font is not a GameObject or component, so Of hands it through unchanged.
        Set(gm, "cyryllic", new Font { name = "cyryllic" });

        // HUD
        var hud = Obj("HUD", c).transform;
        // Obj returns a plain object, and Of adds whatever component the field's type asks for.
        Set(gm, "goldText", Obj("Gold", hud));
        Set(gm, "gpsText", Obj("GoldPerSec", hud));
        Set(gm, "rubiesText", Obj("Rubies", hud));
        Set(gm, "netWorthText", Obj("NetWorth", hud));
        // Transform.Find searches only direct children by name, so this finds the NetWorth object
        // made on the line before.
        Set(netWorth, "target", hud.Find("NetWorth"));
        Set(netWorth, "panel", Obj("Panel", netWorth.transform));
        netWorth.transform.localPosition = new Vector3(0, -60, 0);
        Set(gm, "statsQuickInfo", Obj("StatsQuickInfo", hud));
        Set(gm, "speedUpSkillButton", OnClick(Obj("SpeedUpSkill", hud), gm.SpeedUpSkill));
        var forgeSlider = Add<Slider>("ForgeSlider", c);
        Add<Image>("Fill", forgeSlider.transform);
        Set(gm, "forgeSlider", forgeSlider);

        // The ten items on the anvil's list, each with its own slider.
        var items = Many("Item", 10, Obj("Items", c).transform);
        // Each iteration copies its own level for the lambdas. Clicking Item3 calls
        // ChooseForgingLevel(3), but its ReadyToSell button calls SellForgeItem(2): the choice
        // counts from 1 and the sale from 0.
        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];
            int level = i + 1;
            item.AddComponent<Image>();
            OnClick(item, () => gm.ChooseForgingLevel(level));
            Add<Slider>("Slider", item.transform);
            Obj("ForgeThis", item.transform, false);
            Obj("Auto", item.transform, false);
            // The notification starts both hidden and at zero scale.
            Obj("Notif", item.transform, false).transform.localScale = Vector3.zero;
            OnClick(Obj("ReadyToSell", item.transform, false), () => gm.SellForgeItem(level - 1));
        }
        Set(gm, "itemsToForgePanels", items);
        Set(gm, "itemsToForgeSprites", Blanks<Sprite>(22));

        // The menus that slide up: upgrades (skill and assistants), recipes, improvements, shop, menu.
        var actions = Obj("Actions", c).transform;
        Set(menu, "actionsPanel", actions);
        Set(menu, "slideMenuBtn", OnClick(Obj("SlideMenu", actions), menu.Slide));
        var buttons = Many("MenuButton", 4, actions);
        for (int i = 0; i < 4; i++)
        {
            // The menu buttons call ChoosePanel with 1 to 4 and fill the fields btn1 to btn4.
            int panel = i + 1;
            Set(menu, "btn" + panel, OnClick(buttons[i], () => menu.ChoosePanel(panel)));
        }
        string[] multipliers = { "x1", "x10", "x100", "MAX" };
        GameObject MenuPanel(string name, string field)
        {
            var panel = Obj(name, actions, false);
            Set(menu, field, panel);
            return panel;
        }
        var upgrades = MenuPanel("Upgrades", "forgePanel");
        var recipes = MenuPanel("Recipes", "recipesPanel");
        var powerUps = MenuPanel("Improvements", "powerUpsPanel");
        var shop = MenuPanel("Shop", "shopPanel");
        var menuPanel = MenuPanel("Menu", "menuPanel");
        // Upgrades and recipes each get a MultiPanel with four multiplier buttons (x1, x10, x100,
        // MAX), set into the GameManager field named beside it.
        foreach (var (panel, field) in new[] { (upgrades, "multiplierPanelAssistants"), (recipes, "multiplierPanelRecipes") })
        {
            var multi = Obj("MultiPanel", panel.transform);
            foreach (var x in multipliers) Obj(x, multi.transform).AddComponent<Button>();
            Set(gm, field, multi);
        }
        // Eleven upgrade rows are made and the first is renamed ForgeSkill, so Upgrade2 to
        // Upgrade11 serve the ten assistants.
        var upgradeList = Many("Upgrade", 11, upgrades.transform);
        upgradeList[0].name = "ForgeSkill";
        OnClick(Obj("Upgrade", upgradeList[0].transform), gm.UpgradeForgeSkill);
        var recipeList = Many("Recipe", 10, recipes.transform);
        for (int i = 0; i < 10; i++)
        {
            // When i is 0, upgradeList[1] (Upgrade2) calls UpgradeAssistant(1) and recipeList[0]
            // (Recipe1) calls UpgradeForgeItem(1). Starting the upgrades at index 1 skips the
            // forge skill row.
            int level = i + 1;
            OnClick(Obj("Upgrade", upgradeList[level].transform), () => gm.UpgradeAssistant(level));
            OnClick(Obj("Upgrade", recipeList[i].transform), () => gm.UpgradeForgeItem(level));
        }
        Set(gm, "constantUpgradesPanels", upgradeList);
        Set(gm, "recipesPanels", recipeList);
        Set(gm, "oneTimePowerUpsPanels", Many("Improvement", 10, powerUps.transform));
        Set(gm, "perksPanels", Many("Perk", 11, shop.transform));
        var packs = Obj("ScrollView", Obj("ScrollPanel", shop.transform).transform).transform;
        for (int i = 1; i <= 3; i++)
        {
            // The packs are named BuyRubies01 to BuyRubies03, and each fills Purchaser's
            // rubyPack{i}Title, Descr and Price fields.
            var pack = Obj("BuyRubies0" + i, packs).transform;
            Set(purchaser, $"rubyPack{i}Title", Obj("Name", pack));
            Set(purchaser, $"rubyPack{i}Descr", Obj("Description", pack));
            Set(purchaser, $"rubyPack{i}Price", Obj("Price", pack));
        }
        // Only Main starts visible; Help and Credits are hidden, and their titles are found back
        // by name for the labels.
        Set(menu, "mainPanel", Obj("Main", menuPanel.transform));
        Set(menu, "helpPanel", Obj("Help", menuPanel.transform, false));
        Set(menu, "creditsPanel", Obj("Credits", menuPanel.transform, false));
        Set(labels, "helpTitle", Obj("Title", menuPanel.transform.Find("Help")));
        Set(labels, "creditsTitle", Obj("Title", menuPanel.transform.Find("Credits")));
        // The settings' switches on the menu's main panel, each with its on/off image.
        var settingsPanel = Obj("Settings", menuPanel.transform.Find("Main")).transform;
        // Add's return value was not kept, so the SettingsMenu component is found again through
        // its object's name.
        var settingsMenu = m.Find("SettingsMenu").GetComponent<SettingsMenu>();
        foreach (var (name, image, label) in new[] { ("Music", "musicImage", "settMusic"), ("Sound", "soundImage", "settSound"),
            ("BlacksmithControl", "bsControlImage", "controlBlacksmith"), ("Notifications", "notificationsImage", "settNotifications") })
        {
            // Each row's object serves as SettingsMenu's image for that setting, and its Label
            // child goes to the matching localization field.
            var row = Obj(name, settingsPanel);
            Set(settingsMenu, image, row);
            Set(labels, label, Obj("Label", row.transform));
        }
        Set(m.Find("Snow").GetComponent<SnowParticlesManager>(), "buttonImage", Obj("Snow", settingsPanel));
        Set(m.Find("Fireworks").GetComponent<FireworksParticleManager>(), "buttonImage", Obj("Fireworks", settingsPanel));

        // The panels the scripts open and close: hidden at start.
        Set(gm, "prestigePanel", Panel("PrestigePanel"));
        var idlePanel = Panel("IdleIncomePanel");
        Set(gm, "idleIncomePanel", idlePanel);
        OnClick(Obj("Y", idlePanel), gm.WatchAdAndDoubleIdleIncome);
        OnClick(Obj("Ticket", idlePanel), gm.GrantDoubleIdleBySkipButton);
        OnClick(Obj("N", idlePanel), gm.CloseIdleIncomePanel);
        var ticketsPanel = Panel("TicketsPanel");
        Set(tickets, "ticketsPanel", ticketsPanel);
        // The ticket pack price objects, Pack1Price to Pack3Price, sit directly in the tickets
        // panel.
        for (int i = 1; i <= 3; i++) Set(purchaser, $"ticketPack{i}Price", Obj($"Pack{i}Price", ticketsPanel));
        Set(purchaser, "doublePricesPrice", shop.transform.Find("Perk6/Price"));
        Set(purchaser, "doubleAssistantsPrice", shop.transform.Find("Perk11/Price"));
        var cloudPanel = Panel("CloudSavePanel");
        Set(cloud, "cloudSavePanel", cloudPanel);
        Set(cloud, "text", Obj("Text", cloudPanel));
        Set(iap, "panel", Panel("IapQuestionPanel"));
        Set(rate, "panel", Panel("RatePanel"));
        var giftPanel = Panel("DailyGiftPanel");
        Set(gift, "panel", giftPanel);
        // The day objects are named 1 to 10 and call Claim(0) to Claim(9). Each starts not
        // interactable, with its tick hidden.
        for (int i = 1; i <= 10; i++)
        {
            int level = i - 1;
            var day = OnClick(Obj(i.ToString(), giftPanel), () => gift.Claim(level));
            day.GetComponent<Button>().interactable = false;
            Add<Text>("Text", day.transform);
            Obj("Tick", day.transform, false);
        }
        var giftIcon = Obj("DailyGiftIcon", hud);
        Set(gift, "giftImage", giftIcon);
        Add<Text>("Text", Obj("Image", giftIcon.transform, false).transform);
        var gamesPanel = Panel("MiniGamesPanel");
        Set(games, "panel", gamesPanel);
        Set(games, "jumperPanel", Obj("Jumper", gamesPanel));
        Set(games, "runnerPanel", Obj("Runner", gamesPanel));
        Set(games, "smitherPanel", Obj("Smither", gamesPanel));
        var missionsPanel = Panel("MissionsPanel");
        Set(missions, "panel", missionsPanel);
        // There are three missions, each with a hidden Finish button calling Complete(0) to
        // Complete(2). The same objects are also given to Labels.
        var missionList = Many("Mission", 3, missionsPanel);
        Set(missions, "mPanel", missionList);
        var finishes = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            finishes[i] = OnClick(Obj("Finish", missionList[i].transform, false), () => missions.Complete(index));
        }
        Set(labels, "missionBtns", finishes);
        var missionsIcon = Obj("MissionsIcon", hud);
        Set(missions, "icon", missionsIcon);
        Add<Text>("Text", Obj("Image", missionsIcon.transform, false).transform);
        var statsPanel = Obj("Stats", menuPanel.transform.Find("Main")).transform;
        Set(stats, "panel", statsPanel);
        // Twenty-five stat lines, each with a Label for the localization component and a Value for
        // StatsManager, kept in parallel arrays by index.
        var statLines = Many("Stat", 25, statsPanel);
        var statLabels = new GameObject[25];
        var statValues = new GameObject[25];
        for (int i = 0; i < 25; i++)
        {
            statLabels[i] = Obj("Label", statLines[i].transform);
            statValues[i] = Obj("Value", statLines[i].transform);
        }
        Set(labels, "statsInfos", statLabels);
        Set(stats, "statsValues", statValues);
        var achievPanel = Panel("AchievementsPanel");
        Set(achievements, "panel", achievPanel);
        // Eleven Complete objects match AchievementsManager.ACHIEVEMENTS_QUANTITY. The same array
        // goes to both scripts, and the Button added by the first Set is reused by the second.
        var completes = new GameObject[11];
        var achievs = Many("Achievement", 11, achievPanel);
        for (int i = 0; i < 11; i++) completes[i] = Obj("Complete", achievs[i].transform);
        Set(achievements, "achievBtns", completes);
        Set(labels, "achievBtns", completes);
        Set(toast, "toastText", Obj("Text", toast.transform, false));
        var notifyPanel = Obj("Panel", notify.transform, false);
        Set(notify, "panel", notifyPanel);
        Set(notify, "timeText", Obj("Time", notifyPanel.transform));
        var inGamePanel = Obj("Panel", inGame.transform, false);
        Set(inGame, "panel", inGamePanel);
        Set(inGame, "text", Obj("Text", inGamePanel.transform));
        // The in-game notification's panel object also serves as its button.
        Set(inGame, "button", inGamePanel);

        // The forge's nine structures, each with its particles.
        var structures = Many("Structure", 9, Obj("Structures").transform);
        foreach (var s in structures)
        {
            // Each structure is deactivated before its particles are added, so the particle child
            // starts with an inactive hierarchy.
            s.SetActive(false);
            Add<ParticleSystem>("Particles", s.transform);
        }
        Set(forge, "structures", structures);
    }
}
