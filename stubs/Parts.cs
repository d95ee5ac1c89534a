// Stand-in for the engine (not the engine itself): time, input, the application, JSON, the
// animator, sprites and sound, reduced to what src/ calls. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        // One frame is 0.02 s of game time.
        public static float deltaTime => 0.02f * timeScale;
    }

    public enum KeyCode { A, B, D, E, F, G, L, Q, R, T, W, Escape, LeftArrow, RightArrow }

    public static class Input
    {
        private static bool Held(KeyCode key) => Engine.held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Held(key) && !Engine.heldBefore.Contains(key);

        // Only the "Horizontal" axis exists: A, D and the arrows.
        public static bool GetButton(string buttonName) =>
            Held(KeyCode.A) || Held(KeyCode.D) || Held(KeyCode.LeftArrow) || Held(KeyCode.RightArrow);

        public static float GetAxis(string axisName) =>
            (Held(KeyCode.D) || Held(KeyCode.RightArrow) ? 1 : 0) - (Held(KeyCode.A) || Held(KeyCode.LeftArrow) ? 1 : 0);
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

        public static void Quit() => Engine.quitting = true;
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
    }

    // Keeps the parameters; the host gives it the events that the animation clips would send.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly List<(string parameter, int? value, float delay, string method)> events =
            new List<(string, int?, float, string)>();

        public int GetInteger(string name) => integers.GetValueOrDefault(name);

        public void SetInteger(string name, int value)
        {
            bool becomes = GetInteger(name) != value;
            integers[name] = value;
            if (becomes) Play(name, value);
        }

        public void SetTrigger(string name) => Play(name, null);

        // When the parameter becomes the value, the method is called delay seconds later.
        public Animator OnState(string parameter, int value, float delay, string method)
        {
            events.Add((parameter, value, delay, method));
            return this;
        }

        // Delay seconds after the trigger, the method is called.
        public Animator OnTrigger(string trigger, float delay, string method)
        {
            events.Add((trigger, null, delay, method));
            return this;
        }

        private void Play(string name, int? value)
        {
            foreach (var e in events.Where(e => e.parameter == name && e.value == value))
                Engine.After(e.delay, gameObject, () => Engine.Send(gameObject, e.method));
        }

        internal override string Show() => string.Join(" ", integers.Select(p => $"{p.Key} {p.Value}"));
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
        public Color color = new Color(1, 1, 1);

        internal override string Show() =>
            FormattableString.Invariant($"sprite{(flipX ? " flipped" : "")}{(color.g < 1 ? $" red ({color.r}, {color.g}, {color.b})" : "")}{(enabled ? "" : " hidden")}");
    }

    // The speaker's stand-in prints a line naming its object.
    public class AudioSource : Behaviour
    {
        public void Play() => Console.WriteLine($"(sound: {gameObject.name})");
    }
}
