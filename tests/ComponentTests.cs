/*
 * Exercises client components one behaviour at a time: loading, dialogs, UI mesh effects,
 * animations, particles, sharing and sound. Each test starts a Game (some never log in), calls a
 * controller or clicks a path, runs a set number of frames or waits with Until, and then asserts
 * on the scene. Timings are given as frame counts, so changing an effect's duration or speed moves
 * these numbers. Some checks instead read records kept by the engine and platform classes:
 * Debug.logged, AndroidJavaObject.calls and FB.Posts.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using FishServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

public class ComponentTests
{
    const string Dlg = "Canvas/AlertDialog/PanelAlerDialog/", Note = "Canvas/Notify/PanelNotify";

    /// <summary>
    /// Each opening must end 110° below the last: 250 after the first and 140 after the second,
    /// within 1°, so turning resumes from where it stopped. The angle must then hold while loading
    /// is off. The panel must be hidden after 1000 frames although IsLoading stays true. Clearing
    /// Instance must make the getter build a fresh "Loading(Clone)".
    /// </summary>
    [Fact]
    public void LoadingSpins()
    {
        using (Game g = new Game(false))
        {
            var l = LoadingController.Instance;
            Transform icon = l.iconLoading.transform;
            // The controller's first 20° step, then the icon's own turn alone: -45° every 0.1 s, one repeat
            // however often the panel opens.
            for (int i = 1; i <= 2; i++)
            {
                l.IsLoading = true;
                l.StopAllCoroutines();
                g.Frames(12);
                Equal(360 - 110f * i, icon.eulerAngles.z, 1);
                l.IsLoading = false;
            }
            l.IsLoading = true;
            g.Frames(10);
            float z = icon.eulerAngles.z;
            l.IsLoading = false;
            g.Frames(10);
            Equal(z, icon.eulerAngles.z);
            l.IsLoading = true;
            g.Frames(1000);
            False(l.PanelLoading.activeSelf);

            LoadingController.Instance = null;
            Equal("Loading(Clone)", LoadingController.Instance.name);
        }
    }

    /// <summary>
    /// Cancel on the question dialog and OK on the disconnect dialog must each run once, giving (1,
    /// 1), and ShowDisconect hides the cancel button. The AlertGame popup must rise to y ≈ 100
    /// within 60 frames and be destroyed 45 frames later, and up == null holds for a destroyed
    /// object. The toast hides within 55 frames. The notification hides within 505 frames after its
    /// OK callback brings ok to 2.
    /// </summary>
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

    /// <summary>
    /// Reading vertices rebuilds the mesh through the enabled effects, so each setting change shows
    /// on the next read. The base quad gives six stream vertices. Each shadow copy adds six more
    /// placed ahead of the original, so Outline8 gives 54 = 6 * 9 with the original at 48, and
    /// CircleOutline gives 66 = 6 * 11 with it at 60.
    /// </summary>
    [Fact]
    public void MeshEffects()
    {
        using (Game g = new Game())
        {
            g.Login("Lan");
            var home = HomeController.instance;
            var text = home.textNameUser;
            // The quad is centred on its pivot, so y > 0 picks the top edge. The default gradient
            // must make those vertices fully green and the bottom ones 0. Horizontal with offset
            // 0.5 gives 127 on the right and 0 on the left.
            All(text.vertices, x => Equal(x.position.y > 0 ? 255 : 0, x.color.g));
            var gr = text.GetComponent<Gradient>();
            gr.GradientType = Gradient.Type.Horizontal;
            gr.Offset = 0.5f;
            All(text.vertices, x => Equal(x.position.x > 0 ? 127 : 0, x.color.g));

            home.textMoneyUser.GetComponent<Outline8>().effectDistance = new Vector2(2, 2);
            var v = home.textMoneyUser.vertices;
            Equal(54, v.Count);
            Equal(new Vector3(-2, -2, 0), v[0].position - v[48].position);
            // The eight copies must sit at eight different offsets, the first at (-2, -2), and
            // have green 0 against 255 on the original.
            Equal(8, Enumerable.Range(0, 8).Select(i => v[6 * i].position - v[48].position).Distinct().Count());
            Equal((0, 255), (v[0].color.g, v[48].color.g));

            home.textIDUser.GetComponent<CircleOutline>().effectDistance = new Vector2(4, 4);
            v = home.textIDUser.vertices;
            Equal(66, v.Count);
            // The first copy must lie 2 units away, half the set distance, while copy 4 (index 24)
            // lies at the full (4, 0).
            Equal(2f, (v[0].position - v[60].position).magnitude, 3);
            Equal(new Vector3(4, 0, 0), v[24].position - v[60].position);
        }
    }

    /// <summary>
    /// The shop button must show spr1 right after reactivation and spr2 16 frames later. Reward
    /// items scale in one after another, so after 56 frames the first has grown while the last is
    /// still zero. Counting the money up by 3000 must show a value strictly between 5000 and 8000
    /// after 10 frames, and "8.000" after 45.
    /// </summary>
    [Fact]
    public void Effects()
    {
        using (Game g = new Game())
        {
            g.Login("Lan");
            GameObject button = Engine.FindPath("Canvas/Home/ButtonShop");
            var img = button.GetComponent<Image>();
            var two = button.GetComponent<EffectTwoImage>();
            button.SetActive(false);
            button.SetActive(true);
            Same(two.spr1, img.sprite);
            g.Frames(16);
            Same(two.spr2, img.sprite);

            g.Do("click Canvas/Home/ButtonShop");
            Transform shop = Engine.FindPath("Canvas/Reward/PanelReward").transform;
            Transform first = shop.GetChild(0), last = shop.GetChild(shop.childCount - 1);
            g.Frames(56);
            True(first.localScale.x > 0);
            Equal(Vector3.zero, last.localScale);
            g.Frames(50);
            Equal(Vector3.one, last.localScale);
            EffectScale.ZoomInOut(shop.gameObject);
            Equal(Vector3.zero, shop.localScale);
            g.Frames(51);
            Equal(Vector3.one, shop.localScale);

            var page = (RectTransform)new GameObject("Page").transform;
            var slide = new EffectChangePage();
            two.StartCoroutine(slide.FromRight(page));
            g.Frames(25);
            Equal(new Vector2(0.5f, 0.5f), page.pivot);
            two.StartCoroutine(slide.ToLeft(page));
            g.Frames(25);
            // After ToLeft runs its frames, the page object must be destroyed.
            True(page == null);

            var s = new EffectSimple();
            var m = HomeController.instance.textMoneyUser;
            s.EffectChangeValueMoney(true, m, 3000, two);
            g.Frames(10);
            InRange(long.Parse(m.text.Replace(".", "")), 5001, 7999);
            g.Frames(35);
            Equal("8.000", m.text);
            img.color = Color.red;
            two.StartCoroutine(s.EffectReduceAlpha(img));
            g.Frames(40);
            // The fade must end fully transparent white, although the colour was red before it
            // started.
            Equal(new Color(1, 1, 1, 0), img.color);
            GameObject shown = new GameObject("Shown");
            shown.SetActive(false);
            two.StartCoroutine(s.ChangeEnableObject(shown));
            g.Frames(165);
            True(shown.activeSelf);
            g.Frames(240);
            False(shown.activeSelf);
        }
    }

    /// <summary>
    /// Joins a room and waits for the first fish. Over 50 frames its trail must emit 4 to 6
    /// particles, with a start rotation equal to the fish's y angle in radians, and the Bubbles
    /// object must move.
    /// </summary>
    [Fact]
    public void Particles()
    {
        using (Game g = new Game(settings: new ServerSettings { FishInterval = 1, BossInterval = 0 }))
        {
            g.Login("Lan");
            g.Do("click Canvas/Home/ButtonJoin");
            g.Until(() => GameManager.instance != null && GameManager.instance.listFish.Count > 0);
            Fish fish = GameManager.instance.listFish[0];
            ParticleSystem trail = fish.GetComponentInChildren<ParticleSystem>();
            Transform bubbles = Engine.FindPath("Bubbles").transform;
            Vector3 at = bubbles.position;
            int count = trail.particleCount;
            g.Frames(50);
            InRange(trail.particleCount - count, 4, 6);
            Equal(fish.transform.eulerAngles.y * Mathf.Deg2Rad, trail.startRotation, 3);
            NotEqual(at, bubbles.position);

            Rigidbody near = new GameObject("Near").AddComponent<Rigidbody>(), far = new GameObject("Far").AddComponent<Rigidbody>();
            near.transform.position = new Vector3(2, 0, 0);
            far.transform.position = new Vector3(6, 0, 0);
            near.AddExplosionForce(50, Vector3.zero, 5);
            far.AddExplosionForce(50, Vector3.zero, 5);
            // Both bodies get the same explosion at the origin with radius 5. The one 2 units away
            // must get 0.4 on x, and the one at 6, outside the radius, must get nothing.
            Equal(0.4f, near.velocity.x, 4);
            Equal(Vector3.zero, far.velocity);
        }
    }

    /// <summary>
    /// A roll right after login must show the condition panel instead of playing the roll
    /// animation, and the panel's OK button must close it.
    /// </summary>
    [Fact]
    public void RollNeedsCoins()
    {
        using (Game g = new Game())
        {
            g.Login("Lan");
            g.Do("click Canvas/Home/ButtonRoll");
            g.Do("click Canvas/Roll/ButtonRoll");
            True(g.Active("Canvas/Roll/Condition"));
            Null(Engine.FindPath("Canvas/Roll").GetComponent<Animation>().lastPlayed);
            g.Do("click Canvas/Roll/Condition/ButtonOK");
            False(g.Active("Canvas/Roll/Condition"));
        }
    }

    // The screenshot is read at the end of a drawn frame and handed on as a FileProvider address, not a file:// one.
    internal static void Shared(string file)
    {
        DoesNotContain(Debug.logged, l => l.Contains("ReadPixels"));
        Contains("new java.io.File(\"" + file + "\")", AndroidJavaObject.calls);
        Contains(AndroidJavaObject.calls, c => c.StartsWith("androidx.core.content.FileProvider.getUriForFile(") && c.EndsWith("\"com.example.fishgame.fileprovider\", java.io.File)"));
        Contains("android.content.Intent.addFlags(0)", AndroidJavaObject.calls);
        DoesNotContain(AndroidJavaObject.calls, c => c.Contains("file://"));
        Contains("android.content.Intent.setType(\"image/png\")", AndroidJavaObject.calls);
        // Starting the activity must be the very last platform call, after the intent is fully
        // built.
        EndsWith("currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.calls.Last());
    }

    /// <summary>
    /// 0x89 is the first byte of the PNG signature, so one frame after the click a PNG file must
    /// exist at the path. The Facebook share, after logging in with an account, must add exactly
    /// one post to me/photos with the fields image and message.
    /// </summary>
    [Fact]
    public void Sharing()
    {
        using (Game g = new Game(false))
        {
            string file = Application.persistentDataPath + "/MyImage.png";
            File.Delete(file);
            g.Do("click Canvas/PanelLogin/ButtonShare");
            g.Frames(1);
            Equal(0x89, File.ReadAllBytes(file)[0]);
            Shared(file);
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

    /// <summary>
    /// The music must restart one frame after being stopped. Four clicks must leave every short
    /// source playing and log the busy message. With sound and music off, the music must stop
    /// within 5 frames and a click must play nothing. After Login is loaded again, exactly one
    /// SoundManager must exist, and it must be the same instance.
    /// </summary>
    [Fact]
    public void Sound()
    {
        using (Game g = new Game(false))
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

            s.OnSound = s.OnMusic = false;
            g.Frames(5);
            False(s.musicSource.isPlaying);
            s.shortSources.ForEach(s => s.Stop());
            s.PlayClick();
            False(s.shortSources[0].isPlaying);
            s.OnSound = s.OnMusic = true;
            LoadingController.Instance.LoadScene("Login");
            g.Frames(2);
            Same(s, Object.FindObjectsOfType<SoundManager>().Single());
        }
    }
}
