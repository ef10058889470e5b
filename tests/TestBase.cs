/*
 * Moves each test into a fresh temporary folder, so game files like highscore.xml never touch the
 * real working directory.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs in a temporary working directory, where the game writes highscore.xml.</summary>
public abstract class TestBase : IDisposable
{
    readonly string previousDirectory = Directory.GetCurrentDirectory();
    protected readonly string directory = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected TestBase()
    {
        Directory.CreateDirectory(directory);
        Directory.SetCurrentDirectory(directory);
    }

    public virtual void Dispose()
    {
        // Leaving the folder first means it is no longer the current directory when it is deleted
        // with everything in it.
        Directory.SetCurrentDirectory(previousDirectory);
        Directory.Delete(directory, true);
    }
}
