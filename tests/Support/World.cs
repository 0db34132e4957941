// Each test starts the program afresh in this process: every static of the game, the stand-ins and
// host/ goes back to its value at load, the scenes are declared as host/ declares them, and the test's
// own server answers GameSparks requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>The words the tests' dictionary holds.</summary>
    public const string Words = "cat\ncats\nact\nat\nta\ndog\ngod\ngo\nword\nwords\nplay\nplays\nquiz\nbe\nab\nta";

    static List<KeyValuePair<FieldInfo, object>> statics;

    /// <summary>A fresh program with its server; nothing is loaded yet.</summary>
    public static Server Fresh(string words = Words)
    {
        if (statics == null)
            statics = Snapshot();
        Engine.Reset();
        foreach (KeyValuePair<FieldInfo, object> s in statics)
            Restore(s.Key, s.Value);
        Scenes.Words = words;
        Scenes.Declare();
        Server server = new Server();
        GSServer.Handler = server.Answer;
        return server;
    }

    /// <summary>Loads scene 0 as the launch does and runs frames until cond holds.</summary>
    public static void Start(Func<bool> cond)
    {
        SceneManager.LoadScene(0);
        Assert.True(Engine.RunUntil(cond, 20f), "not reached; " + Show.Text() + Errors());
    }

    /// <summary>A signed-in user's start: the saved session's user is fetched and the menu opens.</summary>
    public static Server SignedIn(string userId = "u1", string name = "Ann", string words = Words)
    {
        Server server = Fresh(words);
        PlayerPrefs.SetInt("TutorialDisplayed", 1);
        GSServer.SaveSession(userId);
        server.Users[userId] = Server.User(userId, name);
        Start(() => SceneManager.GetActiveScene().name == "MenuScene" && Show.ActiveScreen() == "GamesScreen");
        Engine.RunFrames(5);
        return server;
    }

    public static bool Until(Func<bool> cond, float seconds = 20f)
    {
        return Engine.RunUntil(cond, seconds);
    }

    public static string Errors()
    {
        return string.Join("\n", Engine.Exceptions.Select(e => e.ToString()));
    }

    public static T Find<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    static List<KeyValuePair<FieldInfo, object>> Snapshot()
    {
        var list = new List<KeyValuePair<FieldInfo, object>>();
        Assembly[] assemblies = { typeof(GamePlayManager).Assembly, typeof(Engine).Assembly, typeof(Scenes).Assembly };
        foreach (Assembly a in assemblies)
            foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters))
                try { RuntimeHelpers.RunClassConstructor(t.TypeHandle); } catch (Exception) { }
        foreach (Assembly a in assemblies)
            foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters))
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral)
                        list.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
        return list;
    }

    static void Restore(FieldInfo f, object value)
    {
        if (!f.IsInitOnly)
        {
            f.SetValue(null, Copy(value));
            return;
        }
        object current = f.GetValue(null);
        if (current is IList list && value is IList saved && !list.IsFixedSize)
        {
            list.Clear();
            foreach (object item in saved)
                list.Add(item);
        }
        else if (current is IDictionary dict && value is IDictionary savedDict)
        {
            dict.Clear();
            foreach (DictionaryEntry e in savedDict)
                dict.Add(e.Key, e.Value);
        }
        else if (current != null && current.GetType().IsGenericType && current.GetType().GetGenericTypeDefinition() == typeof(HashSet<>))
        {
            // e.g. the billing stand-in's receipts: a purchase let through must not reach the next test.
            current.GetType().GetMethod("Clear").Invoke(current, null);
            foreach (object item in (IEnumerable)value)
                current.GetType().GetMethod("Add").Invoke(current, new[] { item });
        }
    }

    /// <summary>Collections are copied, so a test's changes to them do not reach the next test.</summary>
    static object Copy(object value)
    {
        if (value is Array array)
            return array.Clone();
        if (value == null || !value.GetType().IsGenericType)
            return value;
        Type g = value.GetType().GetGenericTypeDefinition();
        if (g == typeof(Stack<>))
            return Activator.CreateInstance(value.GetType(), ((IEnumerable)value).Cast<object>().Reverse().ToArray().CastTo(value.GetType().GetGenericArguments()[0]));
        if (g == typeof(Dictionary<,>))
        {
            IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
            foreach (DictionaryEntry e in (IDictionary)value)
                copy.Add(e.Key, e.Value);
            return copy;
        }
        if (g == typeof(List<>) || g == typeof(Queue<>) || g == typeof(HashSet<>))
            return Activator.CreateInstance(value.GetType(), value);
        return value;
    }

    static object CastTo(this object[] items, Type element)
    {
        Array typed = Array.CreateInstance(element, items.Length);
        Array.Copy(items, typed, items.Length);
        return typed;
    }
}
