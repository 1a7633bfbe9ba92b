/*
 * Checks that Play writes the WAV's samples, header removed, to the file WINMM_OUT names, and that
 * Play after Stop appends them again.
 */
using TorvaLin;
using Xunit;

namespace Oware.Tests;

/// <summary>
/// The drop sound, delivered through the winmm stand-in to the file WINMM_OUT names.
/// </summary>
public class BeanDropAudioTests
{
    [Fact]
    public void PlayDeliversTheSamplesAfterTheHeaderAgainAfterStop()
    {
        var output = Path.GetTempFileName();
        // The first 44 bytes, the header, are not expected in the output.
        var samples = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Assets", "BeanDrop.wav")).Skip(44).ToArray();
        Environment.SetEnvironmentVariable("WINMM_OUT", output);
        try
        {
            using var audio = new BeanDropAudio();
            audio.Play();
            Assert.Equal(samples, File.ReadAllBytes(output));
            audio.Stop();
            audio.Play();
            Assert.Equal([.. samples, .. samples], File.ReadAllBytes(output));
        }
        finally
        {
            // Cleared even on a failed assertion so later tests see no WINMM_OUT.
            Environment.SetEnvironmentVariable("WINMM_OUT", null);
            File.Delete(output);
        }
    }
}
