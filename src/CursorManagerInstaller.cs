/*
 * Creates one CursorManager at container startup and binds it together with every interface it
 * implements.
 */
using Zenject;

public class CursorManagerInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<CursorManager>().AsSingle().NonLazy();
    }
}
