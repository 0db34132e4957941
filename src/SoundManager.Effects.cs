/// <summary>
/// Effects that callers play by name. Each value is a play index, looked up like any number given
/// to PlaySound(int): a clip answers it when its comma-separated name lists that number.
/// </summary>
public partial class SoundManager
{
    /// <summary>
    /// Reload is the error sound played after a failed check.
    /// </summary>
    public enum SoundEffects
    {
        Reload = 7
    }

    /// <summary>
    /// Friend cards (21 to 24), profile preferences (28, 29) and the versus screen (30).
    /// </summary>
    public enum SoundEffectId
    {
        responseclick = 21,
        medals = 22,
        countdownsuddendeath2 = 23,
        clickpositive = 24,
        unsettle = 28,
        heightreduction = 29,
        tense = 30
    }

    /// <summary>
    /// Settings screen sounds, 37 to 43; callers cast them to int.
    /// </summary>
    public enum eSoundId
    {
        SettingsButtonPress = 37,
        ToggleSoundButtonPress = 38,
        ToggleNotificationButtonPress = 39,
        CloseSideBar = 40,
        ContactAdminButtonPress = 41,
        SquareButtonPress = 42,
        LogoutButtonPress = 43
    }

    public void PlaySound(SoundEffects soundEffect)
    {
        PlaySound((int)soundEffect);
    }

    public void PlaySound(SoundEffectId soundEffectId)
    {
        PlaySound((int)soundEffectId);
    }
}
