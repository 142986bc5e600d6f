/// <summary>
/// The smoke the hero gives off when it starts to fight after the opening talk: shown for durtion seconds each time it is played.
/// </summary>
public class HeroStartFight : HeroWhiff
{
    public void PlayEffect()
    {
        Play();
    }
}
