/// <summary>
/// The energy ball that rises on the hero when the battle starts: shown for durtion seconds each time it is played.
/// </summary>
public class HeroAddEnegry : HeroWhiff
{
    public void AddEnegry()
    {
        Play();
    }
}
