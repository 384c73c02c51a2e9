/*
 * Drives a loaded test level through scripted steps and checks UI and presentation behaviour: the
 * skill button's cooldown, a perfect parry's floating text, parallax and billboard tracking of the
 * camera, the fog's persistent texture, the lamp's light cookie and the time keys. Each test
 * starts with TestLevel.Load, then alternates TestLevel.Do commands (waits, clicks, key presses,
 * input actions) with assertions on scene objects exposed by Level. Log checks read TestLevel.Log
 * as one string, so occurrence counts use Split and subtract one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

public class UiTests
{
    [Fact]
    public void SkillButtonCoolsDownAndRefusesASecondUseMeanwhile()
    {
        TestLevel.Load();
        var s = Level.SkillButton;
        // The click lands at 0.1 s and two seconds pass, so the readings below are taken two
        // seconds into the cooldown.
        TestLevel.Do("wait 0.1", "click SkillButton", "wait 2");
        Assert.False(s.skillButton.interactable);
        Assert.True(s.cooldownMask.gameObject.activeSelf);
        Assert.True(s.cooldownText.gameObject.activeSelf);
        Assert.Equal("3.0", s.cooldownText.text);
        // Text 3.0 with fill 0.6 fits a five-second cooldown drawn as remaining over total: 3 / 5
        // = 0.6.
        Assert.Equal(0.6f, s.cooldownMask.fillAmount, 2);
        TestLevel.Do("click SkillButton"); // 冷却中按钮不可交互，点击无效
        Assert.DoesNotContain("技能还在冷却中！", TestLevel.Log.ToString());
        // 3.1 more seconds takes the elapsed cooldown past five, so the button must be usable
        // again.
        TestLevel.Do("wait 3.1");
        Assert.True(s.skillButton.interactable);
        Assert.False(s.cooldownMask.gameObject.activeSelf);
        Assert.False(s.cooldownText.gameObject.activeSelf);
        TestLevel.Do("click SkillButton");
        Assert.True(s.cooldownMask.gameObject.activeSelf);
        // Split yields one more piece than there are matches, so minus one counts the uses:
        // exactly two, the blocked click added none.
        Assert.Equal(2, TestLevel.Log.ToString().Split("使用了技能！").Length - 1);
    }

    [Fact]
    public void PerfectTextOfAParryRisesFadesAndGoes()
    {
        TestLevel.Load();
        Level.ProcessManager.UnlockColor(SlimeColor.Yellow);
        Level.Player.transform.position = Level.ColorSourceSpot(SlimeColor.Yellow);
        TestLevel.Do("wait 0.1", "Using", "Using 0", "wait 0.6");
        Level.Player.transform.position = new Vector3(82.6f, 0.5f, 0); // 沙包的攻击判定在 83–84，出拳时显示
        // A Split length of 3 means the log line has appeared twice; the parry is timed just after
        // that second punch starts.
        TestLevel.Until(() => TestLevel.Log.ToString().Split("沙包：已触发攻击动画").Length == 3);
        TestLevel.Do("wait 0.06", "Fire", "wait 0.2"); // 对准出拳：完美弹反
        var text = Object.FindObjectsOfType<FloatingTextEffect>().Single();
        var tmp = text.GetComponent<TMPro.TextMeshPro>();
        float y = text.transform.position.y;
        TestLevel.Do("wait 0.6");
        // After 0.6 s the text has risen over 0.3 units and is still fully opaque, so fading
        // begins later.
        Assert.True(text.transform.position.y > y + 0.3f);
        Assert.Equal(1f, tmp.color.a);
        TestLevel.Do("wait 0.8");
        Assert.InRange(tmp.color.a, 0.01f, 0.99f);
        TestLevel.Do("wait 1");
        // Unity's overloaded == reports a destroyed object as null, so the text is gone about 2.4
        // s after the parry.
        Assert.True(text == null);
    }

    [Fact]
    public void BackgroundFollowsCameraByFactorAndBillboardTakesItsYRotation()
    {
        TestLevel.Load();
        TestLevel.Do("wait 0.1");
        var bg = Level.Parallax.transform.position;
        Level.MainCamera.transform.position += new Vector3(4, 2, 0);
        Level.MainCamera.transform.rotation = Quaternion.Euler(10, 30, 0);
        TestLevel.Do("wait 0.02");
        // The camera moved (4, 2) and the background moved 2 on x and nothing on y: half the
        // camera's motion, on x only.
        Assert.Equal(bg + new Vector3(2, 0, 0), Level.Parallax.transform.position);
        // Only the camera's 30-degree yaw is copied; its 10-degree pitch is dropped.
        Assert.Equal(30f, Level.Billboard.transform.eulerAngles.y, 3);
        Assert.Equal(0f, Level.Billboard.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void FogRendersEachFrameIntoPersistentTextureOrTurnsOffWithoutSetup()
    {
        TestLevel.Load();
        var cam = Level.Fog.fogCamera;
        var persistent = cam.targetTexture;
        TestLevel.Do("wait 0.02");
        // The fog camera stays disabled, so it renders only when driven by the fog component.
        Assert.False(cam.enabled);
        Assert.All(persistent.pixels, p => Assert.Equal(Color.black, p));
        // Changing the clear colour shows each frame is drawn into the same texture object
        // captured before the first frame.
        cam.backgroundColor = Color.red;
        TestLevel.Do("wait 0.02");
        Assert.All(persistent.pixels, p => Assert.Equal(Color.red, p));
        persistent.pixels[0] = Color.white; // 之前揭示过的地方不再被盖掉
        TestLevel.Do("wait 0.02");
        Assert.Equal(Color.white, persistent.pixels[0]);

        TestLevel.Load();
        Level.Fog.fogCamera = null;
        TestLevel.Do("wait 0.04");
        Assert.False(Level.Fog.enabled);
        Assert.Contains("FogPersistence: 请在Inspector中设置Revealer和Fog Camera!", TestLevel.Log.ToString());
    }

    [Fact]
    public void LightCookieFollowsTheSprite()
    {
        TestLevel.Load();
        var sr = Level.Lamp.GetComponent<SpriteRenderer>();
        TestLevel.Do("wait 0.02");
        // A fresh sprite instance lets Assert.Same prove the light picks up that exact object.
        sr.sprite = new Sprite { name = "LampLit" };
        TestLevel.Do("wait 0.02");
        Assert.Same(sr.sprite, Level.Lamp.GetComponent<Light2D>().lightCookieSprite);
    }

    [Fact]
    public void TimeKeysSlowStopAndRestoreTime()
    {
        TestLevel.Load();
        TestLevel.Do("key M");
        float t = Time.time;
        TestLevel.Do("wait 1");
        // M slows time: the same one-second wait now advances Time.time by only 0.1.
        Assert.Equal(t + 0.1f, Time.time, 3);
        TestLevel.Do("key Alpha0");
        t = Time.time;
        TestLevel.Do("wait 1");
        // Alpha0 freezes time entirely; Z then restores normal scale at once, without any wait.
        Assert.Equal(t, Time.time);
        TestLevel.Do("key Z");
        Assert.Equal(1f, Time.timeScale);
    }
}
