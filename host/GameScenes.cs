// Stand-in for the game's Unity scene files: builds the Login, Home and GamePlay scenes in code.
// Important paths (for click/type/press/show):
//   Login:    Canvas/PanelLogin/InputName, Canvas/PanelLogin/ButtonDevice, Canvas/PanelLogin/ButtonFacebook,
//             Canvas/AlertDialog/PanelAlerDialog/TxtContent, Canvas/AlertDialog/PanelAlerDialog/BtnCancel
//   Home:     Canvas/Home/ButtonJoin, ButtonRanking, ButtonMail, ButtonAds, ButtonShop, ButtonPurchase, ButtonRating,
//             ButtonFanpage, TextNameUser, TextMoneyUser; Canvas/BoxMail/PanelMail/ParentListMail/ItemMail(Clone);
//             Canvas/Ranking/PanelRanking/ParentItem; Canvas/Reward/PanelReward/ButtonVina; Canvas/Setting/ButtonLogout;
//             Canvas/Purchase/PanelPurchase/InputSeriCard, .../ButtonSend; Canvas/ToolAdmin/ButtonAdmin (--admin),
//             Canvas/ToolAdmin/PanelAdmin/TabReward..TabUser, PanelAdmin/PanelUser/InputIDUser, .../ButtonSearch,
//             PanelAdmin/PanelWatchInforUser/InputMoney, .../ButtonAddMoney; Canvas/Event/BtnEvent (opens PanelEvent);
//             Canvas/Home/ButtonRoll (opens the wheel), Canvas/Roll/ButtonRoll, Canvas/Roll/Condition/ButtonOK
//   GamePlay: Aquarium (press Aquarium X Y / release Aquarium), Canvas/ButtonLeave, Players/Player0..3/UI/TextMoneyUser,
//             Players/PlayerN/UI/ButtonAddGun, Canvas/Chat/PanelChat/InputField, Canvas/Chat/PanelChat/ButtonSend, Bubbles
//   Every scene: Canvas/AlertDialog, Canvas/Toast/PanelToast/TxtContent, Canvas/Loading/PanelLoading/IconLoading.
// Effects: Home's TextNameUser (Gradient), TextMoneyUser (Outline8), TextIDUser (CircleOutline), ButtonShop
// (EffectTwoImage), Canvas/Reward/PanelReward (EffectScale); GamePlay's Bubbles (PPFXRandomPosition), each fish's
// Trail (SWS.PathIndicator).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Login, Home and GamePlay scenes as object trees in code. Each builder starts with
/// Begin, which sets the shared prefabs holder for the new scene and makes its Canvas. The template
/// helpers (Row, EventRow, ChatItem, Alert, and FishOf when given prefabs) parent into that holder,
/// so they rely on Begin having run first. Controllers are created and some fields are set by hand.
/// Buttons and toggles are then bound to methods by name, and Inspector.Fill creates every
/// serialized field that is still null as a child, so a field set before a Fill keeps its place.
/// Home and GamePlay share Common's dialogs, and Admin decides how much of Home's admin tool is
/// built.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Read only by BuildAdmin, each time Home is built. It is copied into the admin controller's
    /// isAdmin, and when false it ends BuildAdmin before the Event and User tabs get their
    /// controllers.
    /// </summary>
    public static bool Admin;
    // The open scene's holder of prefab templates: inactive, so the (active) templates never run but their clones do.
    static Transform prefabs;

    /// <summary>
    /// Hands the three builders to the engine under their scene names and fixes the screen at
    /// 1280x720.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Login", BuildLogin);
        Engine.RegisterScene("Home", BuildHome);
        Engine.RegisterScene("GamePlay", BuildGamePlay);
        Screen.width = 1280;
        Screen.height = 720;
    }

    /// <summary>
    /// Every object in these scenes is made here: a new GameObject named name under parent, at the
    /// root when parent is null, created active unless told otherwise.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        return Inspector.Child(name, parent, active);
    }

    /// <summary>
    /// Returns the new component rather than the object, so callers can set its fields in the same
    /// expression.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// The listener names the method as a string, optionally with one argument. Callers mostly pass
    /// nameof, and plain strings for SetActive, set_value and the wheel's handlers.
    /// </summary>
    static Button Btn(string name, Transform parent, Object target, string method, object arg = null)
    {
        Button button = Add<Button>(name, parent);
        button.onClick.AddPersistentListener(target, method, arg);
        return button;
    }

    /// <summary>
    /// Like Btn but for toggles and without an argument: each change of the toggle's value goes to
    /// method on target.
    /// </summary>
    static Toggle Tgl(string name, Transform parent, Object target, string method)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        toggle.onValueChanged.AddPersistentListener(target, method);
        return toggle;
    }

    /// <summary>
    /// The close button sits inside the panel and calls SetActive(false) on that same panel, so
    /// pressing it hides the panel along with the button. Wheel passes the whole Roll object, so
    /// there it hides the wheel.
    /// </summary>
    static void Close(GameObject panel)
    {
        Btn("ButtonClose", panel.transform, panel, "SetActive", false);
    }

    /// <summary>
    /// Makes a list-row template under prefabs with one Text child per name. For example,
    /// Row("ItemTransaction", five names) gives ItemTransaction with five Text children. Callers
    /// add any extra parts afterwards.
    /// </summary>
    static GameObject Row(string name, params string[] texts)
    {
        GameObject row = Go(name, prefabs);
        foreach (string text in texts)
        {
            Add<Text>(text, row.transform);
        }
        return row;
    }

    /// <summary>
    /// Has to run first in each builder. It replaces prefabs with a new inactive holder for this
    /// scene, registers a loading template in it under Prefab/Loading, and returns a fresh root
    /// Canvas.
    /// </summary>
    static Transform Begin()
    {
        prefabs = Go("Prefabs", null, false).transform;
        Resources.Register("Prefab/Loading", Loading(prefabs).gameObject);
        return Go("Canvas").transform;
    }

    /// <summary>
    /// Used twice per scene: once for the template under prefabs and once for the overlay on the
    /// canvas. The panel starts hidden, and the icon's LoadingIcon points at its own object.
    /// </summary>
    static LoadingController Loading(Transform parent)
    {
        LoadingController loading = Add<LoadingController>("Loading", parent);
        loading.PanelLoading = Go("PanelLoading", loading.transform, false);
        loading.iconLoading = Go("IconLoading", loading.PanelLoading.transform);
        loading.iconLoading.AddComponent<LoadingIcon>().icon = loading.iconLoading;
        return loading;
    }

    /// <summary>
    /// The cover and dialog panel start hidden and are assigned before Fill, so Fill leaves them
    /// directly under AlertDialog and puts the dialog's other null fields inside PanelAlerDialog.
    /// The AlertGame template, with its Text, goes under prefabs.
    /// </summary>
    static AlertDialog Alert(Transform canvas)
    {
        AlertDialog alert = Add<AlertDialog>("AlertDialog", canvas);
        alert.popupCover = Add<Button>("PopupCover", alert.transform, false);
        alert.panelAlerDialog = Go("PanelAlerDialog", alert.transform, false);
        alert.prefabAlertGame = Go("AlertGame", prefabs);
        Add<Text>("Text", alert.prefabAlertGame.transform);
        return Inspector.Fill(alert, alert.panelAlerDialog.transform);
    }

    // The dialogs and services every game scene after Login has.
    static void Common(Transform canvas)
    {
        // The overlay instance on this canvas, next to the template that Begin registered.
        Loading(canvas);
        // Created at the scene root; it is given the alert, toast and notify components built
        // below.
        NotificationManager manager = Add<NotificationManager>("NotificationManager");
        manager.alertDialog = Alert(canvas);

        Toast toast = Add<Toast>("Toast", canvas);
        // The panel is assigned before Fill, so the toast's remaining fields land inside
        // PanelToast rather than beside it.
        toast.panelToast = Go("PanelToast", toast.transform, false);
        manager.toast = Inspector.Fill(toast, toast.panelToast.transform);

        NotificationController notify = Add<NotificationController>("Notify", canvas);
        notify.panelNotify = Go("PanelNotify", notify.transform, false);
        manager.notify = Inspector.Fill(notify, notify.panelNotify.transform);

        Purchase purchase = Add<Purchase>("Purchase", canvas);
        purchase.panelPurchase = Go("PanelPurchase", purchase.transform, false);
        Inspector.Fill(purchase, purchase.panelPurchase.transform);
        // ButtonSend and ButtonClose are added after Fill, so they sit in PanelPurchase next to
        // the filled fields.
        Btn("ButtonSend", purchase.panelPurchase.transform, purchase, nameof(Purchase.OnClickSendCard));
        Close(purchase.panelPurchase);

        TopNotify top = Add<TopNotify>("TopNotify", canvas);
        // The panel is itself the button that calls OnClickNotify. Btn always creates it active,
        // so the next line hides it.
        top.panelNotify = Btn("PanelNotify", top.transform, top, nameof(TopNotify.OnClickNotify)).gameObject;
        top.panelNotify.SetActive(false);
        Inspector.Fill(top, top.panelNotify.transform);

        // Sits at the scene root; its Awake points IAPManager.instance at this scene's copy.
        Add<IAPManager>("IAPManager");
    }

    static void BuildLogin()
    {
        // Login gets only the loading overlay and the alert dialog, without the
        // NotificationManager and the other Common services.
        Transform canvas = Begin();
        Loading(canvas);
        Alert(canvas);
        Transform panel = Go("PanelLogin", canvas).transform;
        // Fill without a parent puts the login manager's null fields under PanelLogin itself.
        LoginManager login = Inspector.Fill(panel.gameObject.AddComponent<LoginManager>());
        Btn("ButtonDevice", panel, login, nameof(LoginManager.OnLoginDevice));
        // The Facebook controller lives at the scene root; only its button sits in the login
        // panel.
        Btn("ButtonFacebook", panel, Add<FacebookController>("FacebookController"), nameof(FacebookController.LoginFacebook));
        Btn("ButtonShare", panel, login, nameof(LoginManager.ShareScreen));
        Btn("ButtonShareFacebook", panel, login, nameof(LoginManager.ShareFaceBook));
        // SFSConnection and SmartFoxConnection share one root object.
        Add<SFSConnection>("SFSConnection").gameObject.AddComponent<SmartFoxConnection>();
        // A second one (back from Home) destroys itself in Awake; the first lives on across scenes.
        Inspector.Fill(Add<SoundManager>("SoundManager"));
    }

    static ModelEvent EventRow(string name, string method)
    {
        // The template carries the Toggle itself, bound to its own ModelEvent. Home binds
        // OnClickModel and the admin page binds OnClickModelAdmin.
        ModelEvent row = Add<ModelEvent>(name, prefabs);
        row.gameObject.AddComponent<Toggle>().onValueChanged.AddPersistentListener(row, method);
        return Inspector.Fill(row);
    }

    static void BuildHome()
    {
        Transform canvas = Begin();
        Common(canvas);
        // Home has its own SmartFoxConnection at the root, without the SFSConnection that Login
        // pairs it with.
        Add<SmartFoxConnection>("SmartFoxConnection");

        BoxMailController box = Add<BoxMailController>("BoxMail", canvas);
        box.panelMail = Go("PanelMail", box.transform, false);
        ItemMail mail = Add<ItemMail>("ItemMail", prefabs);
        mail.gameObject.AddComponent<Image>();
        // The mail template is its own button target, calling OnClickReadMail on the ItemMail it
        // carries.
        mail.gameObject.AddComponent<Button>().onClick.AddPersistentListener(mail, nameof(ItemMail.OnClickReadMail));
        // The template is filled before it is assigned, and the box is filled afterwards, under
        // PanelMail.
        box.prefabItemMail = Inspector.Fill(mail);
        Inspector.Fill(box, box.panelMail.transform);
        // This is not Close: this close button calls the box's ClosePanelMail instead of hiding
        // the panel directly.
        Btn("ButtonClose", box.panelMail.transform, box, nameof(BoxMailController.ClosePanelMail));

        Ranking ranking = Add<Ranking>("Ranking", canvas);
        ranking.panelRanking = Go("PanelRanking", ranking.transform, false);
        // Ranking rows hold TextRank and Text_Money_User, plus an Infor User child holding the
        // name text and the avatar image.
        ranking.prefabItem = Row("ItemRanking", "TextRank", "Text_Money_User");
        Transform info = Go("Infor User", ranking.prefabItem.transform).transform;
        Add<Text>("TextNameUser", info);
        Add<Image>("ImageAvatar", info);
        Inspector.Fill(ranking, ranking.panelRanking.transform);
        Close(ranking.panelRanking);

        EventManager events = Add<EventManager>("Event", canvas);
        events.prefabEvent = EventRow("ItemEvent", nameof(ModelEvent.OnClickModel));
        events.panelEvent = Go("PanelEvent", events.transform, false);
        // The event button opens PanelEvent directly with SetActive(true).
        events.btnEvent = Btn("BtnEvent", events.transform, events.panelEvent, "SetActive", true).gameObject;
        // Order matters here. The named fill puts these five fields inside PanelEvent first, then
        // the unnamed fill puts every other null field on the Event object. In the other order,
        // all of them would land on Event.
        Inspector.Fill(events, events.panelEvent.transform,
            "textNameEvent", "textContentEvent", "btnUserSendCode", "btnUserFindCode", "inputGirlCode");
        Inspector.Fill(events);
        Close(events.panelEvent);

        RewardController reward = Add<RewardController>("Reward", canvas);
        reward.panelReward = Go("PanelReward", reward.transform, false);
        // An empty list is assigned up front; Fill makes nothing for a List<ItemChangeCard> and
        // would have left it null.
        reward.listItemChange = new List<ItemChangeCard>();
        ItemChangeCard card = Add<ItemChangeCard>("ItemChangeCard", prefabs);
        card.gameObject.AddComponent<Button>().onClick.AddPersistentListener(card, nameof(ItemChangeCard.OnSelectCard));
        reward.prefabItemChange = Inspector.Fill(card);
        Transform shop = reward.panelReward.transform;
        // The three operator buttons share one handler and differ only in their string argument.
        Btn("ButtonViettel", shop, reward, nameof(RewardController.OnSelectTypeTelcom), "vietel");
        Btn("ButtonMobi", shop, reward, nameof(RewardController.OnSelectTypeTelcom), "mobi");
        Btn("ButtonVina", shop, reward, nameof(RewardController.OnSelectTypeTelcom), "vina");
        Inspector.Fill(reward, shop);
        Close(reward.panelReward);
        // EffectScale is added after the fill and the close button, on PanelReward itself.
        shop.gameObject.AddComponent<EffectScale>();

        SettingController setting = Add<SettingController>("Setting", canvas);
        setting.gameObject.AddComponent<Animator>();
        setting.toggleSound = Tgl("ToggleSound", setting.transform, setting, nameof(SettingController.OnClickToggleSound));
        setting.toggleMusic = Tgl("ToggleMusic", setting.transform, setting, nameof(SettingController.OnClickToggleMusic));
        Btn("ButtonLogout", setting.transform, setting, nameof(SettingController.Logout));
        Btn("ButtonPurchase", setting.transform, setting, nameof(SettingController.ShowPurChase));

        HomeController home = Add<HomeController>("Home", canvas);
        Transform h = home.transform;
        // ButtonShop is kept as buttonGetCardCard, which later also gets the Image and
        // EffectTwoImage.
        home.buttonGetCardCard = Btn("ButtonShop", h, home, nameof(HomeController.ShowReward)).gameObject;
        home.imgButtonAds = Btn("ButtonAds", h, home, nameof(HomeController.OnClickWatchADs)).gameObject.AddComponent<Image>();
        // Joining passes the constant 1 to PlayerJoinRoom.
        Btn("ButtonJoin", h, home, nameof(HomeController.PlayerJoinRoom), 1);
        Btn("ButtonMail", h, home, nameof(HomeController.OpenMail));
        // The ranking button calls Ranking.LoadDataRanking directly, not through HomeController.
        Btn("ButtonRanking", h, ranking, nameof(Ranking.LoadDataRanking));
        Btn("ButtonPurchase", h, home, nameof(HomeController.ShowPuchase));
        Btn("ButtonRating", h, home, nameof(HomeController.OnRatingApp));
        Btn("ButtonFanpage", h, home, nameof(HomeController.OnClickFanpage));
        // Wheel(canvas) builds the inactive wheel at this point, and the button only activates it.
        Btn("ButtonRoll", h, Wheel(canvas), "SetActive", true);
        home.buttonGetCardCard.AddComponent<Image>();
        // The Image is added before EffectTwoImage is filled on the same object.
        Inspector.Fill(home.buttonGetCardCard.AddComponent<EffectTwoImage>());
        // Filled only after every hand-set field, so it adds just the missing ones. The three
        // effect lines below read text fields that this Fill creates, so they must stay after it.
        Inspector.Fill(home);
        home.textNameUser.gameObject.AddComponent<Gradient>();
        home.textMoneyUser.gameObject.AddComponent<Outline8>();
        home.textIDUser.gameObject.AddComponent<CircleOutline>();

        BuildAdmin(canvas);
    }

    // The reward wheel, opened from Home; its spin sounds play at Quay_dze.
    static GameObject Wheel(Transform canvas)
    {
        // Built inactive, so it only shows once Home's ButtonRoll calls SetActive(true).
        Roll roll = Add<Roll>("Roll", canvas, false);
        roll.gameObject.AddComponent<Animation>();
        Go("Quay_dze", roll.transform);
        // Condition and Result start hidden, and the OK button sits inside Condition.
        roll.Roll_condition = Go("Condition", roll.transform, false);
        roll.panel_result = Go("Result", roll.transform, false);
        Btn("ButtonRoll", roll.transform, roll, "onClickRoll");
        Btn("ButtonOK", roll.Roll_condition.transform, roll, "onClickConditionOK");
        // The close button goes on the Roll object itself, so it hides the whole wheel.
        Close(roll.gameObject);
        // Filled last; the Roll object is returned as the target for Home's button.
        return Inspector.Fill(roll).gameObject;
    }

    // Always present (its Start hides it unless isAdmin); the event and user tools only with --admin.
    static void BuildAdmin(Transform canvas)
    {
        // Built whatever Admin is, with the flag copied in.
        ToolAdminController admin = Add<ToolAdminController>("ToolAdmin", canvas);
        admin.isAdmin = Admin;
        Btn("ButtonAdmin", admin.transform, admin, nameof(ToolAdminController.GetAllRequestReward));
        admin.panelAdmin = Go("PanelAdmin", admin.transform, false);
        Transform panel = admin.panelAdmin.transform;
        admin.dropboxSellectAdmin = Add<Dropdown>("DropdownAdmin", panel);
        admin.dropboxSellectAdmin.onValueChanged.AddPersistentListener(admin, nameof(ToolAdminController.OnSellectDropdown));
        // Tab order is index order: 0 Reward, 1 Config, 2 NotifyTop, 3 Event, 4 User. The
        // panelToolAdmin lookups below depend on it.
        string[] tabs = { "Reward", "Config", "NotifyTop", "Event", "User" };
        admin.panelToolAdmin = new List<GameObject>();
        for (int i = 0; i < tabs.Length; i++)
        {
            // The dropdown's value setter, bound as the editor binds property setters.
            Btn("Tab" + tabs[i], panel, admin.dropboxSellectAdmin, "set_value", i);
            // Each tab gets a button named Tab plus the tab name and a panel named Panel plus the
            // tab name, e.g. TabUser and PanelUser. Only PanelReward (i == 0) starts active.
            admin.panelToolAdmin.Add(Go("Panel" + tabs[i], panel, i == 0));
        }
        Transform rewards = admin.panelToolAdmin[0].transform, config = admin.panelToolAdmin[1].transform;
        Transform notify = admin.panelToolAdmin[2].transform;

        ItemReward item = Add<ItemReward>("ItemReward", prefabs);
        Btn("ButtonSendCard", item.transform, item, nameof(ItemReward.OnClickSendCard));
        Btn("ButtonInforUser", item.transform, item, nameof(ItemReward.OnClickInforUser));
        // Reward rows are a template with send-card and user-info buttons. VIP rows get a
        // TextIdUser text and a remove button.
        admin.prefabReward = Inspector.Fill(item);
        admin.prefabUserVIP = Row("ItemUserVIP", "TextIdUser");
        Add<Button>("ButtonRemove", admin.prefabUserVIP.transform);

        // A named fill into PanelReward. The toggle listener and the accept panel's contents must
        // follow it, because toggleAutoReward and panelAcceptReward are created here.
        Inspector.Fill(admin, rewards, "tfParentReward", "toggleAutoReward", "panelAcceptReward");
        admin.toggleAutoReward.onValueChanged.AddPersistentListener(admin, nameof(ToolAdminController.ToggleCheckAutoReward));
        Transform accept = admin.panelAcceptReward.transform;
        Inspector.Fill(admin, accept, "inputContentReward", "inputNumberCardReward", "inputSeriReward");
        Btn("ButtonNotAccept", accept, admin, nameof(ToolAdminController.OnClickNotAccept));
        Btn("ButtonAutoAccept", accept, admin, nameof(ToolAdminController.OnClickAutoAccept));
        Btn("ButtonBaseAccept", accept, admin, nameof(ToolAdminController.OnClickBaseAccept));
        Btn("ButtonQuickCancel", accept, admin, nameof(ToolAdminController.AutoQuickTextCanelCard));
        // panelAcceptReward is a GameObject whose name starts with panel, so Fill created it
        // hidden; this close button hides it again.
        Close(admin.panelAcceptReward);
        Inspector.Fill(admin, notify, "inputContent", "inputUrl", "inputCount");
        Btn("ButtonSendNotify", notify, admin, nameof(ToolAdminController.SendNotifyTop));
        Btn("ButtonSendEmail", notify, admin, nameof(ToolAdminController.SendEmail));
        // Unnamed, and run after all the named fills, so every admin field still null ends up
        // under PanelConfig. If it were moved earlier, it would also take the fields meant for the
        // other tabs.
        Inspector.Fill(admin, config);
        Btn("ButtonReload", config, admin, nameof(ToolAdminController.OnClickReloadInforGame));
        Btn("ButtonAddVIP", config, admin, nameof(ToolAdminController.OnAddUserVIP));
        // Without --admin, the Event and User panels stay empty.
        if (!Admin)
        {
            return;
        }

        Transform page = admin.panelToolAdmin[3].transform;
        // The event tool lives on the Event tab's panel itself.
        EventMangerAdmin events = page.gameObject.AddComponent<EventMangerAdmin>();
        events.timePicker = Inspector.Fill(Add<TimePicker>("TimePicker", page));
        events.prefabEvent = EventRow("ItemEventAdmin", nameof(ModelEvent.OnClickModelAdmin));
        events.prefabItemCode = Row("ItemCode", "TextIdUserGiven");
        Add<InputField>("TextCode", events.prefabItemCode.transform);
        events.panelListCode = Go("PanelListCode", page, false);
        // parentListCode goes inside the hidden PanelListCode; the later unnamed fill puts the
        // rest on the Event tab.
        Inspector.Fill(events, events.panelListCode.transform, "parentListCode");
        Close(events.panelListCode);
        Inspector.Fill(events, page);
        Btn("ButtonCreateEvent", page, events, nameof(EventMangerAdmin.OnClickCreateEvent));
        Btn("ButtonListCode", page, events, nameof(EventMangerAdmin.OnClickGetListGirlCodeEvent));

        // The lookup lives on the admin panel, its info a popup over every tab: reward rows open it (OnClickInforUser).
        page = admin.panelToolAdmin[4].transform;
        // Added to PanelAdmin, not to the User tab.
        WatchInfoUser watch = panel.gameObject.AddComponent<WatchInfoUser>();
        watch.pfTran = Row("ItemTransaction", "TextIDTransaction", "TextDescription", "TextTimeTransaction", "MoneyOld", "TextMoneyNew");
        watch.pfIAP = Row("ItemIAP", "id_product_iap", "time_create", "time_success", "state_iap", "id_transaction", "data");
        // Hidden and placed directly under PanelAdmin, beside the tabs rather than inside
        // PanelUser.
        watch.panelWatchInforUser = Go("PanelWatchInforUser", panel, false);
        // Only the id input goes in PanelUser; every other null field of the lookup fills
        // PanelWatchInforUser.
        Inspector.Fill(watch, page, "inputIDUser");
        Transform info = watch.panelWatchInforUser.transform;
        Inspector.Fill(watch, info);
        Btn("ButtonSearch", page, watch, nameof(WatchInfoUser.OnClickSearchInforUser));
        Btn("ButtonAddMoney", info, watch, nameof(WatchInfoUser.AddMoneyUserCheck));
        Close(watch.panelWatchInforUser);
    }

    static Player Seat(int order, Transform parent)
    {
        Player player = Add<Player>("Player" + order, parent);
        player.orderPlayer = order;
        // Seats sit at the corners: order 0 at (-6, -4), 1 at (6, -4), 2 at (6, 4) and 3 at (-6,
        // 4). So 0 and 1 are along the bottom, and 2 and 3 along the top.
        player.transform.position = new Vector3(order == 0 || order == 3 ? -6 : 6, order < 2 ? -4 : 4, 0);
        // The seat's UI starts hidden.
        player.UI = Go("UI", player.transform, false);
        Transform ui = player.UI.transform;
        Gun gun = Inspector.Fill(Add<Gun>("Gun", ui));
        // tfGunBurrel exists only after the Fill above; it is then moved one unit up from the gun.
        gun.tfGunBurrel.localPosition = new Vector3(0, 1, 0);
        player.gunPlayer = gun;
        player.tfGun = gun.transform;
        // Only the local player changes guns.
        player.objMyPlayers = new List<GameObject>
        {
            Btn("ButtonAddGun", ui, gun, nameof(Gun.AddGun)).gameObject,
            Btn("ButtonSubGun", ui, gun, nameof(Gun.SubGun)).gameObject
        };
        // The player's remaining fields go under its UI.
        return Inspector.Fill(player, ui);
    }

    static T FishOf<T>(string name, Transform parent, string tag, int type, Fish.SizeFish size) where T : Fish
    {
        T fish = Add<T>(name, parent);
        // Tag, type and size come from the caller. GamePlay uses the tag fish for ordinary fish
        // and fishBoss for bosses.
        fish.gameObject.tag = tag;
        fish.typeFish = type;
        fish.sizeFish = size;
        fish.splineMove = fish.gameObject.AddComponent<SplineMove>();
        // Each fish gets a 1 x 0.6 box collider and a hidden Bubble child.
        fish.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.6f);
        fish.bubble = Go("Bubble", fish.transform, false);
        fish.spriteFish = Add<SpriteRenderer>("SpriteFish", fish.transform);
        // A blank 4x4 sprite named after the fish, e.g. Fish7 or Boss100.
        fish.spriteFish.sprite = Inspector.Blank(name);
        // Its trail shows which way it heads.
        Add<ParticleSystem>("Trail", fish.transform);
        fish.gameObject.AddComponent<SWS.PathIndicator>();
        // Filled last, onto the fish itself.
        return Inspector.Fill(fish);
    }

    static void Border(string name, Vector3 position, Vector2 size)
    {
        GameObject border = Go(name);
        // The tag is the name with its first letter lowered: BorderLeft gets borderLeft.
        border.tag = char.ToLower(name[0]) + name.Substring(1);
        border.transform.position = position;
        BoxCollider2D box = border.AddComponent<BoxCollider2D>();
        box.size = size;
        // Trigger colliders at the scene root.
        box.isTrigger = true;
    }

    static UserChat Bubble(string name, Transform parent)
    {
        // Not filled: only the three fields set here are given values.
        UserChat chat = Add<UserChat>(name, parent);
        chat.objTextChat = Go("TextChat", chat.transform, false);
        chat.txtContent = Add<Text>("TxtContent", chat.objTextChat.transform);
        chat.emotionChat = Add<Image>("EmotionChat", chat.transform, false);
        return chat;
    }

    static ItemChat ChatItem(string name)
    {
        // Chat-message templates go under prefabs and are filled there.
        return Inspector.Fill(Add<ItemChat>(name, prefabs));
    }

    static void BuildGamePlay()
    {
        Transform canvas = Begin();
        Common(canvas);

        GlobalGame global = Add<GlobalGame>("GlobalGame");
        Transform[] groups = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // Five template groups, Fish1x to Fish5x, sit under prefabs, one for each
            // global.parentFishNx field.
            groups[i] = Go("Fish" + (i + 1) + "x", prefabs).transform;
        }
        global.parentFish1x = groups[0];
        global.parentFish2x = groups[1];
        global.parentFish3x = groups[2];
        global.parentFish4x = groups[3];
        global.parentFish5x = groups[4];
        for (int type = 1; type <= 10; type++)
        {
            // Two types go in each group, chosen by (type - 1) / 2: types 1-2 go to Fish1x and
            // 9-10 to Fish5x. Size is Small for 1-4, Nomal for 5-8 and Big for 9-10. Type 7, for
            // instance, lands in Fish4x as Nomal.
            FishOf<Fish>("Fish" + type, groups[(type - 1) / 2], "fish", type,
                type <= 4 ? Fish.SizeFish.Small : type <= 8 ? Fish.SizeFish.Nomal : Fish.SizeFish.Big);
        }
        global.listBossFish = new List<FishBoss>();
        for (int type = 100; type <= 101; type++)
        {
            // The two bosses, types 100 and 101, sit straight under prefabs and are listed in
            // listBossFish.
            global.listBossFish.Add(FishOf<FishBoss>("Boss" + type, prefabs, "fishBoss", type, Fish.SizeFish.Boss));
        }
        global.bullets = new List<Bullet>();
        for (int i = 0; i < 4; i++)
        {
            // Four bullet templates with typeBullet 0 to 3, each with a Rigidbody2D, a 0.3 trigger
            // box and a hidden Net.
            Bullet bullet = Add<Bullet>("Bullet" + i, prefabs);
            bullet.typeBullet = i;
            bullet.gameObject.AddComponent<Rigidbody2D>();
            BoxCollider2D box = bullet.gameObject.AddComponent<BoxCollider2D>();
            box.size = new Vector2(0.3f, 0.3f);
            box.isTrigger = true;
            bullet.objNet = Go("Net", bullet.transform, false);
            global.bullets.Add(bullet);
        }
        // Fields of GlobalGame that are still null after these assignments are created under the
        // inactive prefabs holder.
        Inspector.Fill(global, prefabs);

        // Trigger walls around the field. Their inner edges are at x = ±9 and y = ±5 (centre ±9.5
        // or ±5.5, minus half of a one-unit thickness), so the seats at (±6, ±4) lie inside.
        Border("BorderLeft", new Vector3(-9.5f, 0, 0), new Vector2(1, 12));
        Border("BorderRight", new Vector3(9.5f, 0, 0), new Vector2(1, 12));
        Border("BorderTop", new Vector3(0, 5.5f, 0), new Vector2(20, 1));
        Border("BorderBottom", new Vector3(0, -5.5f, 0), new Vector2(20, 1));

        GameManager game = Add<GameManager>("GameManager");
        game.imgBackround = Add<Image>("Background", canvas);
        // Fishes is a root object, held in tfParentFish.
        game.tfParentFish = Go("Fishes").transform;
        Transform seats = Go("Players").transform;
        game.players = new Player[4];
        for (int i = 0; i < 4; i++)
        {
            game.players[i] = Seat(i, seats);
        }
        // Filled after the four seats are assigned, so Fill leaves players alone.
        Inspector.Fill(game);
        Btn("ButtonLeave", canvas, game, nameof(GameManager.LeaveRoom));

        PPFXRandomPosition bubbles = Add<PPFXRandomPosition>("Bubbles");
        bubbles.amplitude = new Vector2(0.005f, 0.01f);
        bubbles.turbulence = new Vector2(1, 2);
        bubbles.xAxis = bubbles.yAxis = true;

        Aquarium aquarium = Add<Aquarium>("Aquarium");
        // Presses on the aquarium are passed to GameManager.OnAquarium.
        aquarium.eventSelect.AddPersistentListener(game, nameof(GameManager.OnAquarium));

        ChatController chat = Add<ChatController>("Chat", canvas);
        // PanelChat starts active.
        chat.panelChat = Go("PanelChat", chat.transform);
        Transform panel = chat.panelChat.transform;
        // These four fields are written through Inspector.Set by name rather than by direct
        // assignment.
        Inspector.Set(chat, "_messageItemPlayerPrefab", ChatItem("ItemChatPlayer"));
        Inspector.Set(chat, "_messageItemOtherPrefab", ChatItem("ItemChatOther"));
        Inspector.Set(chat, "_vLayout", Add<VerticalLayoutGroup>("Messages", panel));
        Inspector.Set(chat, "_inputField", Add<InputField>("InputField", panel));
        Btn("ButtonSend", panel, chat, nameof(ChatController.OnClickSendMessageButton));
        // Active from the start: the quick-chat buttons are filled in while it is shown.
        chat.objPanelChat = Go("ObjPanelChat", panel);
        chat.tfParenSimpleChat = Go("SimpleChats", chat.objPanelChat.transform).transform;
        chat.tfParentEmotionChat = Go("EmotionChats", chat.objPanelChat.transform).transform;
        chat.prefabSimpleChat = Add<Button>("SimpleChat", prefabs).gameObject;
        Add<Text>("Text", chat.prefabSimpleChat.transform);
        chat.prefabEmotionChat = Add<Button>("EmotionChat", prefabs).gameObject;
        chat.prefabEmotionChat.AddComponent<Image>();
        // One bubble for PlayerOrder, and one per seat from UserChat0 to UserChat3.
        chat.playerOrder = Bubble("PlayerOrder", chat.transform);
        chat.playerChats = new List<UserChat>();
        for (int i = 0; i < 4; i++)
        {
            chat.playerChats.Add(Bubble("UserChat" + i, chat.transform));
        }
        Btn("ButtonChat", chat.transform, chat, nameof(ChatController.BtnClickChat));
        Btn("ButtonView", chat.transform, chat, nameof(ChatController.BtnClickView));
        // Filled after everything above, so only fields not set by hand are created.
        Inspector.Fill(chat);

        InForBoss boss = Add<InForBoss>("InForBoss", canvas);
        boss.gameObject.AddComponent<Animator>();
        boss.inforBoss = Go("InforBoss", boss.transform, false);
        // Two texts go inside InforBoss; the rest go on the InForBoss object.
        Inspector.Fill(boss, boss.inforBoss.transform, "textInforBoss", "textMoneyBoss");
        Inspector.Fill(boss);
        Btn("ButtonShare", boss.transform, boss, nameof(InForBoss.OnClickShare));
        Btn("ButtonClose", boss.transform, boss, nameof(InForBoss.OnClickCloseShowEatBoss));

        // The floating eat-fish text is a Text template under prefabs.
        Add<EffectManager>("Effects", canvas).pfTextEatFish = Add<Text>("TextEatFish", prefabs);
    }
}
