/*
 * Static helpers that set up the engine for each test. Reset gives a test a fresh random data
 * folder, a non-editor Linux player, empty records of opened URLs and quit requests, and a loaded
 * "Test" scene. Set and Get reach serialized fields through reflection, Add builds GameObjects,
 * and Dialogs wires a dialog manager with one prefab and one started provider per dialog kind. All
 * of this state is static and shared, so the assembly turns off parallel test runs. Until polls
 * for work that finishes on other threads.
 */
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Ralvania.Family.UserDialogSystem;
using UnityEngine;
using UnityEngine.UI;
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// What the tests do in the host's place: a fresh data folder and a desktop player.
    /// </summary>
    public static class Host
    {
        public static void Reset()
        {
            // A random name under the temp folder means nothing saved by an earlier test is
            // visible to the next one.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Application.isEditor = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.OpenedURLs.Clear();
            Application.QuitRequests = 0;
            SceneManager.LoadScene("Test");
        }

        /// <summary>Sets a serialized field as the inspector would, references to engine objects included.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            // GetField with NonPublic does not return private fields declared on base classes, so
            // the walk asks each type in the chain in turn, starting with the most derived.
            // Returning target lets calls nest as Set(Set(x, ...), ...).
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info == null) continue;
                info.SetValue(target, value);
                return target;
            }
            // Reached only when no type up to object declares the field, so a misspelled field
            // name fails the test loudly.
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Get(object target, string field)
        {
            // The same base-type walk as in Set, because a private field of a base class is
            // invisible from the derived type.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null) return info.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// The scene's dialog system: a manager, and for each dialog type a prefab whose Text and Button
        /// fields are children named after them, with its provider started.
        /// </summary>
        public static UserDialogManager Dialogs(params (Type dialog, Type provider)[] kinds)
        {
            var manager = Add<UserDialogManager>("Dialogs");
            Resources.Add("UI/Canvas", new GameObject("Canvas").AddComponent<Canvas>().gameObject);
            foreach (var (dialog, providerType) in kinds)
            {
                var prefab = new GameObject(dialog.Name).AddComponent(dialog);
                // DeclaredOnly, together with the walk down to MonoBehaviour, picks up the private
                // Text and Button fields at every level of the dialog's hierarchy. The dialog type
                // must derive from MonoBehaviour for the walk to end.
                for (var type = dialog; type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (field.FieldType == typeof(Text) || field.FieldType == typeof(Button))
                            field.SetValue(prefab, Add<Component>(field.Name, prefab.transform, field.FieldType));
                // The provider is pointed at this path and at "UI/Canvas" next, so both prefabs it
                // needs are registered before it starts.
                Resources.Add("UI/" + dialog.Name, prefab.gameObject);
                var provider = new GameObject(providerType.Name).AddComponent(providerType);
                Set(Set(provider, "userDialogPrefabResourcePath", "UI/" + dialog.Name), "canvasPrefabResourcePath", "UI/Canvas");
                // Start is sent only after both resource paths have been set.
                provider.SendMessage("Start");
            }
            return manager;
        }

        /// <summary>Presses a button of the dialog on screen.</summary>
        public static void Click<TDialog>(string button) where TDialog : Object =>
            ((Button) Get(Object.FindObjectOfType<TDialog>(), button)).onClick.Invoke();

        /// <summary>
        /// Here the field type is known only at run time, so the component type comes in as a Type
        /// and is cast back to T.
        /// </summary>
        static T Add<T>(string name, Transform parent, Type type) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return (T) go.AddComponent(type);
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            // A null parent leaves the object at the scene root.
            go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        /// <summary>Waits, five seconds at most, for what runs on other threads.</summary>
        public static async System.Threading.Tasks.Task Until(Func<bool> condition)
        {
            // The condition is checked before any delay, so a condition that is already true
            // returns at once. The counter adds the requested 20 ms per pass rather than measured
            // time, so the timeout is thrown after 251 delays.
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > 5000) throw new TimeoutException();
                await System.Threading.Tasks.Task.Delay(20);
            }
        }

        public static T Configure<T>(T target, string json)
        {
            // Single quotes become double quotes, so tests can write JSON in C# strings without
            // escaping; any apostrophe inside a value is turned as well. FromJsonOverwrite leaves
            // fields that are missing from the JSON as they were.
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), target);
            return target;
        }
    }
}
