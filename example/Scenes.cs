// The host's part of the four scene files: each builder creates the objects, attaches the
// scripts, sets their fields and wires the buttons and toggles, as the scene would in Unity.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// LoadPending runs the builder after the old roots are dropped, so every object a builder
    /// creates belongs to the new scene.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes["start"] = StartScene;
        SceneManager.scenes["menu"] = MenuScene;
        SceneManager.scenes["main"] = MainScene;
        SceneManager.scenes["gallery"] = GalleryScene;
    }

    /// <summary>
    /// A new GameObject registers itself as a root; SetParent then moves it out of the roots and
    /// under the parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        return g;
    }

    static Button Btn(string name, GameObject parent, params UnityAction[] calls)
    {
        Button b = Obj(name, parent).AddComponent<Button>();
        // Listeners run in the order given, so the ApplyButton first calls AddNotifications and
        // then hides the panel.
        foreach (UnityAction call in calls) b.onClick.AddListener(call);
        return b;
    }

    static void StartScene()
    {
        GameObject main = Obj("Main");
        // Start runs in the order the components were added, because each component takes a rising
        // number; here LoadSaveGame starts before PerformAutoDelete, which is given this same
        // instance.
        LoadSaveGame save = main.AddComponent<LoadSaveGame>();
        main.AddComponent<ChangeScene>();
        main.AddComponent<PerformAutoDelete>().LoadSaveGame = save;
        main.AddComponent<MobileSetup>().portrait = true;
    }

    static void MenuScene()
    {
        GameObject main = Obj("Main");
        LoadSaveGame save = main.AddComponent<LoadSaveGame>();
        ChangeScene change = main.AddComponent<ChangeScene>();
        MobileNotification notes = main.AddComponent<MobileNotification>();
        main.AddComponent<AndroidButton>();
        // The host's tap command finds these buttons by their names.
        Btn("CameraButton", null, change.LaunchCamera);
        Btn("GalleryButton", null, change.LauchGallery);

        GameObject tabs = Obj("Tabs");
        SwitchList switchList = tabs.AddComponent<SwitchList>();
        Button wallet = Btn("WalletButton", tabs);
        wallet.transform.position = new Vector3(-270, 800, 0);
        // A tab's click first switches the list and then moves the select line to that tab; the
        // line starts under the wallet tab.
        wallet.onClick.AddListener(() => switchList.ChangeList(1));
        wallet.onClick.AddListener(() => switchList.MoveSelectLine(wallet));
        Button bin = Btn("BinButton", tabs);
        bin.transform.position = new Vector3(270, 800, 0);
        bin.onClick.AddListener(() => switchList.ChangeList(0));
        bin.onClick.AddListener(() => switchList.MoveSelectLine(bin));
        switchList.selectLine = Obj("SelectLine", tabs).AddComponent<Image>();
        switchList.selectLine.transform.position = wallet.transform.position;

        GameObject list = Obj("List");
        ScrollList scrollList = list.AddComponent<ScrollList>();
        scrollList.contentPanel = Obj("Content", list).transform;
        scrollList.LoadSaveGame = save;
        switchList.scrollList = scrollList;

        GameObject voucher = Obj("Voucher");
        VoucherButton voucherButton = voucher.AddComponent<VoucherButton>();
        voucherButton.expiryDate = Obj("ExpiryText", voucher).AddComponent<Text>();
        voucherButton.voucherImage = Obj("Photo", voucher).AddComponent<Image>();
        voucherButton.deleteButton = Btn("DeleteButton", voucher);
        // Only the restore button gets a listener here. When the pool clones this template,
        // Instantiate remaps any listener whose target was copied, so each clone's RestoreButton
        // calls its own VoucherButton.
        voucherButton.restoreButton = Btn("RestoreButton", voucher, voucherButton.ShowRestoreAlert);
        scrollList.voucherObjectPool = Pool("VoucherPool", voucher);
        GameObject divider = Obj("Divider");
        // The Divider and the Text it writes to sit on the same object.
        divider.AddComponent<Divider>().DividerText = divider.AddComponent<Text>();
        scrollList.dividerObjectPool = Pool("DividerPool", divider);

        Button settings = Btn("SettingsButton", null);
        GameObject panel = Obj("SettingsPanel");
        // The panel is shown before SetToggleValue runs, both within one click.
        settings.onClick.AddListener(() => panel.SetActive(true));
        settings.onClick.AddListener(notes.SetToggleValue);
        // This makes toggles named advanceToggle3, advanceToggle7 and advanceToggle14, which tap
        // reaches by those names.
        Toggles(panel, "advanceToggle", notes.SetAdvance, 3, 7, 14);
        Toggles(panel, "intervalToggle", notes.SetInterval, 1, 2, 3);
        Toggles(panel, "timeToggle", notes.SetTime, 9, 12, 18);
        Btn("ApplyButton", panel, notes.AddNotifications, () => panel.SetActive(false));
        // The panel is hidden after its children are made. While it is inactive, its objects are
        // not in ActiveObjects, so they can't be tapped or shown until SettingsButton is clicked.
        panel.SetActive(false);
    }

    // The prefab is kept inactive under its pool, outside the list.
    static SimpleObjectPool Pool(string name, GameObject prefab)
    {
        GameObject g = Obj(name);
        SimpleObjectPool pool = g.AddComponent<SimpleObjectPool>();
        pool.prefab = prefab;
        prefab.transform.SetParent(g.transform);
        // Because the template is inactive, its behaviours never start and show does not list it.
        prefab.SetActive(false);
        return pool;
    }

    static void Toggles(GameObject panel, string name, UnityAction<int> set, params int[] values)
    {
        foreach (int value in values)
        {
            // Each listener passes its own value and ignores the bool, so any change of that
            // toggle, off as well as on, calls the setter. The foreach variable is captured fresh
            // on each pass.
            Obj(name + value, panel).AddComponent<Toggle>().onValueChanged.AddListener(on => set(value));
        }
    }

    static void MainScene()
    {
        GameObject main = Obj("Main");
        LoadSaveGame save = main.AddComponent<LoadSaveGame>();
        ChangeScene change = main.AddComponent<ChangeScene>();
        PhoneCamera camera = Obj("Camera").AddComponent<PhoneCamera>();
        camera.LoadSaveGame = save;
        GameObject background = Obj("Background");
        camera.background = background.AddComponent<RawImage>();
        camera.fit = background.AddComponent<AspectRatioFitter>();
        Btn("FreezeButton", null, camera.ToggleFreezed);
        Btn("HomeButton", null, change.LaunchHome);
        // Here the save panel stays active, unlike in the gallery scene, which hides it.
        camera.savePanel = SavePanel(camera.SaveVoucher);
    }

    static void GalleryScene()
    {
        GameObject main = Obj("Main");
        LoadSaveGame save = main.AddComponent<LoadSaveGame>();
        ChangeScene change = main.AddComponent<ChangeScene>();
        PhoneGallery gallery = Obj("Gallery").AddComponent<PhoneGallery>();
        gallery.LoadSaveGame = save;
        gallery.background = Obj("Background").AddComponent<Image>();
        Btn("HomeButton", null, change.LaunchHome);
        gallery.savePanel = SavePanel(gallery.SaveVoucher);
        gallery.savePanel.SetActive(false);
    }

    static GameObject SavePanel(UnityAction save)
    {
        GameObject panel = Obj("SavePanel");
        string[] names = { "Day", "Month", "Year" };
        for (int i = 0; i < names.Length; i++)
        {
            GameObject spinner = Obj(names[i], panel);
            // dateFormat is 1, 2 and 3 for Day, Month and Year, taken from the loop index.
            spinner.AddComponent<DateSelector>().dateFormat = i + 1;
            // Every spinner has children with the same names and no listeners wired here. Day
            // comes first in hierarchy order, so "tap UpButton 2" reaches the Month spinner.
            Obj("Text", spinner).AddComponent<Text>();
            Btn("DownButton", spinner);
            Btn("UpButton", spinner);
        }
        Btn("SaveButton", panel, save);
        return panel;
    }
}
