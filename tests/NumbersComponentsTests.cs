/*
 * Drives small UI and effect components by sending their engine messages through SendMessage, then
 * checks the GameObjects, materials and text they change. Each test starts from Host.Reset, and
 * private serialized references are filled with Host.Set as the inspector would fill them.
 */
using System;
using System.Collections.Generic;
using TalreLin.Numbers.Utils;
using TalreLin.Numbers.Utils.UnityUI;
using TalreLin.Numbers.Utils.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class NumbersComponentsTests
    {
        public NumbersComponentsTests() => Host.Reset();

        [Fact]
        public void SpinnerShowsItsPartsCallsBackAndTurns()
        {
            var spinner = Host.Add<Spinner>("Spinner");
            var (background, wheel) = (new GameObject("Background"), new GameObject("Wheel"));
            // The background and wheel are private serialized references, so they are set by
            // reflection. Active(true) and Active(false) then switch both objects.
            Host.Set(Host.Set(spinner, "m_BackGround", background), "m_Spinner", wheel);
            var calls = new List<string>();
            spinner.m_CallBackStart = new UnityEvent();
            spinner.m_CallBackStart.AddListener(() => calls.Add("start"));
            spinner.m_CallBackEnd = new UnityEvent();
            spinner.m_CallBackEnd.AddListener(() => calls.Add("end"));

            spinner.Active(true);
            Assert.True(background.activeSelf && wheel.activeSelf);
            spinner.Active(false);
            Assert.False(background.activeSelf || wheel.activeSelf);
            // The start callback fires when the spinner is shown and the end callback when it is
            // hidden, in that order.
            Assert.Equal(new[] { "start", "end" }, calls);

            spinner.SendMessage("FixedUpdate");
            spinner.SendMessage("FixedUpdate");
            // Two fixed steps are expected to leave the wheel at 60 degrees about z, compared to
            // two decimals.
            Assert.Equal(60f, wheel.transform.rotation.eulerAngles.z, 2);
        }

        [Fact]
        public void ShaderColorUpdaterTintsItsOwnCopiesOfTheKnownShaders()
        {
            var updater = Host.Add<ShaderColorUpdater>("Tint");
            // Alpha 0.5 on the shared material checks that tinting keeps the original alpha and
            // writes only to a copy.
            var shared = new Material(Shader.Find("Sprites/Default")) { color = new Color(1, 1, 1, 0.5f) };
            var sprite = Host.Add<Renderer>("Sprite");
            var other = Host.Add<Renderer>("Other");
            sprite.sharedMaterial = shared;
            other.sharedMaterial = new Material(Shader.Find("Standard"));
            // The null entry checks that a missing renderer in the list is passed over without an
            // exception. The Standard material checks that a shader outside the handled set is
            // left alone.
            updater.m_TargetToChange = new List<Renderer> { sprite, null, other };
            updater.m_Color = new Color(0, 1, 0);

            updater.SendMessage("Start");
            updater.OnManualUpdate();
            Assert.NotSame(shared, sprite.sharedMaterial);
            Assert.Equal(new Color(0, 1, 0, 0.5f), sprite.sharedMaterial.color);
            Assert.Equal(new Color(1, 1, 1, 0.5f), shared.color);
            // default(Color) is transparent black (0, 0, 0, 0), the colour the untouched material
            // is expected to keep.
            Assert.Equal(default, other.sharedMaterial.color);
        }

        [Fact]
        public void ParticleEmissionPermaLevelAndTimedAutodestroy()
        {
            var scale = Host.Add<ParticleEmissionScale>("Sparks");
            scale.m_PSystem = scale.gameObject.AddComponent<ParticleSystem>();
            scale.transform.localScale = new Vector3(2, 3, 5);
            scale.SendMessage("Start");
            // 60 is the rate the component is expected to derive at Start from the local scale (2,
            // 3, 5).
            Assert.Equal(60f, scale.m_PSystem.emissionRate);

            var perma = Host.Add<PermaLevel>("Level root");
            perma.SendMessage("Start");
            var timed = Host.Add<TimedAutodestroy>("Bubble");
            timed.m_Duration = 0.5f;
            timed.audioClipToUnload = new AudioClip();
            timed.SendMessage("Start");
            // Before the duration has passed, an Update leaves the object alive. A Unity object
            // converts to false only once it is destroyed.
            timed.SendMessage("Update");
            Assert.True(timed);
            // Advancing 0.6 seconds passes the 0.5 second duration, so the next Update destroys
            // the object and unloads the clip.
            EngineLoop.NextFrame(0.6f);
            timed.SendMessage("Update");
            Assert.False(timed);
            Assert.Equal(AudioDataLoadState.Unloaded, timed.audioClipToUnload.loadState);

            // Loading another scene destroys ordinary objects such as scale, while the PermaLevel
            // object survives under the name "PermaLevel".
            SceneManager.LoadScene("Next");
            Assert.Equal("PermaLevel", perma.name);
            Assert.True(perma);
            Assert.False(scale);
        }

        [Fact]
        public void MultiToogleTextSliderEmailAndTime()
        {
            var multi = Host.Add<MultiToogle>("Multi");
            var master = Host.Add<Toggle>("Master");
            var options = new List<Toggle> { Host.Add<Toggle>("A"), Host.Add<Toggle>("B") };
            Host.Set(Host.Set(multi, "m_Toogle", master), "m_LToogle", options);
            options[1].isOn = true;
            master.isOn = true;
            multi.Refresh();
            // Switching the master toggle on clears every option; switching it off turns the first
            // option back on.
            Assert.False(options[0].isOn || options[1].isOn);
            master.isOn = false;
            multi.Refresh();
            Assert.True(options[0].isOn);

            var slider = Host.Add<UITextSlider>("Volume");
            var text = Host.Add<Text>("Label");
            Host.Set(Host.Set(Host.Set(slider, "m_Slider", Host.Add<Slider>("Slider")), "m_Text", text), "m_Sufix", " pts");
            slider.Refresh();
            // A fresh slider's value is 0, so the label is that number followed by the suffix.
            Assert.Equal("0 pts", text.text);

            Assert.True(new RegexUtilities().IsValidEmail("a@b.c"));
            // An address with no dot after the @ is rejected.
            Assert.False(new RegexUtilities().IsValidEmail("a@b"));
            // NowInSeconds is read before DateTime.Now, so it trails by one second when a second
            // boundary falls between the two calls, hence the range -1 to 0.
            Assert.InRange(new DefaultTimeService().NowInSeconds() - DateTime.Now.Ticks / TimeSpan.TicksPerSecond, -1, 0);
        }
    }
}
