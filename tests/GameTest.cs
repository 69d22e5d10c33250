// Test helper: every test is a fresh launch of the game as the host runs it (statics back to their first
// values, the engine reset, saves in a folder of its own), driven through the host's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game-test").FullName;
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Console.SetOut(log);
        NewProcess();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dataPath, true);
    }

    static Dictionary<FieldInfo, object> firstValues;

    // What a new run of the program starts from: the game's statics as they first were (collections fresh
    // copies), the engine reset and the host's setup; only the saves in dataPath are kept.
    protected static void NewProcess()
    {
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(GameHandler).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly) firstValues[field] = field.GetValue(null);
            }
        }
        foreach (KeyValuePair<FieldInfo, object> first in firstValues)
        {
            object value = first.Value;
            if (value is IList list && !(value is Array))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(item);
                value = copy;
            }
            else if (value is IDictionary map)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in map) copy.Add(entry.Key, entry.Value);
                value = copy;
            }
            first.Key.SetValue(null, value);
        }
        Globals.ImageSharePath = Application.persistentDataPath + "/screenshot.png";
        Engine.Reset();
        GameHost.Setup();
    }

    // Starts the program and waits out the launch scene.
    protected static void Launch()
    {
        Engine.Start();
        Do("wait 3.1");
        Assert.Equal("GameScene", Engine.SceneName);
    }

    protected static void Do(string command)
    {
        Assert.True(GameHost.Execute(command));
    }

    protected static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60f; i++)
        {
            if (done()) return true;
            Engine.Step(1f / 60f);
        }
        return done();
    }

    protected static T Find<T>() where T : Component
    {
        foreach (GameObject go in Engine.Objects())
            if (go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    protected static GameObject Named(string name)
    {
        return Engine.Objects().Find(go => go.name == name);
    }

    protected static string Label(string name)
    {
        GameObject go = Named(name);
        return go == null ? null : go.GetComponent<Text>().text;
    }

    protected static int Saved(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    protected static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    protected int Count(string text)
    {
        return log.ToString().Split(text).Length - 1;
    }
}
