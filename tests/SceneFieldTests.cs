/*
 * Checks that a SceneField converts to its name and to a bool, compares by value, clones, and
 * finds its scene once that scene is loaded.
 */
using TalreLin.SceneFieldUtility;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SceneFieldTests
    {
        [Fact]
        public void ConvertsComparesClonesAndFindsItsScene()
        {
            var field = new SceneField("Level1");
            string name = field;
            Assert.Equal("Level1", name);
            Assert.True(field);
            Assert.False(new SceneField(""));
            Assert.False((SceneField) null);
            // A null field converts to a null string rather than throwing.
            Assert.Null((string) (SceneField) null);

            var clone = (SceneField) field.Clone();
            Assert.True(clone == field);
            Assert.False(clone != field);
            Assert.True(field != new SceneField("Level2"));
            Assert.False(field == null);
            Assert.True((SceneField) null == null);

            // The field's Scene is invalid until LoadScene runs, and afterwards it resolves by
            // name.
            Assert.False(field.Scene.IsValid());
            SceneManager.LoadScene("Level1");
            Assert.Equal("Level1", field.Scene.name);
        }
    }
}
