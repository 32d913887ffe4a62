using System;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;

namespace Game.Tests
{
    // Builds the screen parts a scene or prefab would hold, with the project's own classes. Build
    // under an inactive root and activate it, so every field is set before Awake runs.
    static class ScreenParts
    {
        public static GameObject Root(string name)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        // Wakes the built objects and registers their scripts with BlingMaster before any Start
        // runs, as BlingMaster's AwakeReadGameObjects does for a scene.
        public static void Activate(GameObject root)
        {
            root.SetActive(true);
            BlingMaster.AddDynamic(root);
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static UnityEngine.Sprite Square()
        {
            return UnityEngine.Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 64f);
        }

        public static SpriteRenderer Sprite(GameObject go)
        {
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Square();
            return sr;
        }

        public static Bling Bling(GameObject go, string id, params string[] commands)
        {
            Bling b = go.AddComponent<Bling>();
            b.ID = id;
            b.Commands = commands;
            return b;
        }

        // The services the first scene keeps awake, as far as these screens use them.
        public static void Services()
        {
            SoundService(Clip("GenericButton", 0.2f));
            new GameObject("LocalService").AddComponent<LocalService>();
            new GameObject("TimerService").AddComponent<TimerService>();
            new GameObject("BlingMaster").AddComponent<BlingMaster>();
            new GameObject("SceneService").AddComponent<SceneService>();
        }

        public static SoundService SoundService(params AudioClip[] sfx)
        {
            return SoundService(new AudioClip[0], sfx);
        }

        public static SoundService SoundService(AudioClip[] music, AudioClip[] sfx)
        {
            GameObject go = new GameObject("SoundService");
            go.SetActive(false);
            SoundService s = go.AddComponent<SoundService>();
            s.GlobalMusic = music;
            s.GlobalSfx = sfx;
            go.SetActive(true);
            return s;
        }

        public static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
        }

        public static Localize Label(GameObject parent, string name, string key)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Text>().text = key;
            return go.AddComponent<Localize>();
        }

        // A long button whose back runs the shared show/hide scripts and whose own collider takes
        // taps through a ForcedButton that calls tapped().
        public static LongButton LongButton(GameObject parent, string name, string titleKey)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<BoxCollider>();
            ForcedButton fb = go.AddComponent<ForcedButton>();
            fb.CallbackObject = go;
            fb.CallbackFunction = "tapped";
            LongButton lb = go.AddComponent<LongButton>();
            lb.icon = Square();
            lb.titleText = titleKey;
            lb.iconSR = Child(go, "icon").AddComponent<SpriteRenderer>();
            GameObject title = Child(go, "title");
            lb.title = title.AddComponent<Text>();
            title.AddComponent<LongButtonTitle>();
            title.AddComponent<Localize>();
            lb.back = Child(go, "back");
            Sprite(lb.back);
            lb.back.AddComponent<LongButtonBack>().parent = lb;
            Bling(lb.back, "LongButtonBackShow", "macro=LongButtonBackShow");
            Bling(lb.back, "LongButtonBackHide", "macro=LongButtonBackHide");
            return lb;
        }

        // A global button: back, icon (tapped through its collider), two tickers and a glow.
        public static GlobalButton GlobalButton(GameObject parent, string name, string title)
        {
            GameObject go = Child(parent, name);
            GlobalButton gb = go.AddComponent<GlobalButton>();
            gb.title = title;
            gb.PlayBling = gb.CallbackFunction = gb.CallbackMessage = "";
            gb.button = Child(go, "back");
            Sprite(gb.button);
            GlobalButtonBack back = gb.button.AddComponent<GlobalButtonBack>();
            back.globalbutton = gb;
            Bling(gb.button, "GlobalButtonAssemble", "macro=GlobalButtonAssemble");
            Bling(gb.button, "GlobalButtonDisassemble", "macro=GlobalButtonDisassemble");
            GameObject icon = Child(go, "icon");
            gb.icon = Sprite(icon);
            icon.AddComponent<BoxCollider>();
            icon.AddComponent<GlobalButtonIcon>().globalbutton = gb;
            Bling(icon, "GlobalIconAssemble", "macro=GlobalIconAssemble");
            Bling(icon, "GlobalIconHide", "macro=GlobalIconHide");
            back.icon = icon;
            gb.ticker = Ticker(go, "ticker");
            gb.ticker_ab = Ticker(go, "ticker_ab");
            gb.glowGO = Child(go, "glow");
            Sprite(gb.glowGO);
            return gb;
        }

        static GlobalTickerText Ticker(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Text>();
            return go.AddComponent<GlobalTickerText>();
        }

        // A main camera looking down +z from z = -10, orthographic, 5 units up from the centre.
        public static Camera MainCamera()
        {
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0f, 0f, -10f);
            Camera cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            return cam;
        }
    }
}
