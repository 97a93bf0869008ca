// Base of the test classes: every exception a frame reports fails the test, and each launch gets a fresh data folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public abstract class EngineTest : IDisposable
{
    // What Engine.OnException reported during the test (Engine.Reset keeps the subscription).
    protected readonly List<Exception> errors = new List<Exception>();

    protected EngineTest()
    {
        Engine.OnException += errors.Add;
    }

    public void Dispose()
    {
        Engine.OnException -= errors.Add;
        Assert.Empty(errors);
    }

    // A fresh folder for the save and the settings.
    protected static string NewDataDir()
    {
        return Path.Combine(Path.GetTempPath(), "ss-" + Guid.NewGuid().ToString("N"));
    }

    // Clicks a control, then lets a second of frames run.
    protected static void Click(string name)
    {
        Host.Click(name);
        Host.Wait(1);
    }
}
