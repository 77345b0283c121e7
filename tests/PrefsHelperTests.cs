/*
 * Checks PrefsHelper's money, car unlock, audio and steering settings, starting each test from
 * empty PlayerPrefs.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Parallel runs are disabled because every test shares one PlayerPrefs store.
/// </summary>
public class PrefsHelperTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so prefs are wiped before each one.
    /// </summary>
    public PrefsHelperTests() { PlayerPrefs.DeleteAll(); }

    [Fact]
    public void MoneyIsAddedAndDeducted()
    {
        PrefsHelper.SetMoney(100);
        PrefsHelper.AddMoney(250);
        PrefsHelper.DeductMoney(400);
        // 100 + 250 − 400 gives −50, so deducting does not stop at zero.
        Assert.Equal(-50, PrefsHelper.GetMoney());
    }

    [Fact]
    public void CarIsLockedUntilUnlocked()
    {
        Assert.False(PrefsHelper.IsCarUnlocked(3));
        PrefsHelper.SetCarUnlocked(3);
        Assert.True(PrefsHelper.IsCarUnlocked(3));
        // Unlocking car 3 leaves neighbouring car 2 locked.
        Assert.False(PrefsHelper.IsCarUnlocked(2));
    }

    [Fact]
    public void SoundAndMusicAreOnUntilSwitchedOff()
    {
        Assert.True(PrefsHelper.IsSoundOn() && PrefsHelper.IsMusicOn());
        PrefsHelper.SetSoundOn(false);
        PrefsHelper.SetMusicOn(false);
        Assert.False(PrefsHelper.IsSoundOn() || PrefsHelper.IsMusicOn());
    }

    [Theory]
    [InlineData(0, PrefsHelper.SteeringType.TILT)]
    [InlineData(1, PrefsHelper.SteeringType.ON_SCREEN)]
    [InlineData(7, PrefsHelper.SteeringType.TILT)]
    public void SteeringIndexMapsToType(int index, PrefsHelper.SteeringType type)
    {
        PrefsHelper.SetSteering(index);
        Assert.Equal(type, PrefsHelper.GetSteeringType());
        // Setting the type maps it back to index 0 for TILT and 1 for ON_SCREEN.
        PrefsHelper.SetSteeringType(type);
        Assert.Equal(type == PrefsHelper.SteeringType.TILT ? 0 : 1, PrefsHelper.GetSteeringTypeIndex());
    }
}
