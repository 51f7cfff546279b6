/*
 * Checks numeric and engine helpers: bounds containment and its shrink scale, orthographic camera
 * bounds, vector component setters, a per-frame value cache, a GZip encoder, a typed coroutine,
 * sound playback from Resources and a fixed-height screenshot. EngineLoop.NextFrame advances
 * frames for the cache and coroutine tests.
 */
using System.Collections;
using System.IO;
using System.IO.Compression;
using TalreLin.Numbers.Utils;
using TalreLin.Numbers.Utils.Save;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NumbersMathsTests
    {
        public NumbersMathsTests() => Host.Reset();

        /// <summary>
        /// A cube with the given edge length, centred on (center, center, center).
        /// </summary>
        static Bounds Box(float center, float size) => new Bounds(new Vector3(center, center, center), new Vector3(size, size, size));

        [Fact]
        public void BoundsHelpersCameraBoundsAndVectors()
        {
            float scale = 0;
            // The inner box spans -2 to 4 on each axis, inside -5 to 5, so it fits and the scale
            // is 1.
            Assert.True(Box(0, 10).BoundsContainsBounds(Box(1, 6), ref scale));
            Assert.Equal(1f, scale);

            var camera = Host.Add<Camera>("Camera");
            camera.aspect = 1.6f;
            camera.transform.position = new Vector3(1, 2, 3);
            var view = camera.OrthographicBounds();
            // Height 10 times the 1.6 aspect gives a width of 16, and the view is centred on the
            // camera's position.
            Assert.Equal(new Vector3(16, 10, 0), view.size);
            Assert.Equal(new Vector3(1, 2, 3), view.center);

            Assert.Equal(new Vector3(1, 2, 7), new Vector2(1, 2).SetZ(7));
            Assert.Equal(new Vector3(5, 2, 3), new Vector3(1, 2, 3).SetX(5));
            Assert.Equal(new Vector2(1, 9), new Vector2(1, 2).SetY(9));
        }

        [Theory]
        [InlineData(true, false, false, 2)]
        [InlineData(true, false, false, -2)]
        [InlineData(false, true, false, 2)]
        [InlineData(false, true, false, -2)]
        [InlineData(false, false, true, 2)]
        [InlineData(false, false, true, -2)]
        public void AFaceOutsideOnEitherSideLowersTheScaleByItsOvershoot(bool x, bool y, bool z, float shift)
        {
            float scale = 0;
            // Only the shifted axis has its flag set. An 8-wide box centred at 2 or -2 spans -2 to
            // 6 or -6 to 2, so one face sticks out 1 past the outer face at 5 or -5.
            var inner = new Bounds(new Vector3(x ? shift : 0, y ? shift : 0, z ? shift : 0), new Vector3(8, 8, 8));
            Assert.False(Box(0, 10).BoundsContainsBounds(inner, ref scale, x, y, z));
            // The expected 0.75 is 1 minus the overshoot of 1 over the inner half-size of 4, the
            // same for either side.
            Assert.Equal(0.75f, scale, 3);
        }

        [Fact]
        public void EveryFaceOutsideCountsAndTheSmallestScaleWins()
        {
            float scale = 0;
            var inner = new Bounds(new Vector3(2, 0, 0), new Vector3(8, 16, 8));
            Assert.False(Box(0, 10).BoundsContainsBounds(inner, ref scale));
            // The x face gives 1 - 1/4 = 0.75. The y faces, at 8 and -8 against 5 and -5, give 1 -
            // 3/8 = 0.625. The smaller value is expected.
            Assert.Equal(1f - 3f / 8f, scale, 3);
        }

        [Fact]
        public void PerFrameFuncCacheCallsOncePerFrame()
        {
            var calls = 0;
            var cache = new PerFrameFuncCache<int>(() => ++calls);
            // A second read in the same frame returns the cached value without calling the
            // function again; the next frame calls it once more.
            Assert.Equal(1, cache.Value);
            Assert.Equal(1, cache.Value);
            EngineLoop.NextFrame();
            Assert.Equal(2, cache.Value);
        }

        [Fact]
        public void GZipEncoderOutputGunzipsBackToTheText()
        {
            var encoded = new GZipEncoder().Encode("Level 1: 10 + 3 = 13 é");
            // Decoding with the framework's GZipStream and StreamReader's default UTF-8 shows that
            // the output is standard gzip of the UTF-8 text, é included.
            using var reader = new StreamReader(new GZipStream(new MemoryStream(encoded), CompressionMode.Decompress));
            Assert.Equal("Level 1: 10 + 3 = 13 é", reader.ReadToEnd());
        }

        static IEnumerator Countdown()
        {
            yield return null;
            // Only yields of the requested type count: null and the string are skipped, 42 is
            // captured and 43 comes too late to matter.
            yield return "not an int";
            yield return 42;
            yield return 43;
        }

        static IEnumerator Failing()
        {
            yield return null;
            throw new InvalidDataException("broken");
        }

        [Fact]
        public void CoroutineOfTCapturesTheFirstValueOfItsTypeOrItsError()
        {
            var host = Host.Add<Spinner>("Host");
            var counted = host.StartCoroutine<int>(Countdown());
            var failed = host.StartCoroutine<int>(Failing());
            // Before any frame has run, the value is still default(int).
            Assert.Equal(0, counted.Value);
            EngineLoop.NextFrame();
            EngineLoop.NextFrame();
            Assert.Equal(42, counted.Value);
            // The exception from the failed coroutine is rethrown when Value is read.
            Assert.Throws<InvalidDataException>(() => failed.Value);
        }

        [Fact]
        public void PlaySoundPlaysAResourcesClipOnTheCallersObject()
        {
            var clip = new AudioClip { name = "ding" };
            Resources.Add("Sounds/ding", clip);
            var host = Host.Add<Spinner>("Host");
            var source = host.PlaySound("Sounds/ding", 0.5f, true);
            // The source is added to the caller's own GameObject and set to the given volume and
            // looping.
            Assert.Same(host.gameObject, source.gameObject);
            Assert.Same(clip, source.clip);
            Assert.Equal(0.5f, source.volume);
            Assert.True(source.loop && source.isPlaying);
        }

        [Fact]
        public void ScreenShotIs512HighAndScreenAspectWide()
        {
            var shooter = Host.Add<CamScreenShooter>("Shooter");
            var camera = Host.Add<Camera>("Camera");
            camera.backgroundColor = new Color(0, 0, 1);
            Host.Set(shooter, "m_Cam", camera);
            // The render texture active beforehand is expected to be active again once the shot is
            // taken.
            var previous = RenderTexture.active = new RenderTexture(4, 4, 0);

            var shot = shooter.TakeScreenShot();
            Assert.Equal((910, 512), (shot.width, shot.height));
            // The top-right pixel, in the last row and column, carries the camera's background
            // colour.
            Assert.Equal(new Color(0, 0, 1), shot.GetPixel(909, 511));
            Assert.Same(shot, shooter.m_Txt);
            Assert.Same(previous, RenderTexture.active);
            // The camera's target texture is cleared again after rendering.
            Assert.Null(camera.targetTexture);
        }
    }
}
