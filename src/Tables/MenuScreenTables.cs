/*
 * Builds the menu's side screens and three UI prefabs entirely in code, then registers the
 * builders under scene names and Resources paths. Each scene builder creates a controller object
 * and a separate root object named "Canvas", and puts the UI hierarchy under that root. It hands
 * the created components to the controller's fields and binds buttons with persistent listeners to
 * controller methods, which are named by string. Shared helpers build the recurring parts:
 * ScreenFrame and ScreenBubble for the three browse screens, ScreenPlayers and ScreenCircle for
 * the 3D previews, and ScreenButton and ScreenText for labelled widgets. Registration only stores
 * delegates, so nothing exists until a delegate is invoked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Follower
{
    // The menu's side screens, in place of their scene files: each builds its controller, its UI and the buttons
    // its scene binds to the controller's public methods (click Type.Method), plus the prefabs these screens
    // instantiate. Every other serialized field gets a blank placeholder.
    public static partial class SceneTable
    {
        // The prefabs these screens instantiate (Resources paths of the prefab table).
        private const string PrefabShopBundle = "UI/ShopBundle";
        /// <summary>
        /// Each path is used twice: once as a registration key in RegisterMenuScreens and once in
        /// the Resources.Load calls of BuildShop and BuildSkins. Keeping it in one constant keeps
        /// both sides in step, and changing a value moves both at once.
        /// </summary>
        private const string PrefabSkinsHead = "UI/SkinsHeadItem";
        private const string PrefabSkinsBody = "UI/SkinsBodyItem";

        // The shop's catalog as the Shop scene lists it (ids of Shop.cs).
        private static readonly string[] ShopCoinIds = { "coin.small", "coin.medium", "coin.large", "coin.huge" };
        /// <summary>
        /// BuildShop creates one coin child per ShopCoinIds entry, in this order, and gives the
        /// controller copies of both arrays. Adding a coin id therefore also adds a coin card.
        /// Adding a bundle id adds no UI here, because bundle cards come from the prefab and none
        /// is instantiated in this file.
        /// </summary>
        private static readonly string[] ShopBundleIds = { "bundle.starter", "bundle.star", "bundle.legend", "bundle.winter2018" };

        /// <summary>
        /// Only stores builder delegates under scene names and prefab paths; no GameObject is
        /// created here. Most scene keys come from Global constants, but "GDPR" and
        /// "BundlePromoWinter2018" are literal strings. Those two must match exactly the names
        /// under which the scenes are requested.
        /// </summary>
        static partial void RegisterMenuScreens()
        {
            EngineLoop.Scenes[Global.SceneGameModeSelector] = BuildGameModeSelector;
            EngineLoop.Scenes[Global.SceneMapSelector] = BuildMapSelector;
            EngineLoop.Scenes[Global.SceneSettings] = BuildSettings;
            EngineLoop.Scenes["GDPR"] = BuildGDPR;
            EngineLoop.Scenes[Global.SceneShop] = BuildShop;
            // The lambda fixes both arguments at registration: the scene name and the id of the
            // bundle that popup sells. Another limited bundle would need its own entry, with its
            // own scene name and id, reusing BuildBundlePromo.
            EngineLoop.Scenes["BundlePromoWinter2018"] = () => BuildBundlePromo("BundlePromoWinter2018", "bundle.winter2018");
            EngineLoop.Scenes[Global.SceneBuff] = BuildBuff;
            EngineLoop.Scenes[Global.SceneGacha] = BuildGacha;
            EngineLoop.Scenes[Global.SceneNewCosmeticPopup] = BuildNewCosmeticPopup;
            EngineLoop.Scenes[Global.SceneCosmetics] = BuildCosmetics;
            EngineLoop.Scenes[Global.SceneSkins] = BuildSkins;
            EngineLoop.Scenes[Global.SceneEventReward] = BuildEventReward;

            // Unlike the scene builders, prefab builders return the root GameObject. Both skin
            // entries share one generic builder, and each lambda fixes the component type and the
            // root's name. For example, the body entry yields a root named "SkinsBodyItem" that
            // carries a SkinsBodyItem component.
            EngineLoop.Prefabs[PrefabShopBundle] = BuildShopBundleItem;
            EngineLoop.Prefabs[PrefabSkinsHead] = () => BuildSkinsItem<SkinsHeadItem>("SkinsHeadItem");
            EngineLoop.Prefabs[PrefabSkinsBody] = () => BuildSkinsItem<SkinsBodyItem>("SkinsBodyItem");
        }

        #region GameModeSelector

        /// <summary>
        /// Builds the game mode picker: a dimmed background, a Back button and, under "Middle", a
        /// title plus a GameModeUIController that holds one GameModeUI per mode.
        /// </summary>
        private static void BuildGameModeSelector()
        {
            GameModeSelectorController controller = new GameObject("GameModeSelectorController").AddComponent<GameModeSelectorController>();
            GameModeSelectorController.UserInterface ui = new GameModeSelectorController.UserInterface();
            controller.userInterface = ui;

            GameObject canvas = new GameObject("Canvas");
            ui.background = Rect("Background", canvas).gameObject.AddComponent<Image>();
            // The alpha is 200/255 ≈ 0.784, the same dim as the 0.784313738 literal used by
            // Settings, Shop and Buff.
            ui.background.color = new Color(0f, 0f, 0f, 200f / 255f);
            ui.backButton = ScreenButton("Back", canvas, controller, "Back", "BACK");
            ui.middle = Rect("Middle", canvas);
            ScreenText("Title", ui.middle.gameObject, "GAME MODE");

            // one button per GameController.GameMode, in its order (user_game_mode is the index)
            GameModeUIController modes = Rect("GameModes", ui.middle.gameObject).gameObject.AddComponent<GameModeUIController>();
            ui.gameModeUIController = modes;
            // Each name is both the object name and, upper-cased, the visible label ("Classic"
            // shows "CLASSIC"). The array index is what lines up with the mode, so reordering or
            // inserting here changes which mode each button stands for.
            string[] names = { "Classic", "Solo", "Stay" };
            modes.gameModes = new GameModeUI[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Each mode button is 400 by 120 units. Its Image is added first and then handed
                // to the GameModeUI as its background.
                RectTransform rect = Rect(names[i], modes.gameObject);
                rect.sizeDelta = new Vector2(400f, 120f);
                Image background = rect.gameObject.AddComponent<Image>();
                GameModeUI mode = rect.gameObject.AddComponent<GameModeUI>();
                mode.background = background;
                mode.text = ScreenText("Text", rect.gameObject, names[i].ToUpper());
                // The persistent listener passes this button's own GameModeUI as the argument, so
                // ToggleGameMode receives the clicked entry rather than an index. The same entry
                // is then stored at gameModes[i], keeping the array in name order.
                rect.gameObject.AddComponent<Button>().onClick.AddPersistentListener(modes, "ToggleGameMode", mode);
                modes.gameModes[i] = mode;
            }
        }

        #endregion

        #region MapSelector

        /// <summary>
        /// Builds the map browser: the shared frame, previous and next arrows, the map icon with a
        /// "New" badge, the map name, and a bubble whose Buy and Select buttons are bound to BuyMap
        /// and EquipMap.
        /// </summary>
        private static void BuildMapSelector()
        {
            MapSelectorController controller = new GameObject("MapSelectorController").AddComponent<MapSelectorController>();
            GameObject canvas = new GameObject("Canvas");

            // ScreenFrame passes field names as strings (overlay, buttonBack,
            // canvasGroupButtonBack, panelCoins, canvasGroupPanelCoins). MapSelectorController's
            // fields therefore have to carry exactly these names.
            ScreenFrame(canvas, controller);

            controller.buttonPreviousMap = ScreenButton("Previous", canvas, controller, "PreviousMap", "<");
            // Each arrow gets a CanvasGroup on its own object, which is handed to the controller
            // alongside the arrow's RectTransform.
            controller.canvasGroupPreviousMap = controller.buttonPreviousMap.gameObject.AddComponent<CanvasGroup>();
            controller.buttonNextMap = ScreenButton("Next", canvas, controller, "NextMap", ">");
            controller.canvasGroupNextMap = controller.buttonNextMap.gameObject.AddComponent<CanvasGroup>();

            controller.icon = Rect("Icon", canvas).gameObject.AddComponent<Image>();
            // The badge is a child of the icon, so it moves with the icon. It is also hidden
            // whenever the icon object is deactivated.
            controller.iconNew = Rect("New", controller.icon.gameObject).gameObject;
            controller.iconNew.AddComponent<Image>();
            // Starts as empty text; the controller receives the component to write the map name
            // into.
            controller.textMapName = ScreenText("MapName", canvas, "");

            ScreenBubble(canvas, controller, "BuyMap", "EquipMap");
        }

        #endregion

        #region Settings

        /// <summary>
        /// Builds the settings screen as four panels under one root: ads, sound, social and data.
        /// Each panel is a nested UserInterface object whose self is the panel's RectTransform and
        /// whose text is the RectTransform of its header.
        /// </summary>
        private static void BuildSettings()
        {
            SettingsController controller = new GameObject("SettingsController").AddComponent<SettingsController>();
            SettingsController.UserInterface ui = new SettingsController.UserInterface();
            controller.userInterface = ui;

            GameObject canvas = new GameObject("Canvas");
            ui.background = Rect("Background", canvas).gameObject.AddComponent<Image>();
            ui.background.color = new Color(0f, 0f, 0f, 0.784313738f);
            ui.backButton = ScreenButton("Back", canvas, controller, "Back", "BACK");

            // remove ads: the price, and the panel's close button
            ui.panelAds = new SettingsController.UserInterface.Ads();
            ui.panelAds.self = Rect("PanelAds", canvas);
            ui.panelAds.text = ScreenText("Text", ui.panelAds.self.gameObject, "NO ADS").rectTransform;
            // The remove-ads entry is an Image rect with no Button component and no listener added
            // here. Its "Value" text goes to a field named only by the string "value", through
            // Set.
            ui.panelAds.buttonRemoveAds = new SettingsController.UserInterface.Ads.Button();
            ui.panelAds.buttonRemoveAds.self = Rect("RemoveAds", ui.panelAds.self.gameObject);
            ui.panelAds.buttonRemoveAds.self.gameObject.AddComponent<Image>();
            Set(ui.panelAds.buttonRemoveAds, "value", ScreenText("Value", ui.panelAds.buttonRemoveAds.self.gameObject, ""));
            // The close button is not stored on the UserInterface; it only calls HideRemoveAds.
            ScreenButton("CloseAds", ui.panelAds.self.gameObject, controller, "HideRemoveAds", "X");

            // sound: SFX, music and vibration toggles with their ON/OFF value
            ui.panelSound = new SettingsController.UserInterface.Sound();
            ui.panelSound.self = Rect("PanelSound", canvas);
            ui.panelSound.text = ScreenText("Text", ui.panelSound.self.gameObject, "SOUND").rectTransform;
            // SettingsSoundButton upper-cases the object name for the label, so the name doubles
            // as the label. For example, "Music" shows "MUSIC" while binding to ToggleBGM.
            ui.panelSound.buttonSFX = SettingsSoundButton("SFX", ui.panelSound.self.gameObject, controller, "ToggleSFX");
            ui.panelSound.buttonBGM = SettingsSoundButton("Music", ui.panelSound.self.gameObject, controller, "ToggleBGM");
            ui.panelSound.buttonVibration = SettingsSoundButton("Vibration", ui.panelSound.self.gameObject, controller, "ToggleVibration");

            // social: links to the publisher's pages (no handler in the code)
            ui.panelSocial = new SettingsController.UserInterface.Social();
            ui.panelSocial.self = Rect("PanelSocial", canvas);
            ui.panelSocial.text = ScreenText("Text", ui.panelSocial.self.gameObject, "SOCIAL").rectTransform;
            // These four rects get an Image but neither a Button component nor a listener, so in
            // this hierarchy a click on them triggers nothing.
            ui.panelSocial.buttonLikeFacebook = SettingsPlainButton("LikeFacebook", ui.panelSocial.self.gameObject);
            ui.panelSocial.buttonRatePlaystore = SettingsPlainButton("RatePlaystore", ui.panelSocial.self.gameObject);
            ui.panelSocial.buttonFeedback = SettingsPlainButton("Feedback", ui.panelSocial.self.gameObject);
            ui.panelSocial.buttonFollowInstagram = SettingsPlainButton("FollowInstagram", ui.panelSocial.self.gameObject);

            // data: cloud save/load (hidden by the code), restore purchases (hidden) and the privacy (GDPR) button
            ui.panelData = new SettingsController.UserInterface.Data();
            ui.panelData.self = Rect("PanelData", canvas);
            ui.panelData.text = ScreenText("Text", ui.panelData.self.gameObject, "DATA").rectTransform;
            // Top is an empty rect: nothing is placed under it, and the data buttons are siblings
            // of it, not children.
            ui.panelData.top = Rect("Top", ui.panelData.self.gameObject);
            // Save, Load and Privacy are real buttons bound to controller methods and wrapped in
            // the shared Button holder. RestorePurchase, by contrast, is a plain Image rect like
            // the social entries.
            ui.panelData.buttonSave = new SettingsController.UserInterface.Button
            {
                self = ScreenButton("Save", ui.panelData.self.gameObject, controller, "SaveProgress", "SAVE PROGRESS")
            };
            ui.panelData.buttonLoad = new SettingsController.UserInterface.Button
            {
                self = ScreenButton("Load", ui.panelData.self.gameObject, controller, "LoadProgress", "LOAD PROGRESS")
            };
            ui.panelData.buttonRestorePurchase = SettingsPlainButton("RestorePurchase", ui.panelData.self.gameObject);
            ui.panelData.buttonPrivacy = new SettingsController.UserInterface.Button
            {
                self = ScreenButton("Privacy", ui.panelData.self.gameObject, controller, "ShowGDPR", "PRIVACY")
            };
        }

        /// <summary>
        /// Uses Button rather than ScreenButton so it can add its own "Text" child, upper-cased
        /// from name, next to an empty "Value" text. That "Value" text is passed to the holder's
        /// "value" field through Set.
        /// </summary>
        private static SettingsController.UserInterface.Sound.Button SettingsSoundButton(string name, GameObject parent, SettingsController controller, string method)
        {
            SettingsController.UserInterface.Sound.Button button = new SettingsController.UserInterface.Sound.Button();
            button.self = Button(name, parent, controller, method);
            button.text = ScreenText("Text", button.self.gameObject, name.ToUpper()).rectTransform;
            Set(button, "value", ScreenText("Value", button.self.gameObject, ""));
            return button;
        }

        /// <summary>
        /// Returns a holder with no Button component: the rect only shows an Image and does not
        /// react to clicks.
        /// </summary>
        private static SettingsController.UserInterface.Button SettingsPlainButton(string name, GameObject parent)
        {
            RectTransform rect = Rect(name, parent);
            rect.gameObject.AddComponent<Image>();
            return new SettingsController.UserInterface.Button { self = rect };
        }

        #endregion

        #region GDPR

        /// <summary>
        /// Builds the consent flow as four sibling panels: Intro, SettingsIntro, Settings and Sad.
        /// The buttons bound to ShowIntro, ShowSettingsIntro and ShowSettings link the panels, so
        /// several of them appear on more than one panel.
        /// </summary>
        private static void BuildGDPR()
        {
            GDPRController controller = new GameObject("GDPRController").AddComponent<GDPRController>();
            GameObject canvas = new GameObject("Canvas");
            // The background Image is not handed to the controller, so nothing here can change it
            // after it is built.
            Rect("Background", canvas).gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);

            // the intro: accept everything, or look at the data settings
            controller.panelIntro = Rect("PanelIntro", canvas);
            ScreenText("Text", controller.panelIntro.gameObject, "WE CARE ABOUT YOUR PRIVACY");
            ScreenButton("AcceptAll", controller.panelIntro.gameObject, controller, "AcceptAll", "ACCEPT ALL");
            ScreenButton("Manage", controller.panelIntro.gameObject, controller, "ShowSettingsIntro", "MANAGE DATA SETTINGS");

            // what the data is used for, before the toggles
            controller.panelSettingsIntro = Rect("PanelSettingsIntro", canvas);
            ScreenText("Text", controller.panelSettingsIntro.gameObject, "HOW WE USE YOUR DATA");
            ScreenButton("Next", controller.panelSettingsIntro.gameObject, controller, "ShowSettings", "NEXT");
            ScreenButton("BackToIntro", controller.panelSettingsIntro.gameObject, controller, "ShowIntro", "BACK");

            // the consents, one toggle each
            controller.panelSettings = Rect("PanelSettings", canvas);
            ScreenText("Text", controller.panelSettings.gameObject, "DATA SETTINGS");
            // The controller receives two ToggleSettings, one for analytics and one for
            // personalised ads. AcceptNewSettings is bound on the same panel.
            controller.toggleAnalytics = GDPRToggle("ToggleAnalytics", controller.panelSettings.gameObject, "ANALYTICS");
            controller.toggleAds = GDPRToggle("ToggleAds", controller.panelSettings.gameObject, "PERSONALISED ADS");
            ScreenButton("Accept", controller.panelSettings.gameObject, controller, "AcceptNewSettings", "ACCEPT");
            ScreenButton("BackToSettingsIntro", controller.panelSettings.gameObject, controller, "ShowSettingsIntro", "BACK");

            // not every consent given: confirm the choice, or go back and accept
            controller.panelSad = Rect("PanelSad", canvas);
            ScreenText("Text", controller.panelSad.gameObject, "SOME FEATURES WILL NOT WORK WITHOUT YOUR CONSENT");
            ScreenButton("Understand", controller.panelSad.gameObject, controller, "Understand", "I UNDERSTAND");
            ScreenButton("ChangeSettings", controller.panelSad.gameObject, controller, "ShowSettings", "CHANGE SETTINGS");
            ScreenButton("BackToIntroFromSad", controller.panelSad.gameObject, controller, "ShowIntro", "BACK");

            // Every panel is created active, so the three later panels are switched off here,
            // leaving PanelIntro as the only visible one. Their children keep their own active
            // state, so reactivating a panel shows its text and buttons again.
            controller.panelSettingsIntro.gameObject.SetActive(false);
            controller.panelSettings.gameObject.SetActive(false);
            controller.panelSad.gameObject.SetActive(false);
        }

        // A consent switch: its button toggles it (object and button share the name, for click ToggleSetting.Toggle NAME).
        private static ToggleSetting GDPRToggle(string name, GameObject parent, string label)
        {
            // The toggle gets its background Image on its own object and a child "Knob" rect with
            // its own Image. The label text is a child that no field keeps.
            RectTransform rect = Rect(name, parent);
            ToggleSetting toggle = rect.gameObject.AddComponent<ToggleSetting>();
            toggle.background = rect.gameObject.AddComponent<Image>();
            toggle.knob = Rect("Knob", rect.gameObject);
            toggle.knob.gameObject.AddComponent<Image>();
            ScreenText("Label", rect.gameObject, label);
            // The Button sits on the same object as the ToggleSetting and calls its Toggle with no
            // argument.
            rect.gameObject.AddComponent<Button>().onClick.AddPersistentListener(toggle, "Toggle");
            return toggle;
        }

        #endregion

        #region Shop

        /// <summary>
        /// Builds the shop: a dim background, and a top bar with Back and the coin counter. It also
        /// adds the free-coin button and a "Contents" area holding a Coins container and a Bundles
        /// container. Two tabs are each tied to one of these containers.
        /// </summary>
        private static void BuildShop()
        {
            ShopController controller = new GameObject("ShopController").AddComponent<ShopController>();
            // Clone gives the controller new arrays. Writes to controller.coins or
            // controller.bundles therefore never reach the static ShopCoinIds or ShopBundleIds
            // that the coin loop below reads.
            controller.coins = (string[])ShopCoinIds.Clone();
            controller.bundles = (string[])ShopBundleIds.Clone();
            ShopController.UserInterface ui = new ShopController.UserInterface();
            controller.userInterface = ui;

            GameObject canvas = new GameObject("Canvas");
            ui.background = Rect("Background", canvas).gameObject.AddComponent<Image>();
            ui.background.color = new Color(0f, 0f, 0f, 0.784313738f);

            ui.topBar = Rect("TopBar", canvas);
            ScreenButton("Back", ui.topBar.gameObject, controller, "Back", "BACK");
            // The returned coin counter rect is discarded; no UserInterface field receives it
            // here.
            ScreenPanelCoin(ui.topBar.gameObject);

            ui.title = Rect("Title", canvas);
            ScreenText("Text", ui.title.gameObject, "SHOP");

            // the free coins (rewarded ad)
            ui.buttonFreeCoin = ScreenButton("FreeCoin", canvas, controller, "FreeCoin", "FREE +50");

            // the contents: a scroll view whose content is the open tab's container
            ui.contents = Rect("Contents", canvas);
            // The ScrollRect is created without a content rect and handed to tabLayout below.
            ScrollRect scroll = ui.contents.gameObject.AddComponent<ScrollRect>();

            ui.coinsContainer = Rect("Coins", ui.contents.gameObject);
            // The container is 1000 wide (set in ShopGrid) and each cell is 400 wide with 20
            // spacing, so two coin packs fit per row. Two cells take 400+20+400 = 820, while a
            // third would need 1240.
            ShopGrid(ui.coinsContainer, new Vector2(400f, 480f));
            for (int i = 0; i < ShopCoinIds.Length; i++)
            {
                // the coin packs are the container's own children (ShopController takes child i for coins[i])
                RectTransform item = Rect(ShopCoinIds[i], ui.coinsContainer.gameObject);
                item.gameObject.AddComponent<Image>();
                // The Button has no listener here. ShopCoinUI gets the item rect, empty amount and
                // cost texts, and a child Image.
                item.gameObject.AddComponent<Button>();
                ShopCoinUI coin = item.gameObject.AddComponent<ShopCoinUI>();
                coin.itself = item;
                coin.textAmount = ScreenText("Amount", item.gameObject, "");
                coin.textCost = ScreenText("Cost", item.gameObject, "");
                coin.image = Rect("Image", item.gameObject).gameObject.AddComponent<Image>();
                // Each pack starts inactive, and nothing in this method activates it.
                item.gameObject.SetActive(false);
            }

            ui.bundlesContainer = Rect("Bundles", ui.contents.gameObject);
            // Bundle cells are 1000 by 600: the container's full width and the bundle card's own
            // size, so bundles stack one per row.
            ShopGrid(ui.bundlesContainer, new Vector2(1000f, 600f));
            // Uses the same path the bundle card builder is registered under. No card is
            // instantiated here, so the Bundles container starts empty.
            ui.bundlePrefab = Resources.Load<GameObject>(PrefabShopBundle);

            // the tabs: coin packs, bundles (their buttons are wired by the code)
            ui.tabs = Rect("Tabs", canvas);
            ui.tabLayout = new ShopController.UserInterface.TabLayout();
            ui.tabLayout.scrollRect = scroll;
            // The layout gets white as its enabled background colour and gray as its disabled one.
            ui.tabLayout.enabledColorBackground = Color.white;
            ui.tabLayout.disabledColorBackground = Color.gray;
            // The tabs are listed in container order: index 0 shows the coins container and index
            // 1 the bundles container.
            ui.tabLayout.tab = new[]
            {
                ShopTab("TabCoins", ui.tabs.gameObject, "COINS", ui.coinsContainer),
                ShopTab("TabBundles", ui.tabs.gameObject, "BUNDLES", ui.bundlesContainer),
            };
        }

        /// <summary>
        /// Applies one grid setup to both containers: 20 spacing both ways, 40 padding top and
        /// bottom, and a fixed 1000 by 1200 size. Only the cell size differs between them, and left
        /// and right padding are not set here.
        /// </summary>
        private static void ShopGrid(RectTransform container, Vector2 cellSize)
        {
            GridLayoutGroup grid = container.gameObject.AddComponent<GridLayoutGroup>();
            grid.cellSize = cellSize;
            grid.spacing = new Vector2(20f, 20f);
            grid.padding.top = 40;
            grid.padding.bottom = 40;
            container.sizeDelta = new Vector2(1000f, 1200f);
        }

        /// <summary>
        /// The tab's Button gets no listener here. The record groups the rect, its background
        /// Image, the button and the container this tab belongs to.
        /// </summary>
        private static ShopController.UserInterface.TabLayout.Tab ShopTab(string name, GameObject parent, string label, RectTransform container)
        {
            RectTransform rect = Rect(name, parent);
            ShopController.UserInterface.TabLayout.Tab tab = new ShopController.UserInterface.TabLayout.Tab();
            tab.itself = rect;
            tab.background = rect.gameObject.AddComponent<Image>();
            tab.button = rect.gameObject.AddComponent<Button>();
            tab.container = container;
            ScreenText("Label", rect.gameObject, label);
            return tab;
        }

        // A bundle's card (ShopController.bundlePrefab): its name first, so `press NAME` finds the card by its label.
        private static GameObject BuildShopBundleItem()
        {
            // A new GameObject has only a plain Transform, so a RectTransform is added explicitly.
            // The root's 1000 by 600 size matches the bundle grid cell.
            RectTransform root = new GameObject("ShopBundle").AddComponent<RectTransform>();
            root.sizeDelta = new Vector2(1000f, 600f);
            root.gameObject.AddComponent<Image>();
            root.gameObject.AddComponent<Button>();
            ShopBundleUI bundle = root.gameObject.AddComponent<ShopBundleUI>();
            bundle.itself = root;
            bundle.textBundleName = ScreenText("Name", root.gameObject, "");
            // The bundle image and coin text sit together under "Information", while the status
            // text and both prices are direct children of the root.
            bundle.bundleInformationContainer = Rect("Information", root.gameObject);
            bundle.imageBundle = Rect("Image", bundle.bundleInformationContainer.gameObject).gameObject.AddComponent<Image>();
            bundle.textCoin = ScreenText("Coins", bundle.bundleInformationContainer.gameObject, "");
            bundle.textStatus = ScreenText("Status", root.gameObject, "");
            bundle.textPricePrevious = ScreenText("PricePrevious", root.gameObject, "");
            bundle.textPriceCurrent = ScreenText("Price", root.gameObject, "");
            // The particle holder is a plain GameObject, parented with worldPositionStays false so
            // it sits at the card's local origin.
            bundle.particle = new GameObject("Particle");
            bundle.particle.transform.SetParent(root, false);
            return root.gameObject;
        }

        #endregion

        #region BundlePromo

        // A limited bundle's popup: the scene named sceneName sells the bundle id.
        private static void BuildBundlePromo(string sceneName, string bundleId)
        {
            // The scene name and bundle id go into plain controller fields; nothing else in this
            // builder reads them.
            BundlePromoController controller = new GameObject("BundlePromoController").AddComponent<BundlePromoController>();
            controller.sceneName = sceneName;
            controller.id = bundleId;

            GameObject canvas = new GameObject("Canvas");
            Rect("Background", canvas).gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            controller.window = Rect("Window", canvas);
            controller.window.gameObject.AddComponent<Image>();
            controller.nameText = ScreenText("Name", controller.window.gameObject, "");
            controller.image = Rect("Image", controller.window.gameObject).gameObject.AddComponent<Image>();
            controller.timerText = ScreenText("Timer", controller.window.gameObject, "");
            // The price text is a child of the Buy button, next to its BUY label, so it shows on
            // the button itself.
            RectTransform buy = ScreenButton("Buy", controller.window.gameObject, controller, "Purchase", "BUY");
            controller.priceText = ScreenText("Price", buy.gameObject, "");
            ScreenButton("Close", controller.window.gameObject, controller, "Close", "X");
        }

        #endregion

        #region Buff

        /// <summary>
        /// Builds the boost offer: a dim background, an empty "Particle" rect, and a window with a
        /// fixed title and text. The window's two buttons are bound to BuffPlayer and Close.
        /// </summary>
        private static void BuildBuff()
        {
            BuffController controller = new GameObject("BuffController").AddComponent<BuffController>();
            BuffController.UserInterface ui = new BuffController.UserInterface();
            controller.userInterface = ui;

            GameObject canvas = new GameObject("Canvas");
            ui.background = Rect("Background", canvas).gameObject.AddComponent<Image>();
            ui.background.color = new Color(0f, 0f, 0f, 0.784313738f);
            ui.particle = Rect("Particle", canvas);
            ui.window = Rect("Window", canvas);
            ui.window.gameObject.AddComponent<Image>();
            ScreenText("Title", ui.window.gameObject, "BOOST");
            ScreenText("Text", ui.window.gameObject, "+25% COINS AND XP FOR 10 MINUTES");
            ScreenButton("WatchAd", ui.window.gameObject, controller, "BuffPlayer", "WATCH AD");
            ScreenButton("Close", ui.window.gameObject, controller, "Close", "NO THANKS");
        }

        #endregion

        #region Gacha

        /// <summary>
        /// Builds the spin screen and hands the wheel rect, the Spin and Close buttons and an empty
        /// reward text to GachaController. ScreenButton returns RectTransforms, so buttonSpin and
        /// buttonClose hold rects, not Button components.
        /// </summary>
        private static void BuildGacha()
        {
            GachaController controller = new GameObject("GachaController").AddComponent<GachaController>();
            GameObject canvas = new GameObject("Canvas");
            Rect("Background", canvas).gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            ScreenText("Title", canvas, "FREE SPIN");
            controller.wheel = Rect("Wheel", canvas);
            controller.wheel.gameObject.AddComponent<Image>();
            controller.buttonSpin = ScreenButton("Spin", canvas, controller, "Spin", "SPIN");
            controller.rewardText = ScreenText("Reward", canvas, "");
            controller.buttonClose = ScreenButton("Close", canvas, controller, "Close", "OK");
        }

        #endregion

        #region NewCosmeticPopup

        /// <summary>
        /// Builds the cosmetic reveal under two roots. "Players" holds one previewed player and its
        /// circle. The UI root holds the overlay, the light effects, the text, a RawImage for the
        /// player and the Okay button bound to Hide.
        /// </summary>
        private static void BuildNewCosmeticPopup()
        {
            NewCosmeticPopupController controller = new GameObject("NewCosmeticPopupController").AddComponent<NewCosmeticPopupController>();
            NewCosmeticPopupController.UserInterface ui = new NewCosmeticPopupController.UserInterface();
            controller.UI = ui;

            // the player wearing the new cosmetic, rendered into rawImagePlayer
            GameObject players = new GameObject("Players");
            ui.playerCircleRadius = ScreenCircle(players);
            // With count 1, each out array holds a single entry at index 0, and the player sits at
            // x 0.
            ScreenPlayers(players, 1, out ui.playerMeshes, out ui.playerFaces);

            GameObject canvas = new GameObject("Canvas");
            ui.overlay = Rect("Overlay", canvas).gameObject.AddComponent<CanvasGroup>();
            ui.overlay.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            ui.imageLightSpot = Rect("LightSpot", canvas).gameObject.AddComponent<Image>();
            ui.canvasGroupLightCircle = Rect("LightCircle", canvas).gameObject.AddComponent<CanvasGroup>();
            ui.canvasGroupLightCircle.gameObject.AddComponent<Image>();
            ui.textYouGotSkin = ScreenText("YouGotSkin", canvas, "YOU GOT A NEW SKIN!");
            ui.rawImagePlayer = Rect("Player", canvas).gameObject.AddComponent<RawImage>();
            ui.particleConfettiSpawnPos = Rect("ConfettiSpawn", canvas);
            // The confetti spawn point sits 800 units above its anchor; "Confetti" itself is a
            // separate empty rect.
            ui.particleConfettiSpawnPos.anchoredPosition = new Vector2(0f, 800f);
            ui.particleConfetti = Rect("Confetti", canvas);
            ui.panelButtonOkay = ScreenButton("Okay", canvas, controller, "Hide", "OK");
            // The CanvasGroup is added to the Okay button's own object, next to its listener.
            ui.canvasGroupOkay = ui.panelButtonOkay.gameObject.AddComponent<CanvasGroup>();
        }

        #endregion

        #region Cosmetics and Skins

        // What Menu.CosmeticSelector opens: the cosmetics, faces and circles of Cosmetics.cs on a preview player.
        private static void BuildCosmetics()
        {
            // Builds the cosmetics browser: a one-player preview with its circle, the shared
            // frame, the kind switch, item arrows, the item name with a "New" badge, and the full
            // bubble.
            CosmeticsController controller = new GameObject("CosmeticsController").AddComponent<CosmeticsController>();

            GameObject preview = new GameObject("PlayerPreview");
            // The circle is created before the player, so it is the first child of PlayerPreview.
            controller.playerCircleRadius = ScreenCircle(preview);
            PlayerMeshUpdater[] meshes;
            PlayerFaceUpdater[] faces;
            ScreenPlayers(preview, 1, out meshes, out faces);
            // Count 1 makes index 0 the only entry in each array.
            controller.playerMesh = meshes[0];
            controller.playerFace = faces[0];

            GameObject canvas = new GameObject("Canvas");
            ScreenFrame(canvas, controller);

            // the kind switch: SelectKind 0, 1 or 2
            controller.panelKinds = Rect("Kinds", canvas);
            controller.canvasGroupPanelKinds = controller.panelKinds.gameObject.AddComponent<CanvasGroup>();
            // The loop index is passed as SelectKind's argument, so this array's order fixes which
            // kind each index means. Reordering it changes the mapping without any other change.
            string[] kinds = { "Cosmetics", "Faces", "Circles" };
            for (int i = 0; i < kinds.Length; i++)
            {
                ScreenButton(kinds[i], controller.panelKinds.gameObject, controller, "SelectKind", kinds[i].ToUpper(), i);
            }

            controller.buttonPreviousItem = ScreenButton("Previous", canvas, controller, "PreviousItem", "<");
            controller.canvasGroupPreviousItem = controller.buttonPreviousItem.gameObject.AddComponent<CanvasGroup>();
            controller.buttonNextItem = ScreenButton("Next", canvas, controller, "NextItem", ">");
            controller.canvasGroupNextItem = controller.buttonNextItem.gameObject.AddComponent<CanvasGroup>();

            controller.textItemName = ScreenText("ItemName", canvas, "");
            // The badge is a child of the item name text, not of the canvas.
            controller.iconNew = Rect("New", controller.textItemName.gameObject).gameObject;
            controller.iconNew.AddComponent<Image>();

            // Because BuyItem and EquipItem are given, ScreenBubble builds the price, Buy, Select
            // and Equipped parts as well as the mission part.
            ScreenBubble(canvas, controller, "BuyItem", "EquipItem");
        }

        // The Skins screen, with its head (hair) and body (clothes) lists; nothing in the game opens it.
        private static void BuildSkins()
        {
            SkinsController controller = new GameObject("SkinsController").AddComponent<SkinsController>();

            GameObject preview = new GameObject("PlayerPreview");
            // Here the idle animation goes on the preview root itself, whereas ScreenPlayers puts
            // one on each player child. The object Body returns becomes playerMesh directly.
            preview.AddComponent<FollowerIdleAnimationComponent>();
            controller.playerMesh = Body(preview);

            GameObject canvas = new GameObject("Canvas");
            ScreenText("Title", canvas, "SKINS");
            ScreenButton("Back", canvas, controller, "Back", "BACK");
            ScreenPanelCoin(canvas);
            controller.panelHead = Rect("PanelHead", canvas);
            controller.panelHead.gameObject.AddComponent<GridLayoutGroup>();
            // Each prefab is loaded from the path it is registered under. Both panels start empty,
            // with default GridLayoutGroup settings.
            controller.headPrefab = Resources.Load<GameObject>(PrefabSkinsHead);
            controller.panelBody = Rect("PanelBody", canvas);
            controller.panelBody.gameObject.AddComponent<GridLayoutGroup>();
            controller.bodyPrefab = Resources.Load<GameObject>(PrefabSkinsBody);
        }

        // A skin's button (SkinsHeadItem/SkinsBodyItem derive from Button): icon, locked and equipped marks, price.
        private static GameObject BuildSkinsItem<T>(string name) where T : SkinsItem
        {
            // The SkinsItem constraint on T is what gives access to priceText, icon, lockedMark
            // and equippedMark. The Image is added to the root before T.
            RectTransform root = new GameObject(name).AddComponent<RectTransform>();
            root.gameObject.AddComponent<Image>();
            T item = root.gameObject.AddComponent<T>();
            item.priceText = ScreenText("Price", root.gameObject, "");
            item.icon = Rect("Icon", root.gameObject).gameObject.AddComponent<Image>();
            // Both marks are plain GameObjects with an Image, handed over as objects rather than
            // components, so they can be shown or hidden by their active state.
            item.lockedMark = Rect("Locked", root.gameObject).gameObject;
            item.lockedMark.AddComponent<Image>();
            item.equippedMark = Rect("Equipped", root.gameObject).gameObject;
            item.equippedMark.AddComponent<Image>();
            return root.gameObject;
        }

        #endregion

        #region EventReward

        private static void BuildEventReward()
        {
            // Builds the event reward browser: the shared frame, arrows bound to PreviousReward
            // and NextReward, a RawImage icon and a timer. It also adds the mission-only bubble, a
            // COMPLETE text, a checkmark, and Buy and Play buttons.
            EventRewardController controller = new GameObject("EventRewardController").AddComponent<EventRewardController>();

            // the player wearing the event's reward
            GameObject players = new GameObject("Players");
            controller.playerCircleRadius = ScreenCircle(players);
            ScreenPlayers(players, 1, out controller.playerMeshes, out controller.playerFaces);

            GameObject canvas = new GameObject("Canvas");
            ScreenFrame(canvas, controller);

            controller.buttonPreviousEvent = ScreenButton("Previous", canvas, controller, "PreviousReward", "<");
            controller.canvasGroupPreviousEvent = controller.buttonPreviousEvent.gameObject.AddComponent<CanvasGroup>();
            controller.buttonNextEvent = ScreenButton("Next", canvas, controller, "NextReward", ">");
            controller.canvasGroupNextEvent = controller.buttonNextEvent.gameObject.AddComponent<CanvasGroup>();

            // The icon is a RawImage rather than the Image used by MapSelector, so it shows a
            // Texture rather than a Sprite.
            controller.icon = Rect("Icon", canvas).gameObject.AddComponent<RawImage>();
            controller.textEventTimer = ScreenText("EventTimer", canvas, "");

            // The null methods stop ScreenBubble after its mission part, so no Buy, Select or
            // Equipped objects are created there. Instead, the Buy button and textPrice are built
            // by hand below, with textPrice on the Buy button rather than in the bubble.
            ScreenBubble(canvas, controller, null, null);

            controller.textComplete = ScreenText("Complete", canvas, "COMPLETE");
            // The checkmark has an Image and a CanvasGroup but no Button component, despite being
            // stored under buttonCheckmark.
            controller.buttonCheckmark = Rect("Checkmark", canvas);
            controller.buttonCheckmark.gameObject.AddComponent<Image>();
            controller.canvasGroupCheckmark = controller.buttonCheckmark.gameObject.AddComponent<CanvasGroup>();

            controller.buttonBuy = ScreenButton("Buy", canvas, controller, "BuyReward", "BUY");
            controller.canvasGroupButtonBuy = controller.buttonBuy.gameObject.AddComponent<CanvasGroup>();
            controller.textPrice = ScreenText("Price", controller.buttonBuy.gameObject, "");
            controller.buttonPlay = ScreenButton("Play", canvas, controller, "PlayEvent", "PLAY");
            controller.canvasGroupButtonPlay = controller.buttonPlay.gameObject.AddComponent<CanvasGroup>();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Each text is a TextMeshProUGUI on its own child rect, named by name. The string is set
        /// exactly as given, and many callers pass an empty one for runtime filling.
        /// </summary>
        private static TextMeshProUGUI ScreenText(string name, GameObject parent, string text)
        {
            TextMeshProUGUI label = Rect(name, parent).gameObject.AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        // A button bound to a public method, with its label (press LABEL finds it too).
        private static RectTransform ScreenButton(string name, GameObject parent, Object target, string method, string label, params object[] arguments)
        {
            // The arguments go through to Button unchanged. Cosmetics' SelectKind gets one int,
            // and every other call passes none, which is an empty params array.
            RectTransform rect = Button(name, parent, target, method, arguments);
            ScreenText("Label", rect.gameObject, label);
            return rect;
        }

        // The coin counter of a screen's top bar: a click opens the shop.
        private static RectTransform ScreenPanelCoin(GameObject parent)
        {
            // The image, Button, PanelCoin and listener all sit on one object, and the click calls
            // PanelCoin's OnClick with no argument. The value text starts empty.
            RectTransform rect = Rect("PanelCoin", parent);
            rect.gameObject.AddComponent<Image>();
            Button button = rect.gameObject.AddComponent<Button>();
            PanelCoin coin = rect.gameObject.AddComponent<PanelCoin>();
            coin.button = button;
            coin.valueText = ScreenText("Value", rect.gameObject, "");
            button.onClick.AddPersistentListener(coin, "OnClick");
            return rect;
        }

        // A browse screen's frame (MapSelector, Cosmetics, EventReward): the overlay, the Back button and the coin counter.
        private static void ScreenFrame(GameObject canvas, MonoBehaviour controller)
        {
            // Takes any MonoBehaviour and names each field by string for Set, so one helper can
            // serve the MapSelector, Cosmetics and EventReward controllers. The names here and
            // their field names have to agree.
            CanvasGroup overlay = Rect("Overlay", canvas).gameObject.AddComponent<CanvasGroup>();
            overlay.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            Set(controller, "overlay", overlay);

            // Binds Back to a method named "Back" on whichever controller is passed in. The
            // CanvasGroup is added once the button exists.
            RectTransform buttonBack = ScreenButton("Back", canvas, controller, "Back", "BACK");
            Set(controller, "buttonBack", buttonBack);
            Set(controller, "canvasGroupButtonBack", buttonBack.gameObject.AddComponent<CanvasGroup>());

            RectTransform panelCoins = ScreenPanelCoin(canvas);
            Set(controller, "panelCoins", panelCoins);
            Set(controller, "canvasGroupPanelCoins", panelCoins.gameObject.AddComponent<CanvasGroup>());
        }

        // A browse screen's bubble with the mission's progress; with a buy method, also the price in the bubble and the
        // Buy and Select buttons and the equipped mark (not a button: there is nothing to do there).
        private static void ScreenBubble(GameObject canvas, MonoBehaviour controller, string buyMethod, string selectMethod)
        {
            // Every caller gets the bubble's mission part: its text, its percentage, and a Slider
            // on "Progress".
            RectTransform panelBubble = Rect("Bubble", canvas);
            Set(controller, "panelBubble", panelBubble);
            Set(controller, "canvasGroupBubble", panelBubble.gameObject.AddComponent<CanvasGroup>());
            RectTransform panelBubbleMission = Rect("Mission", panelBubble.gameObject);
            Set(controller, "panelBubbleMission", panelBubbleMission);
            Set(controller, "textMission", ScreenText("Text", panelBubbleMission.gameObject, ""));
            Set(controller, "textPercentage", ScreenText("Percentage", panelBubbleMission.gameObject, ""));
            Set(controller, "sliderPercentage", Rect("Progress", panelBubbleMission.gameObject).gameObject.AddComponent<Slider>());
            // EventReward passes null here, so its bubble ends after the mission part.
            if (buyMethod == null)
                return;

            RectTransform panelBubbleBuy = Rect("Buy", panelBubble.gameObject);
            Set(controller, "panelBubbleBuy", panelBubbleBuy);
            Set(controller, "textPrice", ScreenText("Price", panelBubbleBuy.gameObject, ""));

            // Buy and Select are children of the canvas, not of the bubble; only the price text
            // sits in the bubble's Buy panel. selectMethod is passed on without a null check, so a
            // caller that gives a buy method gives a select method too.
            RectTransform buttonBuy = ScreenButton("Buy", canvas, controller, buyMethod, "BUY");
            Set(controller, "buttonBuy", buttonBuy);
            Set(controller, "canvasGroupButtonBuy", buttonBuy.gameObject.AddComponent<CanvasGroup>());
            RectTransform buttonSelect = ScreenButton("Select", canvas, controller, selectMethod, "SELECT");
            Set(controller, "buttonSelect", buttonSelect);
            Set(controller, "canvasGroupButtonSelect", buttonSelect.gameObject.AddComponent<CanvasGroup>());
            // "Equipped" is a rect with an Image and a label but no Button component; it is stored
            // under buttonEquip.
            RectTransform buttonEquip = Rect("Equipped", canvas);
            buttonEquip.gameObject.AddComponent<Image>();
            ScreenText("Label", buttonEquip.gameObject, "EQUIPPED");
            Set(controller, "buttonEquip", buttonEquip);
            Set(controller, "canvasGroupButtonEquip", buttonEquip.gameObject.AddComponent<CanvasGroup>());
        }

        // The players of a preview, each on its idle animation, whose meshes and faces the controller dresses.
        private static void ScreenPlayers(GameObject parent, int count, out PlayerMeshUpdater[] meshes, out PlayerFaceUpdater[] faces)
        {
            // The arrays are sized by count before the loop runs, so count 0 gives empty arrays
            // and no players.
            meshes = new PlayerMeshUpdater[count];
            faces = new PlayerFaceUpdater[count];
            for (int i = 0; i < count; i++)
            {
                GameObject player = new GameObject("Player" + i);
                player.transform.SetParent(parent.transform, false);
                // Centres the row on x 0 with unit spacing: count 1 gives 0, count 3 gives -1, 0
                // and 1. With count 2 the players sit at -0.5 and 0.5, which needs the float
                // division by 2f.
                player.transform.localPosition = new Vector3(i - (count - 1) / 2f, 0f, 0f);
                player.AddComponent<FollowerIdleAnimationComponent>();
                GameObject mesh = Body(player);
                // Both components are read from the object Body returns, one pair per player
                // index.
                meshes[i] = mesh.GetComponent<PlayerMeshUpdater>();
                faces[i] = mesh.GetComponent<PlayerFaceUpdater>();
            }
        }

        // The circle under a preview's players.
        private static PlayerRadiusDrawer ScreenCircle(GameObject parent)
        {
            GameObject circle = new GameObject("Circle");
            // Parenting with worldPositionStays false keeps the circle at the parent's local
            // origin.
            circle.transform.SetParent(parent.transform, false);
            circle.AddComponent<LineRenderer>();
            PlayerRadiusDrawer drawer = circle.AddComponent<PlayerRadiusDrawer>();
            // The sprite object is created at the scene root and then moved under the circle with
            // worldPositionStays false, so it ends up at the circle's local origin.
            new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(circle.transform, false);
            // Every preview circle gets the same fixed values: radius 2, radius-to-sprite ratio 1
            // and line width 0.1.
            drawer.radius = 2f;
            drawer.radiusToSpriteRatio = 1f;
            drawer.width = 0.1f;
            return drawer;
        }

        #endregion
    }
}
