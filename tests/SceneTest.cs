using System;
using System.IO;
using Xunit;

// The scene and the stand-ins' state are the process's own, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a first run, with PlayerPrefs of its own, and reads what was printed.
/// </summary>
public abstract class SceneTest {
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest() {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Console.SetOut(output);
    }
}
