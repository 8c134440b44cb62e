/*
 * Base class for the scene tests: it captures console output for each test instance, builds a host
 * from a named scene and sends it command strings. It also provides helpers to find objects by
 * name, set private fields and compare vectors within a tolerance. Console redirection and the
 * engine's object list are process-wide, so parallel test runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads a scene as the host example does and reads the program's log.</summary>
public abstract class SceneTest
{
    private readonly StringWriter log = new StringWriter();
    protected Host host;

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own empty log.
    /// </summary>
    protected SceneTest() => Console.SetOut(log);

    protected string Log => log.ToString();

    /// <summary>
    /// Named objects are destroyed after the scene is built but before the first frame, so modules
    /// launch without them.
    /// </summary>
    protected void Load(string scene, params string[] destroyed)
    {
        host = new Host(scene);
        foreach (string name in destroyed)
            UnityEngine.Object.Destroy(Find(name));
        Run("frames 1");
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            host.Run(command);
    }

    protected static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name);

    /// <summary>
    /// GetField returns null when there is no such field, so a wrong name throws when SetValue is
    /// called.
    /// </summary>
    protected static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    /// <summary>
    /// Sums the absolute component differences, e.g. (1, 2, 3) against (1.004, 2, 3.004) gives
    /// 0.008, which passes.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Vector3 d = expected - actual;
        Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) < 0.01f, $"expected {expected}, got {actual}");
    }
}
