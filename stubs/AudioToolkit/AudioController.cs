// Stand-in for ClockStone Audio Toolkit (AudioController: plays audio items by id, in categories; headless, it keeps what plays).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AudioController
{
    /// The audio library. There are no clips headless: an id the game names is an item on first use, in the
    /// "Music" category when first played as music, else in "SFX" (a host may add items and categories first).
    public static readonly Dictionary<string, AudioItem> Items = new Dictionary<string, AudioItem>();
    public static readonly Dictionary<string, AudioCategory> Categories = new Dictionary<string, AudioCategory>();
    /// Every sound now playing or paused.
    public static readonly List<AudioObject> Playing = new List<AudioObject>();
    public static float GlobalVolume = 1f;
    static GameObject root;

    static AudioController()
    {
        EngineLoop.OnUpdate += Advance;
        EngineLoop.OnReset += () => { Items.Clear(); Categories.Clear(); Playing.Clear(); GlobalVolume = 1f; root = null; };
    }

    public static AudioItem GetAudioItem(string audioID) { return Item(audioID, "SFX"); }

    public static bool IsPlaying(string audioID) { return Playing.Any(o => o.audioID == audioID && o.IsPlaying()); }

    public static AudioObject Play(string audioID) { return Start(Item(audioID, "SFX"), null, false); }
    public static AudioObject Play(string audioID, Transform parentObj) { return Start(Item(audioID, "SFX"), parentObj, false); }

    /// Stops the music track that plays (if any) and plays this one, looping.
    public static AudioObject PlayMusic(string audioID)
    {
        foreach (AudioObject o in Playing.Where(o => o.isMusic).ToArray()) o.Stop();
        return Start(Item(audioID, "Music"), null, true);
    }

    /// Stops every sound of this id; true if one was stopped.
    public static bool Stop(string audioID)
    {
        AudioObject[] found = Playing.Where(o => o.audioID == audioID).ToArray();
        foreach (AudioObject o in found) o.Stop();
        return found.Length > 0;
    }

    public static void SetCategoryVolume(string name, float volume) { Category(name).Volume = volume; }

    // Fades are not simulated: pausing and resuming take effect at once.
    public static void PauseAll(float fadeOut) { foreach (AudioObject o in Playing) o.paused = true; }
    public static void UnpauseAll(float fadeIn) { foreach (AudioObject o in Playing) o.paused = false; }

    static AudioCategory Category(string name)
    {
        if (!Categories.TryGetValue(name, out AudioCategory c)) Categories[name] = c = new AudioCategory { Name = name };
        return c;
    }

    static AudioItem Item(string audioID, string category)
    {
        if (!Items.TryGetValue(audioID, out AudioItem item)) Items[audioID] = item = new AudioItem { Name = audioID, category = Category(category) };
        return item;
    }

    static AudioObject Start(AudioItem item, Transform parent, bool music)
    {
        if (!root) { root = new GameObject("AudioController"); Object.DontDestroyOnLoad(root); }
        var go = new GameObject("AudioObject " + item.Name);
        go.transform.SetParent(root.transform, false);
        if (parent != null) go.transform.position = parent.position;
        var o = new AudioObject { audioID = item.Name, item = item, isMusic = music, primaryAudioSource = go.AddComponent<AudioSource>() };
        item.audioObject = o;
        Playing.Add(o);
        return o;
    }

    // Sounds play in game time; one ends after its item's length, sped up or slowed by its pitch.
    static void Advance()
    {
        foreach (AudioObject o in Playing.ToArray())
        {
            if (o.paused) continue;
            o.playedTime += Time.unscaledDeltaTime * Mathf.Abs(o.primaryAudioSource != null ? o.primaryAudioSource.pitch : 1f);
            if (!o.isMusic && !o.item.Loop && o.playedTime >= o.item.Length) o.Stop();
        }
    }

    internal static void Remove(AudioObject o)
    {
        Playing.Remove(o);
        if (o.primaryAudioSource) Object.Destroy(o.primaryAudioSource.gameObject);
    }
}

public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
}

public class AudioItem
{
    public string Name;
    public AudioCategory category;
    public float spatialBlend;
    /// Seconds a play lasts (no clip to measure headless); a looping item plays until stopped.
    public float Length = 1f;
    public bool Loop;
    /// The game's addition: the object of this item's latest play (none before the first).
    public AudioObject audioObject;
}

public class AudioObject
{
    public string audioID;
    public AudioSource primaryAudioSource;
    internal AudioItem item;
    internal bool isMusic, paused, stopped;
    internal float playedTime;

    ///

    public bool IsPlaying() { return !stopped && !paused; }

    public void Stop()
    {
        if (stopped) return;
        stopped = true;
        AudioController.Remove(this);
    }
}
