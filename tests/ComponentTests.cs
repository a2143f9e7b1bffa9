using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

public class ComponentTests
{
    const string Dlg = "Canvas/AlertDialog/PanelAlerDialog/", Note = "Canvas/Notify/PanelNotify";

    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        return Inspector.Child(name, parent, active);
    }

    [Fact]
    public void LoadingSpins()
    {
        using (Game g = new Game(false))
        {
            var l = LoadingController.Instance;
            Transform icon = l.iconLoading.transform;
            g.Do("click Canvas/PanelLogin/ButtonDevice");
            True(g.Active("Canvas/Loading/PanelLoading"));
            g.Until(() => g.Alert != null);
            False(g.Active("Canvas/Loading/PanelLoading"));
            float z = icon.eulerAngles.z;
            l.IsLoading = true;
            g.Frames(10);
            NotEqual(z, z = icon.eulerAngles.z);
            l.IsLoading = false;
            g.Frames(10);
            Equal(z, icon.eulerAngles.z);
            l.IsLoading = true;
            g.Frames(1000);
            False(l.PanelLoading.activeSelf);

            GameObject spin = Go("Spin", null, false);
            spin.AddComponent<LoadingIcon>().icon = spin;
            spin.SetActive(true);
            g.Frames(12);
            spin.SetActive(false);
            g.Frames(12);
            Equal(270f, spin.transform.eulerAngles.z, 1);

            LoadingController.Instance = null;
            Equal("Loading(Clone)", LoadingController.Instance.name);
            LoginManager login = LoginManager.instance;
            LoadingController.Instance.LoadScene("Login");
            g.Frames(2);
            NotSame(login, LoginManager.instance);
        }
    }

    [Fact]
    public void Dialogs()
    {
        using (Game g = new Game())
        {
            g.Login("Lan");
            var a = AlertDialog.Instance;
            int ok = 0, cancel = 0;
            a.ShowAlerDialog("Hỏi", () => ok++, () => cancel++);
            g.Do("click " + Dlg + "BtnCancel");
            a.ShowDisconect("Lỗi", "Mất", () => ok++);
            Equal("Lỗi", g.Text(Dlg + "TxtTitle"));
            False(g.Active(Dlg + "BtnCancel"));
            g.Do("click " + Dlg + "BtnOK");
            Equal((1, 1), (ok, cancel));
            Null(g.Alert);
            a.AlertNotEnoughMoney();
            Equal("Bạn không đủ tiền!!!", g.Alert);
            False(g.Active(Dlg + "BtnOK"));

            a.AlertCannotCreatePhom();
            GameObject up = Engine.FindPath("Canvas/AlertDialog/AlertGame(Clone)");
            Equal("Không thể tạo phỏm!!!", up.GetComponentInChildren<Text>().text);
            g.Frames(60);
            Equal(100f, up.transform.localPosition.y, 1);
            g.Frames(45);
            True(up == null);

            Toast.instance.ShowToast("Chào", 1);
            Equal("Chào", g.Text("Canvas/Toast/PanelToast/TxtContent"));
            g.Frames(55);
            False(g.Active("Canvas/Toast/PanelToast"));

            NotificationController.instance.ShowNotify("Tin", () => ok++);
            Equal("Tin", g.Text(Note + "/TxtContentNotify"));
            g.Do("click " + Note + "/BtnOK");
            Equal(2, ok);
            g.Frames(505);
            False(g.Active(Note));
        }
    }

    [Fact]
    public void MeshEffects()
    {
        using (Game g = new Game(false))
        {
            var text = Go("Label").AddComponent<Text>();
            var gr = text.gameObject.AddComponent<Gradient>();
            All(text.vertices, x => Equal(x.position.y > 0 ? 255 : 0, x.color.g));
            gr.GradientType = Gradient.Type.Horizontal;
            gr.Offset = 0.5f;
            All(text.vertices, x => Equal(x.position.x > 0 ? 127 : 0, x.color.g));
            gr.enabled = false;

            var o = text.gameObject.AddComponent<Outline8>();
            o.effectDistance = new Vector2(2, 2);
            var v = text.vertices;
            Equal(54, v.Count);
            Equal(new Vector3(-2, -2, 0), v[0].position - v[48].position);
            Equal(8, Enumerable.Range(0, 8).Select(i => v[6 * i].position - v[48].position).Distinct().Count());
            Equal((0, 255), (v[0].color.g, v[48].color.g));
            o.enabled = false;

            text.gameObject.AddComponent<CircleOutline>().effectDistance = new Vector2(4, 4);
            v = text.vertices;
            Equal(66, v.Count);
            Equal(2f, (v[0].position - v[60].position).magnitude, 3);
            Equal(new Vector3(4, 0, 0), v[24].position - v[60].position);
        }
    }

    [Fact]
    public void Effects()
    {
        using (Game g = new Game(false))
        {
            GameObject menu = Go("Menu");
            for (int i = 0; i < 4; i++)
            {
                Go("Item" + i, menu.transform);
            }
            menu.AddComponent<EffectScale>();
            Transform first = menu.transform.GetChild(0), last = menu.transform.GetChild(3);
            g.Frames(56);
            True(first.localScale.x > 0);
            Equal(Vector3.zero, last.localScale);
            g.Frames(50);
            Equal(Vector3.one, last.localScale);
            EffectScale.ZoomInOut(menu);
            Equal(Vector3.zero, menu.transform.localScale);
            g.Frames(51);
            Equal(Vector3.one, menu.transform.localScale);

            GameObject blink = Go("Blink", null, false);
            var img = blink.AddComponent<Image>();
            var two = blink.AddComponent<EffectTwoImage>();
            two.spr1 = Inspector.Blank("a");
            two.spr2 = Inspector.Blank("b");
            blink.SetActive(true);
            Same(two.spr1, img.sprite);
            g.Frames(16);
            Same(two.spr2, img.sprite);

            var page = (RectTransform)Go("Page").transform;
            var slide = new EffectChangePage();
            two.StartCoroutine(slide.FromRight(page));
            g.Frames(25);
            Equal(new Vector2(0.5f, 0.5f), page.pivot);
            two.StartCoroutine(slide.ToLeft(page));
            g.Frames(25);
            True(page == null);

            var s = new EffectSimple();
            var m = Go("Money").AddComponent<Text>();
            m.text = "1.000";
            s.EffectChangeValueMoney(true, m, 3000, two);
            g.Frames(10);
            InRange(long.Parse(m.text.Replace(".", "")), 1001, 3999);
            g.Frames(35);
            Equal("4.000", m.text);
            img.color = Color.red;
            two.StartCoroutine(s.EffectReduceAlpha(img));
            g.Frames(40);
            Equal(new Color(1, 1, 1, 0), img.color);
            GameObject shown = Go("Shown", null, false);
            two.StartCoroutine(s.ChangeEnableObject(shown));
            g.Frames(165);
            True(shown.activeSelf);
            g.Frames(240);
            False(shown.activeSelf);
        }
    }

    [Fact]
    public void EatFishPopUp()
    {
        using (Game g = new Game())
        {
            g.Login("Lan");
            g.Do("click Canvas/Home/ButtonJoin");
            g.Until(() => g.Active("Players/Player0/UI"));
            Vector3 seat = GameManager.instance.MyPlayer().transform.position;
            EffectManager.instance.PlayerEatFish(GameManager.instance.MyPlayer(), 12000, Vector2.zero);
            Transform pop = Engine.FindPath("Canvas/Effects/TextEatFish(Clone)").transform;
            Equal("12.000", pop.GetComponent<Text>().text);
            g.Frames(50);
            True(pop.localScale.x > 1.5f);
            g.Frames(12);
            True(Vector3.Distance(pop.position, seat) < seat.magnitude / 2);
            g.Frames(30);
            True(pop == null);
        }
    }

    [Fact]
    public void Particles()
    {
        using (Game g = new Game(false))
        {
            var w = Go("Wander").AddComponent<PPFXRandomPosition>();
            w.amplitude = w.turbulence = Vector2.one;
            w.xAxis = true;
            g.Frames(20);
            True(w.transform.position.x > 0);

            Rigidbody near = Go("Near").AddComponent<Rigidbody>(), far = Go("Far").AddComponent<Rigidbody>();
            near.transform.position = new Vector3(2, 0, 0);
            far.transform.position = new Vector3(6, 0, 0);
            near.AddExplosionForce(50, Vector3.zero, 5);
            far.AddExplosionForce(50, Vector3.zero, 5);
            Equal(0.4f, near.velocity.x, 4);
            Equal(Vector3.zero, far.velocity);

            GameObject tank = Go("Tank");
            tank.transform.eulerAngles = new Vector3(0, 90, 0);
            var p = Go("Trail", tank.transform).AddComponent<ParticleSystem>();
            tank.AddComponent<SWS.PathIndicator>();
            g.Frames(51);
            InRange(p.particleCount, 5, 6);
            Equal(Mathf.PI / 2, p.startRotation, 3);
        }
    }

    [Fact]
    public void RollNeedsCoins()
    {
        using (Game g = new Game(false))
        {
            GameObject w = Go("Wheel");
            Animation spin = w.AddComponent<Animation>();
            var r = w.AddComponent<Roll>();
            r.Roll_condition = Go("Condition", w.transform, false);
            r.panel_result = Go("Result", w.transform, false);
            Go("ButtonRoll", w.transform).AddComponent<Button>().onClick.AddPersistentListener(r, "onClickRoll");
            Go("OK", r.Roll_condition.transform).AddComponent<Button>().onClick.AddPersistentListener(r, "onClickConditionOK");
            g.Do("click Wheel/ButtonRoll");
            True(g.Active("Wheel/Condition"));
            Null(spin.lastPlayed);
            g.Do("click Wheel/Condition/OK");
            False(g.Active("Wheel/Condition"));
        }
    }

    [Fact]
    public void Sharing()
    {
        using (Game g = new Game(false))
        {
            string file = Application.persistentDataPath + "/MyImage.png";
            File.Delete(file);
            g.Do("click Canvas/PanelLogin/ButtonShare");
            Equal(0x89, File.ReadAllBytes(file)[0]);
            Contains("android.net.Uri.parse(\"file://" + file + "\")", AndroidJavaObject.calls);
            EndsWith("currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.calls.Last());
            FB.StandInAccount = "10001:Lan Anh";
            int posts = FB.Posts.Count;
            g.Do("click Canvas/PanelLogin/ButtonFacebook");
            g.Do("click Canvas/PanelLogin/ButtonShareFacebook");
            g.Until(() => g.Alert != null);
            FB.StandInAccount = null;
            Equal(posts + 1, FB.Posts.Count);
            var post = FB.Posts.Last();
            Equal(("me/photos", "image message"), (post.Query, string.Join(" ", post.Fields)));
        }
    }

    [Fact]
    public void Sound()
    {
        using (Game g = new Game())
        {
            var s = SoundManager.Instance;
            s.musicSource.Stop();
            g.Frames(1);
            True(s.musicSource.isPlaying);
            for (int i = 0; i < 4; i++)
            {
                s.PlayClick();
            }
            All(s.shortSources, s => True(s.isPlaying));
            Contains("audio sourd busy", Debug.logged);

            g.Login("Lan");
            g.Do("click Canvas/Setting/ToggleSound");
            g.Do("click Canvas/Setting/ToggleMusic");
            g.Frames(5);
            False(s.musicSource.isPlaying);
            s.shortSources.ForEach(s => s.Stop());
            s.PlayClick();
            False(s.shortSources[0].isPlaying);
            g.Do("click Canvas/Setting/ButtonLogout");
            g.Until(() => g.Active("Canvas/PanelLogin"));
            g.Frames(2);
            Same(s, Object.FindObjectsOfType<SoundManager>().Single());
        }
        using (Game g = new Game(false))
        {
            var s = SoundManager.Instance;
            False(s.OnSound || s.OnMusic || s.musicSource.isPlaying);
            s.OnSound = s.OnMusic = true;
        }
    }
}
