using Zenject;

/// <summary>
/// Declares the screen fade signals.
/// </summary>
public class FadeOutInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.DeclareSignal<FadeOutEvent>();
        Container.DeclareSignal<FadeInEvent>();
    }
}
