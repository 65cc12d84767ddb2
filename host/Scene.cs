// The host's part of the Unity player: builds the game's scene and prefabs in code (there are no
// scene files), with blank placeholder art, and hands them to the stand-in engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's UI hierarchy in code under an inactive "Canvas" root and an inactive "Prefabs"
/// root. The Build* helpers create the named children each script expects, assign them to its
/// public fields and register templates with Resources under the paths the game loads. FillAll then
/// fills every field still empty, so hand-built wiring always wins over generic children. The
/// canvas is switched on only after all of that, followed by one engine frame, so scripts under it
/// first run with their fields already set. Prefabs are never activated here.
/// </summary>
public static class Scene
{
    /// <summary>Builds a fresh scene, starts it and runs its first frame.</summary>
    public static GameObject Build()
    {
        // Called first so each object created below belongs to the fresh scene rather than a
        // previous build.
        StubEngine.Reset();
        var canvas = new GameObject("Canvas");
        // Stays inactive until every field is wired; it is switched on near the end of Build.
        canvas.SetActive(false);
        // Kept so FillAll can hand this one listener to every AudioListener field instead of
        // making new ones.
        AudioListener listener = canvas.AddComponent<AudioListener>();
        // Templates live under this inactive root; they are either registered with Resources or
        // assigned to prefab fields.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        UserDataMgr data = Add<UserDataMgr>(canvas, "UserDataMgr");
        PanelCoin coin = Add<PanelCoin>(canvas, "PanelCoin");
        LayerHome home = Add<LayerHome>(canvas, "LayerHome");
        LayerPlay play = Add<LayerPlay>(canvas, "LayerPlay");
        LayerWeapon weapon = Add<LayerWeapon>(canvas, "LayerWeapon");
        PanelSetting setting = Add<PanelSetting>(canvas, "PanelSetting");
        PreLoad preLoad = Add<PreLoad>(canvas, "PreLoad");
        // These five layers start hidden, so UserDataMgr and PreLoad are the scripts under the
        // canvas that run when it starts.
        foreach (Component c in new Component[] { coin, home, play, weapon, setting }) c.gameObject.SetActive(false);

        data.home = home.gameObject;
        data.panelCoin = coin.gameObject;
        data.adsGo = Child(canvas, "adsGo");
        data.adsGo.SetActive(false);
        data.layerWeapon = weapon.gameObject;
        data.preLoad = preLoad;

        BuildCoin(coin, prefabs);
        BuildHome(home, prefabs);
        BuildPlay(play, data, prefabs);
        BuildWeapon(weapon, prefabs);
        // Each Child result is both stored in its field and passed to Hide, so both toggles start
        // hidden.
        Hide(setting.music_hide = Child(setting, "music_hide"), setting.shock_hide = Child(setting, "shock_hide"));

        // Runs after the Build* helpers because it fills only fields that are still null, leaving
        // the explicit wiring above untouched.
        foreach (GameObject root in new[] { canvas, prefabs }) FillAll(root, listener);
        canvas.SetActive(true);
        StubEngine.Frame();
        return canvas;
    }

    static void BuildCoin(PanelCoin coin, GameObject prefabs)
    {
        Hide((coin.text_tip = Add<Text>(coin, "text_tip")).gameObject, (coin.text_tip1 = Add<Text>(coin, "text_tip1")).gameObject);
        Fly fly = Add<Fly>(prefabs, "fly");
        fly.gameObject.AddComponent<Rigidbody>();
        fly.icon = fly.gameObject.AddComponent<Image>();
        // Registered under a path so later Resources.Load calls for it return this template.
        Resources.Register("prefab/ui/fly", fly.gameObject);
    }

    static void BuildHome(LayerHome home, GameObject prefabs)
    {
        RankItem rank = home.item = Add<RankItem>(home, "item");
        BuildRank(rank);
        home.rankTip = Child(home, "rankTip", typeof(CanvasGroup));
        home.adTip = Child(home, "adTip", typeof(CanvasGroup));
        home.panelWeaponTip = Child(home, "panelWeaponTip", typeof(PanelWeaponTip));
        home.PanelThree = Add<PanelThree>(home, "PanelThree").transform;
        // The names must match public LayerHome fields exactly: GetField returns null for a
        // missing name and SetValue then throws.
        foreach (string n in new[] { "btn_claim1", "btn_claim2", "bg_three1", "bg_three2" })
            typeof(LayerHome).GetField(n).SetValue(home, Child(home.PanelThree, n, typeof(Image)).transform);
        Hide(home.rankTip, home.adTip, home.panelWeaponTip, home.PanelThree.gameObject, home.noAdGrayBtn = Child(home, "noAdGrayBtn"));

        PanelSignin signin = Add<PanelSignin>(home, "PanelSignin");
        home.PanelSignin = signin.gameObject;
        signin.panel = Child(signin, "panel");
        SignReward reward = Add<SignReward>(signin.panel, "reward");
        signin.reward = reward.gameObject;
        reward.img_weapon = Child(reward, "img_weapon", typeof(Image)).transform;
        // Cells cell1 to cell7 each point back to the panel and share the single reward object.
        signin.cellList = Enumerable.Range(1, 7).Select(i =>
        {
            SigninCell cell = Add<SigninCell>(signin.panel, "cell" + i);
            cell.PanelSignin = signin;
            cell.reward = reward;
            Hide(cell.mask = Child(cell, "mask"));
            return cell;
        }).ToArray();
        Hide(signin.gameObject, reward.gameObject);

        PanelTask task = Add<PanelTask>(home, "PanelTask");
        home.PanelTask = task.gameObject;
        task.sc = Add<ScrollRect>(task, "sc");
        task.content = Child(task.sc, "content").transform;
        // Kept under Prefabs and handed over as cellPb rather than registered with Resources.
        TaskCell cell = Add<TaskCell>(prefabs, "taskCell");
        cell.img_btn = Child(cell, "img_btn", typeof(Image), typeof(Button)).GetComponent<Image>();
        task.cellPb = cell.gameObject;
        Hide(task.gameObject);
    }

    static void BuildRank(RankItem rank)
    {
        // Star count per group: starGroup1 gets star1 to star3, starGroup3 and starGroup4 get
        // five, starGroup5 only its grade text.
        int[] stars = { 3, 4, 5, 5, 0 };
        for (int g = 1; g <= 5; g++)
        {
            GameObject group = Child(rank, "starGroup" + g);
            // RankItem must declare public fields starGroup1 to starGroup5, or SetValue on a null
            // FieldInfo throws.
            typeof(RankItem).GetField("starGroup" + g).SetValue(rank, group);
            for (int s = 1; s <= stars[g - 1]; s++) Child(group, "star" + s, typeof(Image));
            Child(group, "grade", typeof(Text));
            group.SetActive(false);
        }
    }

    static void BuildPlay(LayerPlay play, UserDataMgr data, GameObject prefabs)
    {
        play.playNode = Child(play, "playNode").transform;
        // Three hearts, matching the three lives LayerPlay.RePlay starts with and shows through
        // refreshLife.
        play.hearts = Enumerable.Range(1, 3).Select(i => Child(play, "heart" + i, typeof(Image))).ToArray();
        play.knife = Child(play, "knife").transform;
        play.img_knife = Add<Image>(play.knife, "img_knife");

        PanelResult result = Add<PanelResult>(play, "PanelResult");
        play.panelResult = result.transform;
        data.panelResult = result.gameObject;
        Transform type1 = result.type1 = Child(result, "type1").transform;
        result.text_coin1 = Add<Text>(type1, "text_coin1");
        result.text_coin1x2 = Add<Text>(type1, "text_coin1x2");
        result.type2 = Child(result, "type2").transform;
        result.btn_skip = Child(result.type2, "btn_skip").transform;
        Transform type3 = result.type3 = Child(result, "type3").transform;
        result.text_coin2 = Add<Text>(type3, "text_coin2");
        result.text_coin2x2 = Add<Text>(type3, "text_coin2x2");
        foreach (string n in new[] { "btn_coin", "btn_double", "btn_double0", "btn_else" })
            typeof(PanelResult).GetField(n).SetValue(result, Child(type3, n).transform);
        result.juiceNode = Child(type3, "juiceNode").transform;
        // Each Child returns the new GameObject, so the nesting yields the path juiceN/mask/juice
        // with an Image at the innermost level.
        for (int i = 1; i <= 4; i++) Child(Child(Child(result.juiceNode, "juice" + i), "mask"), "juice", typeof(Image));
        result.rankTip = Child(result, "rankTip").transform;
        result.desc = Add<Text>(result.rankTip, "desc");
        // Beside the tip, not in it: init(3) refreshes the badge while the tip is still hidden.
        BuildRank(result.item = Add<RankItem>(result, "item"));

        Lucky lucky = Add<Lucky>(result, "lucky");
        result.lucky = lucky.transform;
        data.panelLucky = lucky.gameObject;
        lucky.wheel = Child(lucky, "wheel").transform;
        lucky.cell6 = Child(lucky.wheel, "cell6").transform;
        lucky.weapon = Add<Image>(lucky.cell6, "weapon");
        lucky.cell7 = Child(lucky.wheel, "cell7").transform;
        // Sixteen lights light1 to light16, each with a CanvasGroup.
        lucky.lightSpr = Enumerable.Range(1, 16).Select(i => Child(lucky, "light" + i, typeof(CanvasGroup)).transform).ToArray();
        LuckyReward reward = Add<LuckyReward>(result, "reward");
        result.luckyReward = reward.transform;
        reward.img_weapon = Child(reward, "img_weapon", typeof(Image)).transform;
        Hide(result.gameObject, lucky.gameObject, reward.gameObject, result.rankTip.gameObject);

        Fruit fruit = Add<Fruit>(prefabs, "fruit");
        fruit.iconNode = Child(fruit, "iconNode");
        fruit.iconImg = Add<Image>(fruit.iconNode, "iconImg");
        // One placeholder sprite per fruit name in data.fruitList, named "fruit/" plus the name.
        fruit.spriteList = data.fruitList.Select(n => new Sprite { name = "fruit/" + n }).ToArray();
        // This path is the one LayerPlay.loadNext loads its fruit template from; cupDragon below
        // is loaded by AnimScaleY.
        Resources.Register("prefab/ui/play/fruit", fruit.gameObject);
        Resources.Register("prefab/ui/play/cupDragon", Add<CupDragon>(prefabs, "cupDragon").gameObject);
        // One cut-fruit template per fruit name, registered as "prefab/ui/play/cutFruit/" plus
        // that name.
        foreach (string name in data.fruitList)
        {
            CutFruit cut = Add<CutFruit>(prefabs, name);
            cut.fruit1 = Child(cut, "fruit1", typeof(Image)).transform;
            cut.fruit2 = Child(cut, "fruit2", typeof(Image)).transform;
            Resources.Register("prefab/ui/play/cutFruit/" + name, cut.gameObject);
        }
    }

    static void BuildWeapon(LayerWeapon weapon, GameObject prefabs)
    {
        GameObject scroll = weapon.ScrollRect1 = Child(weapon, "ScrollRect1", typeof(ScrollRect));
        ScrollRectCtrl ctrl = scroll.AddComponent<ScrollRectCtrl>();
        weapon.content = Child(scroll, "content").transform;
        for (int i = 1; i <= 4; i++) Child(weapon.content, "group" + i);
        ToggleGroup group = weapon.gameObject.AddComponent<ToggleGroup>();
        // Four toggles in one ToggleGroup; toggle i drives ScrollRectCtrl.moveToPage i with the
        // toggle's new value.
        ctrl.togList = Enumerable.Range(1, 4).Select(i =>
        {
            Toggle toggle = Add<Toggle>(weapon, "toggle" + i);
            toggle.group = group;
            // Set before the listener is added, so this starting value does not call moveToPage.
            toggle.isOn = i == 1;
            // Looked up once per toggle; if ScrollRectCtrl has no such method, move is null and
            // the first toggle change throws.
            MethodInfo move = typeof(ScrollRectCtrl).GetMethod("moveToPage" + i);
            toggle.onValueChanged.AddListener(on => move.Invoke(ctrl, new object[] { on }));
            return toggle;
        }).ToArray();

        WeaponCell cell = Add<WeaponCell>(prefabs, "weaponCell");
        cell.img_select = Child(cell, "img_select", typeof(Image), typeof(CanvasGroup));
        cell.mask = Add<CanvasGroup>(cell, "mask");
        weapon.cellPrefab = cell.gameObject;
    }

    /// <summary>
    /// Fills each still-empty serialized field of every script under root with a child named after
    /// the field (with the field's component), and sprite fields with blank placeholders.
    /// </summary>
    static void FillAll(GameObject root, AudioListener listener)
    {
        // Components are queried again on every pass because filling a field adds children whose
        // own scripts must be filled too; the loop ends when each MonoBehaviour under root has
        // been visited once.
        var done = new HashSet<MonoBehaviour>();
        MonoBehaviour next;
        while ((next = root.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(m => !done.Contains(m))) != null)
        {
            done.Add(next);
            foreach (FieldInfo f in next.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Only fields declared in the host's or the game's assembly are filled; inherited
                // engine fields are left alone.
                if (f.DeclaringType.Assembly != typeof(Scene).Assembly && f.DeclaringType.Assembly != typeof(UserDataMgr).Assembly) continue;
                object value = f.GetValue(next);
                Type t = f.FieldType;
                // Sprite arrays get eight blank sprites, e.g. a field cupSprList gets cupSprList0
                // to cupSprList7.
                if (t == typeof(Sprite[]) && value == null) f.SetValue(next, Enumerable.Range(0, 8).Select(i => new Sprite { name = f.Name + i }).ToArray());
                else if (t == typeof(Sprite) && value == null) f.SetValue(next, new Sprite { name = f.Name });
                else if (t == typeof(AudioListener) && !(UnityEngine.Object)value) f.SetValue(next, listener);
                else if (t == typeof(GameObject) && !(UnityEngine.Object)value) f.SetValue(next, Child(next, f.Name, Art(f.Name)));
                else if (t == typeof(Transform) && !(UnityEngine.Object)value) f.SetValue(next, Child(next, f.Name, Art(f.Name)).transform);
                else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !(UnityEngine.Object)value) f.SetValue(next, Child(next, f.Name, t).GetComponent(t));
            }
        }
    }

    /// <summary>Pictures (img_/bg_/icon fields) get an Image with a blank placeholder named after the field.</summary>
    static Type[] Art(string field) =>
        field.StartsWith("img_") || field.StartsWith("bg_") || field.StartsWith("icon") ? new[] { typeof(Image) } : new Type[0];

    /// <summary>
    /// Child adds just this one component, so GetComponent returns that component.
    /// </summary>
    static T Add<T>(object parent, string name) where T : Component => (T)Child(parent, name, typeof(T)).GetComponent(typeof(T));

    /// <summary>A child made under its parent first, so that its scripts wake only when the scene starts.</summary>
    static GameObject Child(object parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        // The parent must be a GameObject or a Component; anything else fails the cast.
        Transform p = parent is GameObject g ? g.transform : ((Component)parent).transform;
        // Passing false keeps the new child's local position, rotation and scale at their defaults
        // under the parent.
        go.transform.SetParent(p, false);
        foreach (Type t in components)
        {
            Component c = go.AddComponent(t);
            // Every Image gets a blank placeholder sprite named after its object, so pictures are
            // never empty.
            if (c is Image image) image.sprite = new Sprite { name = name };
        }
        return go;
    }

    static void Hide(params GameObject[] objects)
    {
        foreach (GameObject go in objects) go.SetActive(false);
    }
}
