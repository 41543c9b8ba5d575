using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh launch: the static state of the game, the example and the
/// stand-ins is set back as a new process has it, and the example's scenes are registered.
/// </summary>
public abstract class Play
{
    static Dictionary<FieldInfo, object> initial;

    protected Play()
    {
        if (initial == null) {
            initial = new Dictionary<FieldInfo, object>();
            foreach (Assembly a in new[] { typeof(GameManager).Assembly, typeof(Host).Assembly, typeof(Scenes).Assembly }) {
                foreach (Type t in a.GetTypes()) {
                    if (t.IsGenericTypeDefinition) {
                        continue;
                    }
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (!f.IsLiteral && !f.IsInitOnly) {
                            initial[f] = f.GetValue(null);
                        }
                    }
                }
            }
        }
        // Values come back as they were; collections and other objects come back new and empty.
        foreach (var (f, v) in initial) {
            f.SetValue(null, v == null || v is string || v.GetType().IsValueType ? v
                : v is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length)
                : Activator.CreateInstance(v.GetType(), true));
        }
        Scenes.Register();
        UnityEngine.Random.InitState(1);
    }

    protected static GameManager GM => Host.FindObjectOfType<GameManager>();
    protected static PlayerMovement PM => Host.FindObjectOfType<PlayerMovement>();
    protected static Vector3 PlayerPos => PM.transform.position;

    protected static void Load(int scene)
    {
        Host.LoadScene(scene);
        Host.Frame();
    }

    protected static void SkipTutorial()
    {
        for (int i = 0; i < 4; i++) {
            PlayerPrefManager.SetTutorialActive(false, i);
        }
    }

    /// <summary>The game scene, Play tapped, through the countdown.</summary>
    protected static void StartRun(bool tutorial = false)
    {
        if (!tutorial) {
            SkipTutorial();
        }
        Load(1);
        GM.onPlayButton();
        RunUntil(() => !GameManager.WaitForIt);
    }

    /// <summary>Runs frames until done; false when seconds ran out first.</summary>
    protected static bool RunUntil(Func<bool> done, float seconds = 60f, Action eachFrame = null)
    {
        for (int frame = 0; frame < seconds / Host.FrameTime; frame++) {
            if (done()) {
                return true;
            }
            eachFrame?.Invoke();
            Host.Frame();
        }
        return done();
    }

    protected static void Hold(float x, float y = 400f) =>
        Input.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Stationary });

    /// <summary>One finger through these screen x positions, a frame each, then lifted.</summary>
    protected static void Swipe(params float[] xs)
    {
        foreach (float x in xs) {
            Input.SetTouches(new Touch { position = new Vector2(x, 400f), phase = TouchPhase.Moved });
            Host.Frame();
        }
        Input.SetTouches(new Touch { position = new Vector2(xs[xs.Length - 1], 400f), phase = TouchPhase.Ended });
        Host.Frame();
        Input.SetTouches();
    }

    /// <summary>A pooled pickup of this tag moved into the player's path.</summary>
    protected static void PlacePickup(string tag, float ahead = 30f)
    {
        foreach (Component c in Host.FindObjectsOfType<BoxCollider>()) {
            if (c.tag == tag) {
                c.transform.position = PlayerPos + new Vector3(ahead, 0f, 0f);
                return;
            }
        }
    }

    /// <summary>Drives onto the next bridge, then steers into the oncoming bikes' lane until one is reached.</summary>
    protected static bool RideIntoBike(float seconds = 60f)
    {
        RunUntil(() => GM.playerOnBridge, seconds);
        return RunUntil(() => Host.FindObjectsOfType<BikeZigZag>().Exists(b => b.GetComponent<BoxCollider>().bounds.Intersects(PM.GetComponent<BoxCollider>().bounds)),
            10f, () => Program.SteerIntoBike(GM, PM));
    }

    protected static int Gold() => StoreInventory.GetItemBalance(StoreInfo.Currencies[0].ItemId);
    protected static int Gems() => StoreInventory.GetItemBalance(StoreInfo.Currencies[1].ItemId);
}
